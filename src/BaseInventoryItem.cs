/*
 * Base for one entry in the inventory table. It records its section and row and reports its own
 * selection through SelectionChangeListener, while subclasses decide how it draws into a cell or
 * the portrait panel and what using it does.
 */
using System;
using UnityEngine;
public abstract class BaseInventoryItem 
{
    public System.Action<BaseInventoryItem> SelectionChangeListener { get; set; }

    public int SectionIndex { get; set; }
    public int CellIndex { get; set; }

	public void Select()
	{
        if (SelectionChangeListener != null) 
            SelectionChangeListener.Invoke(this);
	}

    public BaseInventoryItem(int sectionIndex, int cellIndex)
    {
        SectionIndex = sectionIndex;
        CellIndex = cellIndex;
    }

    public abstract void Populate(PortraitPanelSymbol portrait);

    public abstract void Populate(InventoryCell uiCell);

    public abstract bool Consume();

    public abstract bool Use();

    public abstract int Count();

    public abstract bool ShouldShowButton();
}
