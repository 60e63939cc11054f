using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// War has been declared; the alliance waits for a rival to be found.
/// </summary>
public class WarStageWaiting : WarContestStage
{
	public WarStageWaiting(UserContests contests, ContestTO to) : base(contests, to)
	{
	}

	public override ContestStageType StageType
	{
		get { return ContestStageType.ContestStageWaiting; }
	}

	protected override string GetUiPanelName()
	{
		return "WarWaitingPanel";
	}
}
