using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// The tournament is on; the player's fights score points.
/// </summary>
public class PersonalTournamentInProgress : PersonalTournamentStage
{
	public PersonalTournamentInProgress(UserContests contests, ContestTO to) : base(contests, to)
	{
	}

	public override ContestStageType StageType
	{
		get { return ContestStageType.ContestStageInProgress; }
	}
}
