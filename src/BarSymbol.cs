using UnityEngine;

/// <summary>
/// A progress bar: the main bar fills to the value (0 to 1), a secondary bar behind it can show a
/// second value such as a gain still to come, and the label shows "amount / cap" when the value is
/// given as whole amounts.
/// </summary>
public class BarSymbol : MonoBehaviour, Symbolic
{
	[SymbolInternal]
	public UISprite InternalMainBar;
	[SymbolInternal]
	public UISprite InternalSecondaryBar;
	[SymbolInternal]
	public UILabel InternalLabel;

	float value;
	float secondaryValue;
	int amount;
	int cap;

	public float Value
	{
		get { return value; }
	}

	public float SecondaryValue
	{
		get { return secondaryValue; }
	}

	public int Cap
	{
		get { return cap; }
	}

	/// <summary>
	/// Fills the main bar to fraction, clamped to 0..1.
	/// </summary>
	public void SetValue(float fraction)
	{
		value = Mathf.Clamp01(fraction);
		if (InternalMainBar != null) {
			InternalMainBar.fillAmount = value;
		}
	}

	/// <summary>
	/// Shows amount out of max: the bar fills to amount / max (empty when max is not above zero)
	/// and max becomes the cap.
	/// </summary>
	public void SetValue(int amount, int max)
	{
		this.amount = amount;
		SetCap(max);
	}

	public void SetSecondaryValue(float fraction)
	{
		secondaryValue = Mathf.Clamp01(fraction);
		if (InternalSecondaryBar != null) {
			InternalSecondaryBar.fillAmount = secondaryValue;
		}
	}

	/// <summary>
	/// Sets the amount the bar is measured against and shows the last amount against it.
	/// </summary>
	public void SetCap(int cap)
	{
		this.cap = cap;
		SetValue(cap > 0 ? (float)amount / cap : 0f);
		if (InternalLabel != null) {
			InternalLabel.text = StringUtils.AddCommasToNumber(amount) + " / " + StringUtils.AddCommasToNumber(cap);
		}
	}
}
