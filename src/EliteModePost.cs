using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// The service has ended with a day lost; the player may enlist again after the cooldown.
/// </summary>
public class EliteModePost : EliteModeStage
{
	public EliteModePost(UserContests contests, ContestTO to) : base(contests, to)
	{
	}

	public override ContestStageType StageType
	{
		get { return ContestStageType.ContestStagePost; }
	}

	protected override string GetUiPanelName()
	{
		return "EliteModePostPanel";
	}

	public override string GetContextualButtonText()
	{
		return Lang.Tran("elite-cooldown", "COOLDOWN");
	}

	/// <summary>
	/// A day of service seen to be lost shows which day it was.
	/// </summary>
	internal override void OnTransitionedIn(ContestStageBase previous, ContestStateUpdatePeriod period)
	{
		if (previous is EliteModeInProgress) {
			EliteModeLostStageDialog dialog = ShowDialog<EliteModeLostStageDialog>("EliteModeLostStageDialog");
			if (dialog != null) {
				dialog.Populate(this);
			}
		}
	}
}
