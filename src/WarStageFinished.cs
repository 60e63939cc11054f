using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// The war is over and its result has been handed out.
/// </summary>
public class WarStageFinished : WarContestStage
{
	public WarStageFinished(UserContests contests, ContestTO to) : base(contests, to)
	{
	}

	public override ContestStageType StageType
	{
		get { return ContestStageType.ContestStageFinished; }
	}

	protected override string GetUiPanelName()
	{
		return "WarPostPanel";
	}
}
