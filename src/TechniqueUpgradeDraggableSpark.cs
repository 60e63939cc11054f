using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// A stack of one path's spark chunks in the technique upgrade's list, with how many are left.
/// Dragged onto an empty holder, one chunk goes into it; the stack itself goes back to the list.
/// </summary>
public class TechniqueUpgradeDraggableSpark : UIDragDropItem
{
	[SerializeField]
	private PortraitPanelSymbol portrait;
	[SerializeField]
	private UILabel quantityLabel;

	private TroopUpgradePath spark;

	/// <summary>
	/// The list the stack scrolls in; a drag that starts on the stack still scrolls it.
	/// </summary>
	public UIScrollView ParentScrollView;

	public int Quantity { get; private set; }

	public TroopUpgradePath Spark
	{
		get { return spark; }
		set
		{
			spark = value;
			if (portrait != null && spark != null)
			{
				portrait.SetTemplate(TroopUtils.GetTroopLevel(spark, 1));
			}
		}
	}

	public void SetQuantity(int quantity)
	{
		Quantity = quantity;
		if (quantityLabel != null)
		{
			quantityLabel.text = "x" + quantity;
		}
	}

	protected override void OnDragDropRelease(GameObject surface)
	{
		TechniqueUpgradeSparkHolder holder = surface != null ? surface.GetComponentInParent<TechniqueUpgradeSparkHolder>() : null;
		base.OnDragDropRelease(null);
		transform.localPosition = Vector3.zero;
		if (holder != null && holder.Spark == null && Quantity > 0)
		{
			holder.Spark = spark;
		}
	}
}
