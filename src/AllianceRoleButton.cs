using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

///<summary>
/// Should be added alongside a LabelSymbol and ButtonSymbol module
/// to be used with AllianceRole showing functionality
///</summary>
[RequireComponent(typeof(LabelSymbol), typeof(ButtonSymbol))]
public class AllianceRoleButton : MonoBehaviour, Symbolic
{
    [SerializeField]
    private UISprite iconSprite;

    private Alliance alliance;
    private AllianceRole role;

    public ButtonSymbol Button { get { return GetComponent<ButtonSymbol>(); } }
    public AllianceRole Role { get { return role; } }

    ///<summary>
    /// Populates the role type of the button with the information of its
    /// title and number of members as well as what alliance it is used within.
    ///
    /// If the role is of null type it will assume the default role.
    ///</summary>
    ///<param name="role">Generates button for the role type, if null assumes default role.</param>
    public void Populate(Alliance alliance, AllianceRole role)
    {
        // Drops the handler from a previous alliance so re-populating never leaves duplicate
        // subscriptions.
        Reset();

        if (role == null) {
            role = AllianceUtils.GetDefaultRole();
        }

        this.alliance = alliance;
        this.role = role;

        // Refresh runs on every member-list change until Reset or destroy removes it.
        alliance.Members.Changed += Refresh;

        Refresh();
    }

    ///<summary>
    /// Updates the button information according to the
    /// status of the current role.
    ///</summary>
    ///<remarks>
    /// Occurs on Changed event in the member list of an alliance.
    ///</remarks>
    private void Refresh()
    {
        if (role == null) {
            return;
        }

        // A capacity of zero means the role has no cap, so only the count is shown.
        uint capacity = alliance.Members.GetMaxRoleCount(role);
		// Members with no role are skipped, and roles are matched by id, not by reference.
		int count = alliance.Members.AllMembers.FindAll(a => a != null && a.Role != null && a.Role.id == role.id).Count;

        string membersTxt;
        if (capacity > 0) {
            membersTxt = Lang.Tran(
                "alliance-role-n-out-of-m-members",
                new Dictionary<string, string> {
                    {"count", count.ToString()},
                    {"cap", capacity.ToString()}
                },
                "[count]/[cap] Members"
            );
        } else {
            membersTxt = Lang.Tran(
                "alliance-role-n-members",
                new Dictionary<string, string> { { "count", count.ToString() } },
                "[count] Members"
            );
        }

        if (iconSprite) {
            ResourceLoader.Instance.LoadInto(iconSprite, role.icon);
        }

        LabelSymbol ls = GetComponent<LabelSymbol>();
        ls.SetText(AllianceUtils.GetLocalisedRolePlural(role), 0);
        ls.SetText2(string.Empty);
        ls.SetText3(membersTxt);

        WolfButton wolfBtn = GetComponent<WolfButton>();
        if (wolfBtn != null) {
            // Uses the role id as the highlight key so each role button can be targeted
            // separately.
            wolfBtn.SetHighlightKey(role.id);
        }
    }

    ///<summary>
    /// Resets the role and event handler associated.
    ///</summary>
    private void Reset()
    {
        if (alliance != null) {
            alliance.Members.Changed -= Refresh;
        }
    }

    // Unity API
    private void OnDestroy()
    {
        Reset();
    }
}
