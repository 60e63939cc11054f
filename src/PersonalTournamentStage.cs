using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// The player in a personal tournament: players score points in their fights and are ranked by
/// them.
/// </summary>
public abstract class PersonalTournamentStage : ContestStageBase
{
	protected PersonalTournamentStage(UserContests contests, ContestTO to) : base(contests, to)
	{
	}

	public override ContestType Type
	{
		get { return ContestType.PersonalTournament; }
	}

	/// <summary>
	/// The tournament's settings, or those of the tournament that can be entered next.
	/// </summary>
	public PersonalTournamentConfig Confg
	{
		get {
			ContestTemplate template = ContestTemplate ?? FindAvailableContest();
			return template == null ? null : template.contestConfig as PersonalTournamentConfig;
		}
	}

	/// <summary>
	/// The standings, best first; empty before the tournament has them.
	/// </summary>
	public PTProgressItemTO[] Progresses
	{
		get { return To == null || To.ptProgress == null ? new PTProgressItemTO[0] : To.ptProgress; }
	}

	public PTProgressItemTO FindPlayerProgress(string clide)
	{
		return ArrayUtils.Find(Progresses, p => p.player != null && p.player.profile != null && p.player.profile.clide == clide);
	}

	public override void ShowMainDialog()
	{
		ShowDialog<PersonalTournamentDialog>("PersonalTournamentDialog");
	}

	public override void ShowLeaderboard()
	{
		PersonalTLeaderboardDialog dialog = ShowDialog<PersonalTLeaderboardDialog>("PersonalTLeaderboardDialog");
		if (dialog != null) {
			dialog.Tournament = this;
		}
	}
}
