using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// The star grade of a troop as a row of stars: the first stars of the row are lit, as many as
/// the grade, and the rest are hidden. A label, when set, shows the number.
/// </summary>
public class TroopStarComponent : MonoBehaviour
{
	[SerializeField]
	private List<GameObject> stars = new List<GameObject>();

	[SerializeField]
	private UILabel starCountLabel;

	public int Stars { get; private set; }

	/// <summary>
	/// Shows the grade of the troop's upgrade path; no troop or no path shows no stars.
	/// </summary>
	public void SetTroop(TroopTemplate troop)
	{
		SetStars(troop != null && troop.troopUpgradePath != null ? troop.troopUpgradePath.troopStars : 0);
	}

	public void SetStars(int count)
	{
		Stars = count;
		for (int i = 0; i < stars.Count; i++)
		{
			if (stars[i] != null)
			{
				stars[i].SetActive(i < count);
			}
		}
		if (starCountLabel != null)
		{
			starCountLabel.text = count.ToString();
		}
	}
}
