/*
 * Placeholder for an empty inventory section. It shows the cell's no-item container, unlinks the
 * cell from any item, hides the use button and refuses every action.
 */
using UnityEngine;

public class NoInventoryItem : BaseInventoryItem
{
    public NoInventoryItem(int sectionIndex, int cellIndex) : base(sectionIndex, cellIndex)
    {

    }

	 public override int Count()
    {
        return 0;
    }

	public override bool Consume()
    {
        return false;
    }

	public override bool Use()
    {
        return false;
    }

    public override void Populate(PortraitPanelSymbol portrait)
    {

    }

    public override void Populate(InventoryCell uiCell)
    {
        uiCell.item = null ;
        GameObjectUtils.SetActiveIfExists(uiCell.noItemContainer, true);
        GameObjectUtils.SetActiveIfExists(uiCell.itemContainer, false);
    }

    public override bool ShouldShowButton()
    {
        return false;    
    }
}
