using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// The war has ended; its result stands until the cooldown ends.
/// </summary>
public class WarStagePost : WarContestStage
{
	public WarStagePost(UserContests contests, ContestTO to) : base(contests, to)
	{
	}

	public override ContestStageType StageType
	{
		get { return ContestStageType.ContestStagePost; }
	}

	protected override string GetUiPanelName()
	{
		return "WarPostPanel";
	}

	/// <summary>
	/// A war seen to end (from the in-progress stage) shows its result.
	/// </summary>
	internal override void OnTransitionedIn(ContestStageBase previous, ContestStateUpdatePeriod period)
	{
		if (previous is WarStageInProgress) {
			WarResultDialog.CreateDialog(this);
		}
	}
}
