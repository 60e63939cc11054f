using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// The rival has been found; the war starts when the stage ends.
/// </summary>
public class WarStagePre : WarContestStage
{
	public WarStagePre(UserContests contests, ContestTO to) : base(contests, to)
	{
	}

	public override ContestStageType StageType
	{
		get { return ContestStageType.ContestStagePre; }
	}

	protected override string GetUiPanelName()
	{
		return "WarPrePanel";
	}
}
