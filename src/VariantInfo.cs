using System;
using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// Shows one variant of a building: its name and description. In the variant selection a tap
/// on it tells the Clicked listeners, and the selected one shows its marker.
/// </summary>
public class VariantInfo : MonoBehaviour
{
	[SerializeField] private UILabel nameLabel;
	[SerializeField] private UILabel descLabel;
	[SerializeField] private GameObject selectedMarker;

	public event Action<VariantInfo> Clicked;

	public EntityVariantTemplate Variant { get; private set; }

	/// <summary>
	/// A null variant (the building has not taken one) leaves the labels empty.
	/// </summary>
	public void Setup(EntityVariantTemplate variant)
	{
		Variant = variant;
		PopulateUtil.Populate(nameLabel, variant != null ? Lang.Tran(variant.name) : string.Empty);
		PopulateUtil.Populate(descLabel, variant != null ? Lang.TranDesc(variant.name) : string.Empty);
	}

	public void SetSelected(bool selected)
	{
		GameObjectUtils.SetActiveIfExists(selectedMarker, selected);
	}

	public void OnClick()
	{
		if (Clicked != null)
		{
			Clicked(this);
		}
	}
}
