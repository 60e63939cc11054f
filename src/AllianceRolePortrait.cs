/*
 * Shows one seat of an alliance role. For a role and a zero-based order it displays a locked,
 * empty or filled node. Only the first seat past the role's capacity shows as locked, with a
 * message naming the alliance project that would unlock it; seats further out are hidden. With
 * autoTracking on, Start resolves the role from the serialized reference and refreshes whenever
 * members, projects or the player's membership change. OnRefresh lets listeners react after each
 * refresh.
 */
using com.torvinex.wolf.config;
using valvivex;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AllianceRolePortrait : MonoBehaviour
{
    public enum EState
    {
        Locked,
        Empty,
        Filled
    }

    /// <summary>
    /// Invoked after Setup when callOnRefresh is true, which includes every refresh triggered by an
    /// event.
    /// </summary>
    public Action OnRefresh;

    [HeaderAttribute("Locked"), SerializeField]
    private GameObject lockedNode;

    [SerializeField]
    private UILabel lockedRequirementLabel;

    [HeaderAttribute("Empty"), SerializeField]
    private GameObject emptyNode;

    [HeaderAttribute("Filled"), SerializeField]
    private GameObject filledNode;

    [SerializeField]
    private AllianceMemberPortrait filledPortrait;

    [SerializeField]
    public AllianceRoleReference role;

    [SerializeField]
    public int order;

    [SerializeField]
    public bool autoTracking;

    [SerializeField]
    private UIWidget[] recolorObjects;

    public AllianceRole Role
    {
        get;
        private set;
    }

    public AllianceRolePortrait.EState CurrentState
    {
        get;
        private set;
    }

    public AllianceMember CurrentMember
    {
        get;
        private set;
    }

    private void Start()
    {
        if (Session.HasProfile && Session.Instance.Profile.Alliance != null)
        {
            // Handlers are attached only if an alliance exists at Start. OnDestroy removes them
            // under the same condition, which works because delegates with the same target and
            // method compare equal.
            Session.Instance.Profile.Alliance.Members.Changed += new Action(this.Refresh);
            Session.Instance.Profile.Alliance.Projects.ProjectsUpdated += new Action(this.Refresh);
            Session.Instance.Profile.AllianceMembershipChanged += new Action(this.Refresh);
        }
        if (this.autoTracking)
        {
            this.Role = Config.Shared.GetAllianceRoleConfigById(this.role.id);
            this.Refresh();
        }
    }

    private void Refresh()
    {
        // Unity's overloaded equality treats a destroyed component as null, so an event that fires
        // after destruction is ignored.
        if (this != null && base.gameObject != null)
        {
            // Re-runs setup with the stored Role and order.
            this.Setup(this.Role, this.order, true);
        }
    }

    private void OnDestroy()
    {
        if (Session.HasProfile && Session.Instance.Profile.Alliance != null)
        {
            Session.Instance.Profile.Alliance.Members.Changed -= new Action(this.Refresh);
            Session.Instance.Profile.Alliance.Projects.ProjectsUpdated -= new Action(this.Refresh);
            Session.Instance.Profile.AllianceMembershipChanged -= new Action(this.Refresh);
        }
    }

    public void Setup(AllianceRole role, int order, bool callOnRefresh)
    {
        this.SetupInner(role, order);
        if (callOnRefresh && this.OnRefresh != null)
        {
            this.OnRefresh();
        }
    }

    private void SetupInner(AllianceRole role, int order)
    {
        // A null role leaves the portrait and all its state unchanged.
        if (role == null)
        {
            return;
        }
        this.Role = role;
        this.order = order;
        // Clears the member and hides all three nodes first, so only the node chosen below ends up
        // visible.
        this.CurrentMember = null;
        GameObjectUtils.SetActiveIfExists(this.lockedNode, false);
        GameObjectUtils.SetActiveIfExists(this.emptyNode, false);
        GameObjectUtils.SetActiveIfExists(this.filledNode, false);
        if (role == null)
        {
            Logger.WarnCh("alliance", new object[]
            {
                "Alliance role is not valid"
            });
            return;
        }
        // Without a profile, all three nodes stay hidden and CurrentState keeps its earlier value.
        if (!Session.HasProfile)
        {
            return;
        }
        this.CurrentState = AllianceRolePortrait.EState.Locked;
        Alliance alliance = Session.Instance.Profile.Alliance;
        if (alliance == null)
        {
            // Without an alliance, the whole portrait is hidden.
            base.gameObject.SetActive(false);
            return;
        }
        if (this.recolorObjects != null)
        {
            Color? roleColor = ConfigUtils.GetRoleColor(role);
            if (roleColor.HasValue && roleColor.HasValue)
            {
                UIWidget[] widgets = this.recolorObjects;
                for (int i = 0; i < widgets.Length; i++)
                {
                    UIWidget recolorWidget = widgets[i];
                    recolorWidget.color = roleColor.Value;
                }
            }
        }
        // The default role's capacity is the alliance's maximum member count; other roles use
        // their own maximum role count.
        int seatCap = (int)((role == Config.Shared.globals.allianceDefaultRole) ? alliance.Members.GetMaxMemberCount() : alliance.Members.GetMaxRoleCount(role));
        // With a capacity of 3, orders 0 to 2 are within capacity, order 3 shows the locked node,
        // and order 4 and above are hidden.
        if (order >= seatCap)
        {
            if (order - seatCap >= 1)
            {
                base.gameObject.SetActive(false);
                return;
            }
            GameObjectUtils.SetActiveIfExists(this.lockedNode, true);
            if (this.lockedRequirementLabel != null)
            {
                this.lockedRequirementLabel.text = AllianceRolePortrait.GetRoleRequirementMessage(alliance, role, order);
            }
            this.CurrentState = AllianceRolePortrait.EState.Locked;
            return;
        }
        else
        {
            List<AllianceMember> roleMembers = alliance.Members.FindByRole(role);
            // Within capacity, the order indexes the members holding this role: with one member,
            // order 0 is filled and order 1 is empty.
            if (order >= roleMembers.Count)
            {
                GameObjectUtils.SetActiveIfExists(this.emptyNode, true);
                this.CurrentState = AllianceRolePortrait.EState.Empty;
                return;
            }
            this.CurrentMember = roleMembers[order];
            GameObjectUtils.SetActiveIfExists(this.filledNode, true);
            if (this.filledPortrait != null)
            {
                this.filledPortrait.Setup(this.CurrentMember, false);
            }
            this.CurrentState = AllianceRolePortrait.EState.Filled;
            return;
        }
    }

    /// <summary>
    /// Returns an empty string when no visible project grants the needed perk. It sorts the role's
    /// value-modifier perks by ascending value, picks the first whose value plus role.maxLimit
    /// exceeds the current cap, and looks for a project that grants it. Example: maxLimit 2, cap 3
    /// and perk values 1, 2, 3 give 3 (not above 3), then 4, so the perk of value 2 is chosen.
    /// </summary>
    private static string GetRoleRequirementMessage(Alliance alliance, AllianceRole role, int order)
    {
        string text = string.Empty;
        int currentCap = (int)alliance.Members.GetMaxRoleCount(role);
        List<PerkTemplate> rolePerks = Config.Shared.perks.ToList<PerkTemplate>().FindAll((PerkTemplate p) => p is ValueModifierPerk && role.perkModifierType == ((ValueModifierPerk)p).perkType);
        rolePerks.Sort((PerkTemplate l, PerkTemplate r) => (int)(((ValueModifierPerk)l).value - ((ValueModifierPerk)r).value));
        PerkTemplate requiredPerk = rolePerks.Find((PerkTemplate p) => ((ValueModifierPerk)p).value + (float)role.maxLimit > currentCap);
        AllianceProjectTemplate allianceProjectTemplate = Config.Shared.allianceProjects.ToList<AllianceProjectTemplate>().Find(delegate(AllianceProjectTemplate proj)
        {
            // A project counts as hidden when it has an extension with key "hidden" and value
            // "true"; hidden projects are never suggested.
            return proj.perks.Any((PerkTemplate perk) => perk == requiredPerk) && !proj.extensions.Any((com.torvinex.wolf.config.StringKeyStringValuePair e) => e.key == "hidden" && e.value == "true");
        });
        if (allianceProjectTemplate != null)
        {
            // A project above level 1 is an upgrade, so the message names the level; at level 1
            // the project must be built.
            if (allianceProjectTemplate.level > 1)
            {
                Dictionary<string, string> pars = new Dictionary<string, string>
                {
                    {
                        "ProjectName",
                        Lang.Tran(allianceProjectTemplate.name, null)
                    },
                    {
                        "ProjectLevel",
                        allianceProjectTemplate.level.ToString()
                    }
                };
                text = Lang.Tran("KingdomRoleUnlockDesc", pars, "Upgrade your Kingdom’s [ProjectName] to Level [ProjectLevel] to unlock.");
            }
            else
            {
                text = Lang.Tran("KingdomRoleNewUnlockDesc", "ProjectName", Lang.Tran(allianceProjectTemplate.name, null), "Build a [ProjectName] to unlock.");
            }
        }
        return text;
    }
}
