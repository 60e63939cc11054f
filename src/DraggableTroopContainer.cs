using UnityEngine;

/// <summary>
/// A pooled table cell that carries a draggable troop, so that the cell found on screen leads to
/// the troop it shows.
/// </summary>
public class DraggableTroopContainer : MonoBehaviour
{
	[SerializeField]
	private BaseDraggableTroop draggableTroop;

	/// <summary>
	/// The troop set in the view, or else the first one under the cell.
	/// </summary>
	public BaseDraggableTroop DraggableTroop
	{
		get
		{
			if (draggableTroop == null)
			{
				draggableTroop = GetComponentInChildren<BaseDraggableTroop>(true);
			}
			return draggableTroop;
		}
	}
}
