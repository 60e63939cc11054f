/*
 * Table cell for an inventory entry; a click is forwarded to whichever item last populated the
 * cell.
 */
using UnityEngine;

public class InventoryCell : MonoBehaviour
{
    [SerializeField]
    public PortraitPanelSymbol portrait;

    public BaseInventoryItem item;
    public GameObject noItemContainer;
    public GameObject itemContainer;

    public void OnClick()
    {
        item.Select();
    }
}
