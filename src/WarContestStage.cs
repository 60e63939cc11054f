using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// The player's alliance in an alliance war. Each alliance's side (WarProgressItemTO) holds the
/// bases of the other alliance's players that it must beat in turn, its points, and how far each
/// of its players has come: a player's wins is the index of the next base the player may attack,
/// and each attack spends one morale.
/// </summary>
public abstract class WarContestStage : ContestStageBase
{
	protected WarContestStage(UserContests contests, ContestTO to) : base(contests, to)
	{
	}

	/// <summary>
	/// Raised when the points or a player's progress have changed.
	/// </summary>
	public event Action ProgressUpdated;

	public override ContestType Type
	{
		get { return ContestType.War; }
	}

	/// <summary>
	/// The war's settings; null while the player's alliance is in no war.
	/// </summary>
	public AllianceWarConfig WarConfig
	{
		get { return ContestTemplate == null ? null : ContestTemplate.contestConfig as AllianceWarConfig; }
	}

	static Alliance MyAlliance
	{
		get { return Session.HasProfile ? Session.Instance.MyAlliance : null; }
	}

	WarProgressItemTO[] Sides
	{
		get { return To == null || To.warProgress == null ? new WarProgressItemTO[0] : To.warProgress; }
	}

	public WarProgressItemTO GetProgressOfAlliance(string allianceId)
	{
		if (string.IsNullOrEmpty(allianceId)) {
			return null;
		}
		return ArrayUtils.Find(Sides, s => s.alliance != null && s.alliance.id == allianceId);
	}

	public int GetAlliancePoints(string allianceId)
	{
		WarProgressItemTO side = GetProgressOfAlliance(allianceId);
		return side == null ? 0 : side.points;
	}

	/// <summary>
	/// The alliance the player's alliance is at war with; null when it is not known.
	/// </summary>
	public Alliance GetRivalAlliance()
	{
		Alliance mine = MyAlliance;
		if (mine == null) {
			return null;
		}
		WarProgressItemTO rival = ArrayUtils.Find(Sides, s => s.alliance != null && s.alliance.id != mine.Id);
		return rival == null ? null : Session.Instance.Alliances.PopulateFromTO(rival.alliance, true);
	}

	/// <summary>
	/// The alliance with the most points; null for a draw or before both sides are known.
	/// </summary>
	public Alliance GetWinningAlliance()
	{
		WarProgressItemTO[] sides = Sides;
		if (sides.Length < 2) {
			return null;
		}
		WarProgressItemTO best = null;
		bool draw = false;
		foreach (WarProgressItemTO side in sides) {
			if (best == null || side.points > best.points) {
				best = side;
				draw = false;
			} else if (side.points == best.points) {
				draw = true;
			}
		}
		return draw || best.alliance == null ? null : Session.Instance.Alliances.PopulateFromTO(best.alliance, true);
	}

	/// <summary>
	/// The player's own progress, on the side of the player's alliance.
	/// </summary>
	public WarPlayerProgressTO FindPlayerProgress(UserProfile profile)
	{
		if (profile == null || profile.Alliance == null) {
			return null;
		}
		return FindPlayerProgress(profile.Clide, profile.Alliance.Id);
	}

	public WarPlayerProgressTO FindPlayerProgress(string clide, string allianceId)
	{
		WarProgressItemTO side = GetProgressOfAlliance(allianceId);
		if (side == null || side.playerProgress == null) {
			return null;
		}
		return ArrayUtils.Find(side.playerProgress, p => p.clide == clide);
	}

	/// <summary>
	/// The attacks the player has left; 0 without progress in the war.
	/// </summary>
	public int GetPlayerMorale(UserProfile profile)
	{
		WarPlayerProgressTO progress = FindPlayerProgress(profile);
		return progress == null ? 0 : progress.morale;
	}

	/// <summary>
	/// Whether the player may attack the base now: only while the war is on, and only the base the
	/// player has reached on the alliance's track.
	/// </summary>
	public virtual bool CanPlayerAttackNode(UserProfile profile, string nodeId)
	{
		return false;
	}

