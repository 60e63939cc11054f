using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// A day of service: the player battles to gain the day's honour before it ends.
/// </summary>
public class EliteModeInProgress : EliteModeStage
{
	public EliteModeInProgress(UserContests contests, ContestTO to) : base(contests, to)
	{
	}

	public override ContestStageType StageType
	{
		get { return ContestStageType.ContestStageInProgress; }
	}

	/// <summary>
	/// The current day's stage.
	/// </summary>
	public override ContestStage StageTemplate
	{
		get { return GetContestStageFromRound(CurrentRound); }
	}

	protected override string GetUiPanelName()
	{
		return "EliteModeInProgressPanel";
	}

	public override string GetContextualButtonText()
	{
		return Lang.Tran("elite-battle", "BATTLE");
	}

	public override bool ContextualButtonEnabled()
	{
		return true;
	}

	public override void ContextualButtonClicked()
	{
		comms.FindPlayerToAttackPvPCommand.StartCoroutine(null);
	}

	/// <summary>
	/// A day won shows its result, and each new day of service shows what it asks for.
	/// </summary>
	internal override void OnTransitionedIn(ContestStageBase previous, ContestStateUpdatePeriod period)
	{
		EliteModeInProgress previousDay = previous as EliteModeInProgress;
		if (previousDay != null && previousDay.CurrentRound < CurrentRound) {
			EliteModeWonStageDialog won = ShowDialog<EliteModeWonStageDialog>("EliteModeWonStageDialog");
			if (won != null) {
				won.Populate(this);
			}
		}
		if (previousDay == null || previousDay.CurrentRound != CurrentRound) {
			EliteModeBegunDialog begun = ShowDialog<EliteModeBegunDialog>("EliteModeBegunDialog");
			if (begun != null) {
				begun.Populate(this);
			}
		}
	}
}
