using System;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

/// <summary>
/// The contests the player takes part in: the alliance war, the kingdom league, the personal
/// tournament and elite mode, each held as the handler of its current stage. The server's state of
/// a contest (ContestTO) either refreshes the current handler, while the contest stays in the same
/// stage and day, or makes the next stage's handler; then the old handler announces it
/// (TransitionedOut) and StageChanged names the contest.
/// </summary>
public class UserContests
{
	/// <summary>
	/// Raised with the kind of contest whose stage has changed.
	/// </summary>
	public event Action<ContestType> StageChanged;

	ContestType enrolling = ContestType.ContestTypeUnknown;

	public UserContests()
	{
		War = new WarStageNone(this, null);
		KingdomLeague = new KingdomLeagueNone(this, null);
		PersonalTournament = new PersonalTournamentNone(this, null);
		EliteMode = new EliteModeNone(this, null);
	}

	public WarContestStage War { get; private set; }

	public KingdomLeagueStage KingdomLeague { get; private set; }

	public PersonalTournamentStage PersonalTournament { get; private set; }

	public EliteModeStage EliteMode { get; private set; }

	public ContestStageBase Get(ContestType type)
	{
		switch (type) {
		case ContestType.War: return War;
		case ContestType.KingdomLeague: return KingdomLeague;
		case ContestType.PersonalTournament: return PersonalTournament;
		case ContestType.EliteMode: return EliteMode;
		default: return null;
		}
	}

	/// <summary>
	/// Takes the state of every contest, as the sync or an answer brings them.
	/// </summary>
	public void PopulateFromTOs(ContestTO[] contests)
	{
		if (contests == null) {
			return;
		}
		foreach (ContestTO to in contests) {
			UpdateState(to, ContestStateUpdatePeriod.AtSync);
		}
	}

	/// <summary>
	/// Takes a contest's new state from the server.
	/// </summary>
	public void UpdateState(ContestTO to, ContestStateUpdatePeriod period)
	{
		if (to == null) {
			return;
		}
		ContestType type = to.type;
		if (type == ContestType.ContestTypeUnknown && !string.IsNullOrEmpty(to.contestId)) {
			ContestTemplate template = Config.Shared.GetContestById(to.contestId);
			type = template == null ? type : template.type;
		}
		ContestStageBase current = Get(type);
		if (current == null) {
			Logger.WarnCh("contests", "Contest state of unknown kind ", to.contestId);
			return;
		}
		if (enrolling == type) {
			enrolling = ContestType.ContestTypeUnknown;
		}

		ContestStageType stage = to.stage == ContestStageType.ContestStageUnknown ? ContestStageType.ContestStageNone : to.stage;
		ContestStageBase next = CreateStage(type, stage, to);
		bool sameContest = current.To == null ? string.IsNullOrEmpty(to.contestId) : current.To.contestId == to.contestId;
		if (sameContest && current.GetType() == next.GetType() && (current.To == null || current.To.round == to.round)) {
			current.Refresh(to);
			return;
		}

		switch (type) {
		case ContestType.War: War = (WarContestStage)next; break;
		case ContestType.KingdomLeague: KingdomLeague = (KingdomLeagueStage)next; break;
		case ContestType.PersonalTournament: PersonalTournament = (PersonalTournamentStage)next; break;
		case ContestType.EliteMode: EliteMode = (EliteModeStage)next; break;
		}
		Logger.InfoCh("contests", type, " moves from ", current, " to ", next, " (", period, ")");

		current.OnTransitionedOut(next);
		next.OnTransitionedIn(current, period);
		if (StageChanged != null) {
			StageChanged(type);
		}
	}

	ContestStageBase CreateStage(ContestType type, ContestStageType stage, ContestTO to)
	{
		switch (type) {
		case ContestType.War:
			switch (stage) {
			case ContestStageType.ContestStageWaiting: return new WarStageWaiting(this, to);
			case ContestStageType.ContestStagePre: return new WarStagePre(this, to);
			case ContestStageType.ContestStageInProgress: return new WarStageInProgress(this, to);
			case ContestStageType.ContestStagePost: return new WarStagePost(this, to);
			case ContestStageType.ContestStageFinished: return new WarStageFinished(this, to);
			default: return new WarStageNone(this, to);
			}
		case ContestType.KingdomLeague:
			switch (stage) {
			case ContestStageType.ContestStageWaiting: return new KingdomLeagueWaiting(this, to);
			case ContestStageType.ContestStageInProgress: return new KingdomLeagueInProgress(this, to);
			case ContestStageType.ContestStagePost: return new KingdomLeaguePost(this, to);
			default: return new KingdomLeagueNone(this, to);
			}
		case ContestType.PersonalTournament:
			switch (stage) {
			case ContestStageType.ContestStageInProgress: return new PersonalTournamentInProgress(this, to);
			case ContestStageType.ContestStagePost: return new PersonalTournamentPost(this, to);
			default: return new PersonalTournamentNone(this, to);
			}
		default:
			switch (stage) {
			case ContestStageType.ContestStageInProgress: return new EliteModeInProgress(this, to);
			case ContestStageType.ContestStagePost: return new EliteModePost(this, to);
			default: return new EliteModeNone(this, to);
			}
		}
	}

	/// <summary>
	/// Whether an entry into a contest of this kind has been sent and not yet answered.
	/// </summary>
	public bool IsEnrolling(ContestType type)
	{
		return type != ContestType.ContestTypeUnknown && enrolling == type;
	}

	internal void SetEnrolling(ContestType type)
	{
		enrolling = type;
	}

	/// <summary>
	/// Adds the badges of the running contests to a HUD area: the war's, while it is being prepared
	/// or fought.
	/// </summary>
	public void PopulateCanvasDisplays(UIWidget area)
	{
		if (area == null) {
			return;
		}
		if (War is WarStagePre || War is WarStageInProgress) {
			GameObject prefab = Resources.Load("UI/contests/CanvasHudAtWar") as GameObject;
			if (prefab != null) {
				NGUITools.AddChild(area.gameObject, prefab);
			}
		}
	}
}
