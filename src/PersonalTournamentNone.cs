using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// The player takes part in no personal tournament; one may be entered.
/// </summary>
public class PersonalTournamentNone : PersonalTournamentStage
{
	public PersonalTournamentNone(UserContests contests, ContestTO to) : base(contests, to)
	{
	}

	public override ContestStageType StageType
	{
		get { return ContestStageType.ContestStageNone; }
	}
}
