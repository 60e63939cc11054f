using UnityEngine;

/// <summary>
/// A notification badge ("rooster") showing how many new things wait behind a button. The count
/// comes from a formula, worked out again each frame unless RefreshEveryFrame is off; the badge
/// shows only while the count is above zero. Counts over CapValue show as "CapValue+"; with a
/// CapValue of zero or less the badge shows no number at all.
/// </summary>
public class RoosterSymbol : MonoBehaviour, Symbolic
{
	[SymbolInternal]
	public GameObject InternalBadge;
	[SymbolInternal]
	public UILabel InternalCountLabel;

	public int CapValue = 99;
	public bool RefreshEveryFrame = true;

	RoosterDelegate formula;
	int count;

	public int Count
	{
		get { return count; }
	}

	/// <summary>
	/// Replaces the formula and shows its count at once.
	/// </summary>
	public void SetRoosterFormula(RoosterDelegate newFormula)
	{
		formula = newFormula;
		Refresh();
	}

	/// <summary>
	/// Shows the formula's current count; without a formula the badge is hidden.
	/// </summary>
	public void Refresh()
	{
		Refresh(formula != null ? formula() : 0);
	}

	public void Refresh(int value)
	{
		count = value;
		bool show = value > 0;
		GameObject badge = InternalBadge != null ? InternalBadge : (InternalCountLabel != null ? InternalCountLabel.gameObject : null);
		if (badge != null && badge.activeSelf != show) {
			badge.SetActive(show);
		}
		if (InternalCountLabel != null) {
			if (CapValue <= 0) {
				InternalCountLabel.text = string.Empty;
			} else {
				InternalCountLabel.text = value > CapValue ? CapValue + "+" : value.ToString();
			}
		}
	}

	void Update()
	{
		if (RefreshEveryFrame && formula != null) {
			Refresh();
		}
	}
}
