/*
 * Renders one workshop project card from its current and next level statuses. The card shows the
 * portrait, the target level, a progress bar and percentage, the completion state, and whether the
 * next level's precondition passes. Setup moves the Updated subscription to the new next status,
 * so later updates refresh only the progress and completion parts. The precondition and the labels
 * are recomputed only when Setup runs again. OnDestroy drops the subscription.
 */
using UnityEngine;
using wolf = com.torvinex.wolf;

public class WorkshopDialogProject : MonoBehaviour {
	public PortraitPanelSymbol Portrait;
	public ButtonSymbol Button;
	public UISprite ProgressSprite;
	public UILabel ProgressLabel;
	public UILabel NextLevelLabel;
	public BooleanSwitcher PreconditionSatisfiedSwitcher;
	public UILabel PreconditionNotSatisfiedLabel;
	public BooleanSwitcher CompleteSwitcher;

	public wolf.config.AllianceProjectTemplate Template { get { return Portrait.AllianceProjectTemplate; } }
	public AllianceProjectStatus CurrentStatus { get; private set; }
	public AllianceProjectStatus NextStatus { get; private set; }

	public void Setup(AllianceProjectStatus currentStatus, AllianceProjectStatus nextStatus) {
		Logger.InfoCh("UI", "WorkshopDialogProject.Setup("+(currentStatus == null ? "null" : currentStatus.Template == null ? "null" : currentStatus.Template.id)+", "+(nextStatus == null ? "null" : nextStatus.Template == null ? "null" : nextStatus.Template.id)+")");
		// Unsubscribes from the previous next status first so that a reused card no longer
		// refreshes from an old status.
		if (NextStatus != null)
		{
			NextStatus.Updated -= OnStatusUpdated;
		}

		NextStatus = nextStatus;
		CurrentStatus = currentStatus;

		if (NextStatus != null)
		{
			NextStatus.Updated += OnStatusUpdated;
		}

		if (Portrait)
		{
			// The portrait uses the current level's template and falls back to next when there is
			// no current level. The level label is hidden in that case.
			Portrait.SetTemplate((CurrentStatus ?? NextStatus).Template);
			if (Portrait.LevelLabel != null) {
				Portrait.LevelLabel.gameObject.SetActive(CurrentStatus != null);
			}
		}

		PopulateUtil.Populate(NextLevelLabel,  nextStatus == null ? null : Lang.Tran("to-level-n", "Level", nextStatus.Template.level.ToString(), "to level [Level]"));

		// Predicates.
		OnStatusUpdated();
		Requirements.EvalResult res = Requirements.Eval(NextStatus == null ? null : NextStatus.Predicate, null);
		if (PreconditionSatisfiedSwitcher)
		{
			PreconditionSatisfiedSwitcher.SetSwitch(res.Passed);
		}
		if(NextStatus != null) {
			if(NextStatus.Predicate != null) {
				PopulateUtil.Populate(PreconditionNotSatisfiedLabel, NextStatus.Predicate.GetShortMessage(res.Context));
			} else {
				Logger.Warn("Null predicate in NextStatus!");
			}
		} else {
			Logger.Warn("No NextStatus found");
		}
	}

	void OnDestroy()
	{
		if (NextStatus != null)
		{
			NextStatus.Updated -= OnStatusUpdated;
		}
	}

	void OnStatusUpdated()
	{
		if (ProgressSprite)
		{
			ProgressSprite.fillAmount = NextStatus == null ? 0 : NextStatus.Progress;
		}

		// Progress is scaled by 100 and rounded, so a Progress of 0.456 becomes 45.6, then 46, and
		// shows as "46%". The label is cleared when there is no next level.
		PopulateUtil.Populate(ProgressLabel, NextStatus == null ? null : Lang.Tran("percent", "Percent", Mathf.RoundToInt(NextStatus.Progress * 100).ToString(), "[Percent]%"));

		if (CompleteSwitcher)
		{
			// Complete shows only when there is no further level and the current level is
			// complete.
			CompleteSwitcher.SetSwitch(NextStatus == null && CurrentStatus != null && CurrentStatus.Complete);
		}
	}
}
