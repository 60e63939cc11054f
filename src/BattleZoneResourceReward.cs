using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// One reward line of a battle zone card: a title over an amount of a resource, or over any value
/// and icon the card gives instead.
/// </summary>
public class BattleZoneResourceReward : MonoBehaviour
{
	public UILabel TitleLabel;
	public UILabel ValueLabel;
	public UISprite Icon;

	public void SetResource(string title, int amount, ResourceType type)
	{
		gameObject.SetActive(true);
		OverrideTitle(title);
		OverrideValue(StringUtils.AddCommasToNumber(amount));
		if (Icon != null)
		{
			ResourceAmountSymbol.SetSprite(Icon, type);
		}
	}

	public void OverrideTitle(string title)
	{
		if (TitleLabel != null)
		{
			TitleLabel.text = title;
		}
	}

	public void OverrideValue(string value)
	{
		if (ValueLabel != null)
		{
			ValueLabel.text = value;
		}
	}

	public void OverrideSprite(UnityAsset asset)
	{
		if (Icon != null && asset != null)
		{
			ResourceLoader.Instance.LoadInto(Icon, asset);
		}
	}
}
