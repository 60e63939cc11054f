using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows on a button why its action is not open: the first failing requirement's message, with a
/// lock, and the button's buttons disabled. A failure that is only a cost can be left to the
/// button's action (which offers to buy what is missing), so it neither locks nor disables.
/// </summary>
public class RequirementSymbol : MonoBehaviour, Symbolic
{
	[SerializeField] GameObject lockedContainer;
	[SerializeField] UILabel messageLabel;

	/// <summary>
	/// Checks the predicate for the player now. showMessage puts the failure's text in the label;
	/// allowCostFailures keeps a cost-only failure open.
	/// </summary>
	public void SetRequirements(BasePredicate predicate, bool showMessage, bool allowCostFailures)
	{
		Requirements.EvalResult result = Requirements.Eval(predicate);
		bool locked = !result.Passed && !(allowCostFailures && result.IsCostRelatedRequirementOnly());
		GameObjectUtils.SetActiveIfExists(lockedContainer, locked);
		if (messageLabel != null)
		{
			messageLabel.text = locked && showMessage ? result.GetShortMessage() : string.Empty;
			messageLabel.gameObject.SetActive(locked && showMessage);
		}
		SetButtonsEnabled(!locked);
	}

	/// <summary>
	/// No requirement: nothing shown, buttons enabled.
	/// </summary>
	public void ResetRequirements()
	{
		GameObjectUtils.SetActiveIfExists(lockedContainer, false);
		if (messageLabel != null)
		{
			messageLabel.text = string.Empty;
			messageLabel.gameObject.SetActive(false);
		}
		SetButtonsEnabled(true);
	}

	void SetButtonsEnabled(bool enabled)
	{
		foreach (ButtonSymbol button in GetComponentsInChildren<ButtonSymbol>(true))
		{
			button.Enabled = enabled;
		}
	}
}
