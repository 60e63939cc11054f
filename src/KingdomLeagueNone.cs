using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// The player's alliance is in no kingdom league; it may enrol.
/// </summary>
public class KingdomLeagueNone : KingdomLeagueStage
{
	public KingdomLeagueNone(UserContests contests, ContestTO to) : base(contests, to)
	{
	}

	public override ContestStageType StageType
	{
		get { return ContestStageType.ContestStageNone; }
	}

	public override void ShowMainDialog()
	{
		ShowDialog<KingdomLeagueInactiveDialog>("KingdomLeagueInactiveDialog");
	}
}
