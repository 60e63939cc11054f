using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// The league's fixtures are being played, one day at a time.
/// </summary>
public class KingdomLeagueInProgress : KingdomLeagueStage
{
	public KingdomLeagueInProgress(UserContests contests, ContestTO to) : base(contests, to)
	{
	}

	public override ContestStageType StageType
	{
		get { return ContestStageType.ContestStageInProgress; }
	}
}
