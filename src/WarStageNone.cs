using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// The player's alliance is at war with nobody; it may declare war.
/// </summary>
public class WarStageNone : WarContestStage
{
	public WarStageNone(UserContests contests, ContestTO to) : base(contests, to)
	{
	}

	public override ContestStageType StageType
	{
		get { return ContestStageType.ContestStageNone; }
	}

	protected override string GetUiPanelName()
	{
		return "WarRoomDeclarePanel";
	}
}
