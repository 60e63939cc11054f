using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// The tournament is over; the final standings stand until the next one may be entered, which the
/// player may pay to bring forward.
/// </summary>
public class PersonalTournamentPost : PersonalTournamentStage
{
	public PersonalTournamentPost(UserContests contests, ContestTO to) : base(contests, to)
	{
	}

	public override ContestStageType StageType
	{
		get { return ContestStageType.ContestStagePost; }
	}

	/// <summary>
	/// A player who played the tournament to its end hears the final place and rewards.
	/// </summary>
	internal override void OnTransitionedIn(ContestStageBase previous, ContestStateUpdatePeriod period)
	{
		if (previous is PersonalTournamentInProgress) {
			ContestFinishedDialog dialog = ShowDialog<ContestFinishedDialog>("ContestFinishedDialog");
			if (dialog != null) {
				dialog.SetupPersonalTournament(this);
			}
		}
	}
}
