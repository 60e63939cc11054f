/*
 * Shows an alliance role slot on the map through an AllianceRolePortrait. Awake sets up the local
 * portrait from the serialized role, using the node's sibling index as the order. Start copies the
 * role and order onto the overlay's portrait, passing true instead of false. Focus changes toggle
 * the overlay's selected state, and SetupContextMenu hands the same role and order to the menu.
 */
using UnityEngine;
using Holoville.HOTween;
using com.torvinex.wolf.config;

[DisallowMultipleComponent]
[RequireComponent(typeof(AllianceRolePortrait))]
public class AllianceMapRoleNodeView : MapNodeView<AllianceMapRoleNodeOverlayUI>
{
    [SerializeField]
    private AllianceRoleReference role;

    private AllianceRolePortrait portrait;

    private enum EState
    {
        Locked,
        Empty,
        Filled,
    };

    private void Awake()
    {
        portrait = GetComponent<AllianceRolePortrait>();
        // The sibling index becomes the slot order, so moving the node in the hierarchy changes
        // which order it reports.
        portrait.Setup(Config.Shared.GetAllianceRoleConfigById(role.id), transform.GetSiblingIndex(), false);
    }

    protected override void Start()
    {
        base.Start();
        // Depends on Awake having already filled portrait.Role, which Unity guarantees by running
        // Awake before Start.
        overlayUi.GetComponent<AllianceRolePortrait>().Setup(portrait.Role, portrait.order, true);
    }

    public void SetupContextMenu(AllianceRoleSlotContextMenu contextMenu)
    {
        contextMenu.Setup(portrait.Role, portrait.order);
    }

    public override void GainedFocus()
    {
        base.GainedFocus();
        if (overlayUi != null)
        {
            overlayUi.SetSelectedState(true);
        }
    }

    public override void LostFocus()
    {
        base.LostFocus();
        if (overlayUi != null)
        {
            overlayUi.SetSelectedState(false);
        }
    }

    private void SetVisible(bool isVisible)
    {
        gameObject.SetActive(isVisible);
    }

    public AllianceRolePortrait GetPortrait()
    {
        return portrait;
    }
}
