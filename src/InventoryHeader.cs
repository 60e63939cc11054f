/*
 * Section header in the inventory table, showing a translated section name.
 */
using UnityEngine;

public class InventoryHeader : MonoBehaviour
{
	[SerializeField]
	private UILabel headerLabel;

	public void Populate(string sectionName)
	{
		PopulateUtil.Populate(this.headerLabel, sectionName);
	}
}
