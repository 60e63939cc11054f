/*
 * Tracks the player's progress through campaign groups, each an ordered list of nodes built from
 * config templates. UserCampaign loads groups from a PlayerTO, skipping ids that config does not
 * know, and writes them back. PlayerCampaignGroup wraps one template group and applies saved node
 * state to fresh nodes. PlayerCampaignNode tracks started, completed and raided resources, and
 * lets a node be played only once the node before it is completed. Only started nodes are saved,
 * so unplayed nodes return to their default state after a reload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.model;
using com.torvinex.wolf.config;
using comms;
using com.torvinex.wolf.rest;

public class UserCampaign : PlayerComponent {

	List<PlayerCampaignGroup> campaignGroups = new List<PlayerCampaignGroup>();

	public override void PopulateFromTO(PlayerTO to) {
		// Loading replaces all groups rather than merging, so a group created through FindGroup
		// since the last save is dropped.
		campaignGroups.Clear();
		if (to.campaignGroups != null) {
			foreach (PlayedCampaignGroupTO campaignGroupTo in to.campaignGroups) {
				var template = Config.Shared.GetCampaignGroupById(campaignGroupTo.groupId);
				if (template != null) {
					campaignGroups.Add(new PlayerCampaignGroup(this, template, campaignGroupTo));
				}
				else {
					Logger.WarnCh("config", "Campaign id " + campaignGroupTo.groupId + " does not exist in config.");
				}
			}
		}
	}

	public PlayerCampaignGroup FindGroup(CampaignGroup group, bool createIfNotFound = false) {
		return FindGroup(group.id, createIfNotFound);
	}

	public PlayerCampaignGroup FindGroup(string groupId, bool createIfNotFound = false) {
		var playerCampaignGroup = campaignGroups.Find((PlayerCampaignGroup g) => g.GroupTemplate.id == groupId);
		// A group is created only when asked for and when config knows the id; otherwise the
		// warning is logged and null is returned.
		if (playerCampaignGroup == null && createIfNotFound) {
			CampaignGroup campaignGroup = Config.Shared.GetCampaignGroupById(groupId);
			if (campaignGroup != null) {
				playerCampaignGroup = new PlayerCampaignGroup(this, campaignGroup);
				campaignGroups.Add(playerCampaignGroup);
			} else {
				Logger.WarnCh("config", "Campaign group id " + groupId + " does not exist in config.");
			}
		}
		return playerCampaignGroup;
	}

	public override void PopulateToTO(PlayerTO to) {
		// The array is cleared first so that repeated saves do not add the groups twice.
		ArrayUtils.ClearArray(ref to.campaignGroups);
		ArrayUtils.AddToArray(ref to.campaignGroups, campaignGroups.Select(g => g.PopulateToTO()));
	}

	public PlayerCampaignGroup GetCurrentCampaignGroup() {
		// Groups are checked in list order, which is load order followed by creation order; null
		// means every group is complete or there are none.
		foreach (PlayerCampaignGroup campaignGroup in this.campaignGroups) {
			if (!campaignGroup.IsComplete()) {
				return campaignGroup;
			}
		}
		return null;
	}
}

public class PlayerCampaignGroup {

	public readonly List<PlayerCampaignNode> Nodes = new List<PlayerCampaignNode>();

	public PlayerCampaignGroup(UserCampaign playerCampaign, CampaignGroup template, PlayedCampaignGroupTO groupTo = null) {
		this.PlayerCampaign = playerCampaign;
		this.GroupTemplate = template;
		// One node is made per template node, in template order, so a node's index in Nodes is its
		// place in the sequence that GetPreviousNode relies on.
		foreach (CampaignNode nodeTemplate in template.campaignNodes) {
			this.Nodes.Add(new PlayerCampaignNode(this, nodeTemplate));
		}

		if (groupTo != null) {
			foreach (PlayedCampaignNodeTO nodeTo in groupTo.playedNodes) {
				var node = this.FindNode(nodeTo.nodeId);
				if (node != null) {
					node.PopulateFromTo(nodeTo);
				}
				else {
					Logger.WarnCh("config", "Campaign node id " + nodeTo.nodeId + " does not exist in config.");
				}

			}
		}
	}

	public UserCampaign PlayerCampaign { get; private set; }

	public CampaignGroup GroupTemplate { get; private set; }

	public int GetCompletedCountIncludingEquivalent() {
		int completedCount = this.GetCompletedCount();
		if (GroupTemplate.equivalentCampaigns != null) {
			// Takes the highest completed count of this group and its equivalents: an own count of
			// 3 and an equivalent at 5 gives 5. Equivalents are looked up without being created,
			// so groups the player never loaded add nothing.
			foreach (CampaignGroup ec in GroupTemplate.equivalentCampaigns) {
				if (ec != null) {
					PlayerCampaignGroup playerCampaignGroup = Session.Instance.Profile.Campaign.FindGroup(ec);
					if (playerCampaignGroup != null) {
						completedCount = Math.Max(completedCount, playerCampaignGroup.GetCompletedCount());
					}
				}
			}
		}
		return completedCount;
	}

	public int GetCompletedCount() {
		int completedCount = 0;
		foreach (PlayerCampaignNode playerCampaignNode in Nodes) {
			if (playerCampaignNode.Completed) {
				completedCount++;
			}
		}
		return completedCount;
	}

	public bool IsComplete() {
		// A group with no nodes counts as complete.
		return Nodes.TrueForAll(n => n.Completed);
	}

	public PlayerCampaignNode GetCurrentNode() {
		foreach (PlayerCampaignNode node in Nodes) {
			if (!node.Completed) {
				return node;
			}
		}
		return null;
	}

	public PlayerCampaignNode FindNode(string nodeId) {
		return Nodes.Find((PlayerCampaignNode g) => g.NodeTemplate.id == nodeId);
	}


	public PlayedCampaignGroupTO PopulateToTO() {
		var to = new PlayedCampaignGroupTO { groupId = this.GroupTemplate.id };
		// Nodes that were never started are left out of the saved data.
		ArrayUtils.AddToArray(ref to.playedNodes, this.Nodes.Where(n => n.Started).Select(n => n.PopulateToTO()));
		return to;
	}
}

public class PlayerCampaignNode {
	public StoredResources Raided = new StoredResources();

	public bool Started;
	public bool Completed;

	public PlayerCampaignNode(PlayerCampaignGroup group, CampaignNode nodeTemplate) {
		this.Group = group;
		this.NodeTemplate = nodeTemplate;
	}

	public PlayerCampaignGroup Group { get; private set; }

	public CampaignNode NodeTemplate { get; private set; }

	public PlayerCampaignNode GetPreviousNode() {
		var index = Group.Nodes.IndexOf(this);

		// The first node, or one not in the list, has no previous node.
		return index <= 0 ? null : Group.Nodes[index - 1];
	}

	public Resource GetCostToPlay() {
		return Group.GroupTemplate.battleCost;
	}

	public bool CanPlay() {
		if (!this.Completed) {
			var previousNode = this.GetPreviousNode();
			// The first node can be played until it is completed; any later node needs the one
			// before it to be completed.
			return previousNode == null || previousNode.Completed;
		}
		return false;
	}

	public void Play() {
		if (!this.CanPlay()) {
			return;
		}

		var cost = this.GetCostToPlay();
		// With a cost, the sound plays and the battle starts only if the requirement callback
		// reports success; without a cost the battle starts at once, with no sound.
		if (ConfigUtils.HasCost(cost)) {
			Requirements.Act(cost, delegate(RequirementActionResult requirementResult) {
				if (requirementResult.Success) {
					Sound.PostEvent("button_battle", null);
					StartCampaignCommand.StartCoroutine(this);
				}
			});
		} else {
			StartCampaignCommand.StartCoroutine(this);
		}
	}

	public void PopulateFromTo(PlayedCampaignNodeTO to) {
		// Any node found in saved data counts as started, whatever its completed flag says.
		this.Started = true;
		this.Completed = to.completed;
		this.Raided.SetFrom(to.raided);
	}

	public PlayedCampaignNodeTO PopulateToTO() {
		var to = new PlayedCampaignNodeTO { nodeId = this.NodeTemplate.id, completed = this.Completed };
		ArrayUtils.AddToArray(ref to.raided, this.Raided.CreateTos());
		return to;
	}

}
