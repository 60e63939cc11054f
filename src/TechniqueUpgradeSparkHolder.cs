using System;
using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// One slot of the technique upgrade that takes a spark chunk: a chunk dropped on it, or tapped
/// in the list, fills it, and a tap on the filled slot gives the chunk back. OnSparkChanged tells
/// of every change.
/// </summary>
public class TechniqueUpgradeSparkHolder : MonoBehaviour
{
	[SerializeField]
	private PortraitPanelSymbol portrait;
	[SerializeField]
	private GameObject filledObject;
	[SerializeField]
	private GameObject emptyObject;

	private TroopUpgradePath spark;

	public event Action OnSparkChanged;

	/// <summary>
	/// The path whose chunk sits in the slot; null while it is empty.
	/// </summary>
	public TroopUpgradePath Spark
	{
		get { return spark; }
		set
		{
			if (spark == value)
			{
				return;
			}
			spark = value;
			Show();
			if (OnSparkChanged != null)
			{
				OnSparkChanged();
			}
		}
	}

	void Awake()
	{
		Show();
	}

	void OnClick()
	{
		Spark = null;
	}

	private void Show()
	{
		GameObjectUtils.SetActiveIfExists(filledObject, spark != null);
		GameObjectUtils.SetActiveIfExists(emptyObject, spark == null);
		if (portrait != null)
		{
			portrait.gameObject.SetActive(spark != null);
			if (spark != null)
			{
				portrait.SetTemplate(TroopUtils.GetTroopLevel(spark, 1));
			}
		}
	}
}
