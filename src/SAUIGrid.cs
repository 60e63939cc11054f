using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A grid that fills itself: one cell per item, made from a prefab the first time and reused
/// after, with cells left over hidden; the grid is laid out again once filled.
/// </summary>
public class SAUIGrid : UIGrid
{
	readonly List<Component> cells = new List<Component>();

	/// <summary>
	/// Fills the grid with data; cells are kept in the given list, or in the grid's own when none
	/// is given.
	/// </summary>
	public void Populate<TCell, TData>(TCell prefab, IList<TData> data, Action<TCell, TData> setup, List<TCell> cellList = null) where TCell : Component
	{
		List<TCell> used = cellList;
		if (used == null) {
			used = new List<TCell>();
			foreach (Component cell in cells) {
				TCell typed = cell as TCell;
				if (typed != null) {
					used.Add(typed);
				}
			}
		}
		ContentFiller.ContentFill(gameObject, prefab, used, data, setup);
		if (cellList == null) {
			cells.Clear();
			cells.AddRange(used.ToArray());
		}
		Reposition();
	}
}
