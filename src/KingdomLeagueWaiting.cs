using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// The alliance has enrolled and waits for the league to find its opponents.
/// </summary>
public class KingdomLeagueWaiting : KingdomLeagueStage
{
	public KingdomLeagueWaiting(UserContests contests, ContestTO to) : base(contests, to)
	{
	}

	public override ContestStageType StageType
	{
		get { return ContestStageType.ContestStageWaiting; }
	}

	public override void ShowMainDialog()
	{
		ShowDialog<KingdomLeagueWaitingDialog>("KingdomLeagueWaitingDialog");
	}

	protected override string GetUiPanelName()
	{
		return "KingdomLeagueWaitingPanel";
	}
}
