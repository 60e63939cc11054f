/*
 * The war stage in which attacks happen: it allows a player to attack only the next node of their
 * own alliance's side, and takes a point of morale when an attack starts.
 */
using System;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// The war is on: the alliance's players attack the rival's bases in turn.
/// </summary>
public class WarStageInProgress : WarContestStage
{
	public WarStageInProgress(UserContests contests, ContestTO to) : base(contests, to)
	{
	}

	public override ContestStageType StageType
	{
		get { return ContestStageType.ContestStageInProgress; }
	}

	protected override string GetUiPanelName()
	{
		return "WarInProgressPanel";
	}

	public override bool CanPlayerAttackNode(UserProfile profile, string nodeId)
	{
		if (profile == null || profile.Alliance == null || string.IsNullOrEmpty(nodeId)) {
			return false;
		}
		WarProgressItemTO side = GetProgressOfAlliance(profile.Alliance.Id);
		WarPlayerProgressTO player = FindPlayerProgress(profile);
		// A player not in this war, or a side with no nodes, cannot attack anything.
		if (side == null || side.nodes == null || player == null) {
			return false;
		}
		int index = Array.FindIndex(side.nodes, n => n.nodeId == nodeId);
		// Nodes are taken in order: a player with 2 wins may attack only the node at index 2, the
		// third; an unknown node id gives −1 and is refused.
		return index >= 0 && index == player.wins;
	}

	public override void OnPlayerStartAttackNode(UserProfile profile, string nodeId)
	{
		WarPlayerProgressTO player = FindPlayerProgress(profile);
		// Morale never goes below zero, and listeners hear of a change only when one was made.
		if (player != null && player.morale > 0) {
			player.morale--;
			RaiseProgressUpdated();
		}
	}
}