	/// <summary>
	/// The players of the track the base is on who have reached it and not yet beaten it.
	/// </summary>
	public List<WarPlayerProgressTO> GetPlayerProgressAtNode(WarNodeTO node)
	{
		var players = new List<WarPlayerProgressTO>();
		if (node == null) {
			return players;
		}
		foreach (WarProgressItemTO side in Sides) {
			int index = side.nodes == null ? -1 : Array.IndexOf(side.nodes, node);
			if (index >= 0 && side.playerProgress != null) {
				players.AddRange(Array.FindAll(side.playerProgress, p => p.wins == index));
			}
		}
		return players;
	}

	public List<string> GetPlayerNamesAtNode(WarNodeTO node)
	{
		return GetPlayerProgressAtNode(node).ConvertAll(p => p.name);
	}

	/// <summary>
	/// The players of the side who have beaten all its bases.
	/// </summary>
	public WarPlayerProgressTO[] GetPlayersWhoFinished(WarProgressItemTO progress)
	{
		if (progress == null || progress.playerProgress == null) {
			return new WarPlayerProgressTO[0];
		}
		int count = progress.nodes == null ? 0 : progress.nodes.Length;
		return Array.FindAll(progress.playerProgress, p => p.wins >= count);
	}

	public List<string> GetPlayerNamesWhoFinished(WarProgressItemTO progress)
	{
		return new List<string>(Array.ConvertAll(GetPlayersWhoFinished(progress), p => p.name));
	}

	/// <summary>
	/// The recorded attacks on the base with the given id.
	/// </summary>
	public List<BattleReplayId> FindReplaysForNode(string nodeId)
	{
		var replays = new List<BattleReplayId>();
		foreach (WarProgressItemTO side in Sides) {
			WarNodeTO node = side.nodes == null ? null : ArrayUtils.Find(side.nodes, n => n.nodeId == nodeId);
			if (node != null && node.replays != null) {
				foreach (WarReplayTO replay in node.replays) {
					replays.Add(new BattleReplayId { AttackClide = replay.attackerClide, ReplayId = replay.battleId, battleType = BattleType.BTWar });
				}
			}
		}
		return replays;
	}

	/// <summary>
	/// Takes a player's new progress from the server, with the side's new points.
	/// </summary>
	public void UpdatePlayerProgress(WarPlayerProgressUpdateTO update)
	{
		if (update == null || update.playerProgress == null || (To != null && !string.IsNullOrEmpty(update.contestId) && update.contestId != To.contestId)) {
			return;
		}
		WarProgressItemTO side = GetProgressOfAlliance(update.allianceId);
		if (side == null) {
			return;
		}
		WarPlayerProgressTO[] players = side.playerProgress ?? new WarPlayerProgressTO[0];
		int index = Array.FindIndex(players, p => p.clide == update.playerProgress.clide);
		if (index >= 0) {
			players[index] = update.playerProgress;
		} else {
			ArrayUtils.AddToArray(ref players, update.playerProgress);
		}
		side.playerProgress = players;
		side.points = update.alliancePoints;
		RaiseProgressUpdated();
	}

	/// <summary>
	/// The player has started an attack on a base; the attack spends one morale at once.
	/// </summary>
	public virtual void OnPlayerStartAttackNode(UserProfile profile, string nodeId)
	{
	}

	/// <summary>
	/// Whether the war map can be shown: while the war is on or its result stands, and both
	/// alliances are known.
	/// </summary>
	public bool CanGoToWarMap()
	{
		return (this is WarStageInProgress || this is WarStagePost) && MyAlliance != null && GetRivalAlliance() != null;
	}

	public override void ShowMainDialog()
	{
		ShowDialog<AllianceWarDialog>("AllianceWarDialog");
	}

	public override void ShowLeaderboard()
	{
		WarPlayersLeaderboard.Show(this);
	}

	protected override void OnRefreshed()
	{
		RaiseProgressUpdated();
	}

	protected void RaiseProgressUpdated()
	{
		if (ProgressUpdated != null) {
			ProgressUpdated();
		}
	}
}
