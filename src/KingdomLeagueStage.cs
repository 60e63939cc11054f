using System;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// The player's alliance in a kingdom league: alliances play a fixture a day (a war against one
/// another) and are ranked by their league points.
/// </summary>
public abstract class KingdomLeagueStage : ContestStageBase
{
	protected KingdomLeagueStage(UserContests contests, ContestTO to) : base(contests, to)
	{
	}

	public override ContestType Type
	{
		get { return ContestType.KingdomLeague; }
	}

	/// <summary>
	/// The fixture day the league is on, from 0.
	/// </summary>
	public int DayIndex
	{
		get { return To == null ? 0 : To.round; }
	}

	/// <summary>
	/// The number of fixture days.
	/// </summary>
	public int TotalRounds
	{
		get { return To == null || To.fixtures == null ? 0 : To.fixtures.Length; }
	}

	/// <summary>
	/// The matches of each day; null before the league has them.
	/// </summary>
	public FixtureListTO[] Fixtures
	{
		get { return To == null ? null : To.fixtures; }
	}

	/// <summary>
	/// The standings, best first; null before the league has them.
	/// </summary>
	public KLProgressItemTO[] Progresses
	{
		get { return To == null ? null : To.klProgress; }
	}

	public KLProgressItemTO FindProgress(string allianceId)
	{
		if (Progresses == null || string.IsNullOrEmpty(allianceId)) {
			return null;
		}
		return ArrayUtils.Find(Progresses, p => p.alliance != null && p.alliance.id == allianceId);
	}

	/// <summary>
	/// The alliance's place in the standings, from 0; -1 when it is not in them.
	/// </summary>
	public int GetPositionIndex(string allianceId)
	{
		KLProgressItemTO progress = FindProgress(allianceId);
		return progress == null ? -1 : ArrayUtils.IndexOf(Progresses, progress);
	}

	/// <summary>
	/// When the given fixture day (from 0) begins, on the server's clock: the league's days share
	/// its time evenly.
	/// </summary>
	public DateTime GetStartDateForFixtureDay(int dayIndex)
	{
		if (TotalRounds == 0 || StartTime == DateTime.MinValue || EndTime == DateTime.MaxValue) {
			return StartTime;
		}
		long dayTicks = (EndTime - StartTime).Ticks / TotalRounds;
		return StartTime.AddTicks(dayTicks * dayIndex);
	}

	public override void ShowMainDialog()
	{
		ShowDialog<KingdomLeagueDialog>("KingdomLeagueDialog");
	}

	public override void ShowLeaderboard()
	{
		KingdomLeagueLeaderboardDialog dialog = ShowDialog<KingdomLeagueLeaderboardDialog>("KingdomLeagueLeaderboardDialog");
		if (dialog != null) {
			dialog.KingdomLeague = this;
		}
	}
}
