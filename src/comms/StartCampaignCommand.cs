using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

namespace comms
{
	/// <summary>
	/// Starts a campaign battle: once the troops are picked the node is marked started, the server
	/// is told, and the battle against the node's campaign level loads with the level's loot to raid.
	/// </summary>
	public class StartCampaignCommand : WolfServiceCommand
	{
		private PlayerCampaignNode node;

		public static Coroutine StartCoroutine(PlayerCampaignNode node)
		{
			return Session.Instance.StartCoroutine(StartTask(node));
		}

		private static IEnumerator StartTask(PlayerCampaignNode node)
		{
			if (node == null || node.NodeTemplate.campaignLevel == null)
			{
				yield break;
			}
			// The player picks the troops first, as for a raid; closing the selection cancels it.
			BattleSetupTroopSelector selector = BattleSetupTroopSelector.Show(null, null, node.GetCostToPlay(), 0);
			while (!selector.IsClosed)
			{
				yield return null;
			}
			if (!selector.Confirmed)
			{
				yield break;
			}
			Session.Instance.Network.Enqueue(new StartCampaignCommand { node = node });

			Transition.Lock transition = Transition.Show(TransitionType.Battle);
			while (Transition.State == TranstionState.FadingIn)
			{
				yield return null;
			}
			yield return Session.Instance.Scenes.GoToWorldSetup(CreateSetup(node, false), null, transition);
		}

		/// <summary>
		/// Rebuilds the world of a campaign battle left unfinished, from the server's record of it;
		/// its progress is played again when the world loads. Null when the node is unknown.
		/// </summary>
		public static TileWorld RestoreCampaign(PlayerToAttackTO battle)
		{
			if (battle == null || !Session.HasProfile)
			{
				return null;
			}
			PlayerCampaignGroup group = Session.Instance.Profile.Campaign.FindGroup(battle.campaignGroupId);
			PlayerCampaignNode node = group != null ? group.FindNode(battle.campaignNodeId) : null;
			if (node == null || node.NodeTemplate.campaignLevel == null)
			{
				return null;
			}
			CampaignWorldSetup setup = CreateSetup(node, true);
			setup.PreviousProgress = battle.progress;
			setup.IsRestoredBattle = true;
			return new TileWorld(setup);
		}

		/// <summary>
		/// The battle of a node, with the loot of its level spread over the level's storages.
		/// </summary>
		private static CampaignWorldSetup CreateSetup(PlayerCampaignNode node, bool alreadyPaid)
		{
			CampaignLevel level = node.NodeTemplate.campaignLevel;
			CampaignWorldSetup setup = new CampaignWorldSetup(level, node, alreadyPaid);
			RaidableTO raidable = new RaidableTO();
			foreach (ResourceType type in level.loot.Where(r => r != null).Select(r => r.type).Distinct())
			{
				int amount = level.loot.Where(r => r != null && r.type == type).Sum(r => r.amount);
				RaidableTO ofType = ResourceDistributionUtils.CreateDistributedRaidable(setup.Layout, type, amount);
				ArrayUtils.AddToArray(ref raidable.buildings, ofType.buildings);
			}
			setup.Raidable = raidable;
			return setup;
		}

		protected override void Execute(WolfServiceReq req)
		{
			node.Started = true;
			req.startCampaign = new ReqStartCampaign
			{
				campaignGroupId = node.Group.GroupTemplate.id,
				campaignNodeId = node.NodeTemplate.id,
			};
		}
	}
}
