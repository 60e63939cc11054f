/*
 * Builds the context menu for one alliance role slot. It reads the slot's role, order, state and
 * member from the AllianceRolePortrait on the same object. It sets labels and button visibility
 * for the Locked, Empty and Filled states and binds the three public Action fields that the slot,
 * top and bottom buttons invoke. Awake wires the buttons to those fields once, so Setup can rebind
 * them per state without rewiring. Role changes, kicks and visits are sent as queued commands, and
 * afterwards Refresh re-runs Setup from the portrait. Permissions come from the current profile's
 * alliance membership through CanKickOrChangeRole.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The portrait is required because Awake fetches it and nearly every method here reads role,
/// order, state or member from it.
/// </summary>
[RequireComponent(typeof(AllianceRolePortrait))]
public class AllianceRoleSlotContextMenu : AllianceContextMenu
{
    [SerializeField]
    UISprite roleIconSprite;

    [SerializeField]
    UILabel title;

    [SerializeField]
    UILabel desc;

    [SerializeField]
    UILabel bonusDesc;

    [SerializeField]
    ButtonSymbol slotButton;

    [SerializeField]
    ButtonSymbol topContextButton;

    [SerializeField]
    MultiCostButton bottomContextButton;

    [SerializeField]
    ButtonSymbol removeFromRoleButton;

    Alliance alliance;
    AllianceRolePortrait portrait;

    /// <summary>
    /// Invoked by the slot button. Setup reassigns it, together with the two fields below, for the
    /// Empty and Filled states. The Locked state assigns none of them, so earlier bindings stay in
    /// place.
    /// </summary>
    public Action slotAction;
    public Action onClickAction1;
    public Action onClickAction2;

    void Awake()
    {
        this.portrait = GetComponent<AllianceRolePortrait>();
        // Handing Refresh to the portrait lets the portrait trigger a rebuild of this menu.
        this.portrait.OnRefresh = Refresh;

        if (this.slotButton != null)
        {
            // The handlers read the Action fields when clicked, not when wired, so later
            // reassignments in Setup take effect without rewiring. A null field makes the click do
            // nothing.
            this.slotButton.OnClick += (obj) =>
            {
                if (this.slotAction != null)
                    this.slotAction();
            };
        }

        if (this.topContextButton != null)
        {
            topContextButton.ResetOnClick((obj) =>
            {
                if (this.onClickAction1 != null)
                    this.onClickAction1();
            });
        }

        if (this.bottomContextButton != null)
        {
            // Called with null, so the button is set up without a cost and used as a plain action
            // button.
            this.bottomContextButton.SetupCosts(null);
            bottomContextButton.ResetOnClick((obj) =>
            {
                if (this.onClickAction2 != null)
                    this.onClickAction2();
            });
        }

        if (this.removeFromRoleButton != null)
        {
            this.removeFromRoleButton.OnClick += (obj) =>
            {
                // For a member already in the default role, remove means kick from the alliance,
                // after confirmation. For any other role, it demotes the member to the default
                // role and rebuilds the menu.
                if (this.portrait.Role.id == Config.Shared.globals.allianceDefaultRole.id)
                {
                    AskToKickPlayer();
                }
                else
                {
                    comms.ChangeAllianceRoleCommand.CreateAndEnqueue(this.portrait.CurrentMember, Config.Shared.globals.allianceDefaultRole);
                    // Refresh runs right after the command is queued, so it shows whatever the
                    // portrait reports at that moment.
                    Refresh();
                }
            };
        }
    }

    void Refresh()
    {
        Setup(this.portrait.Role, this.portrait.order);
    }

    /// <summary>
    /// Role and order go to the portrait first, because the state, role and member read below all
    /// come from the portrait. The no-permission message depends on whether the slot role id is
    /// "Lord" (a King is needed) or anything else (a Lord is needed).
    /// </summary>
    public void Setup(AllianceRole role, int order)
    {
        this.portrait.Setup(role, order, false);
        string changePermissionMessage = String.Empty;
        if (this.portrait.role.id == "Lord")
        {
            changePermissionMessage = Lang.Tran("PlayerCantChangeLord", "You must be a King to do this");
        }
        else
        {
            changePermissionMessage = Lang.Tran("PlayerCantChangeMember", "You must be a Lord to do this");
        }

        switch (this.portrait.CurrentState)
        {
            // Locked slots show only the role text, with no member, and hide all four buttons.
            case AllianceRolePortrait.EState.Locked:
                SetRoleLabels(role, false);

                GameObjectUtils.SetActiveIfExists(topContextButton, false);
                GameObjectUtils.SetActiveIfExists(slotButton, false);
                GameObjectUtils.SetActiveIfExists(removeFromRoleButton, false);
                GameObjectUtils.SetActiveIfExists(bottomContextButton, false);
                break;
            // Empty slots offer adding a member, and both the slot and bottom buttons open the
            // member picker. For the default role, the override flag hides the bottom button and
            // also hides the slot button, because canChange becomes false.
            case AllianceRolePortrait.EState.Empty:
                SetRoleLabels(role, false);

                GameObjectUtils.SetActiveIfExists(topContextButton, false);
                GameObjectUtils.SetActiveIfExists(removeFromRoleButton, false);
                // Disable change player if there is no alternative player for this role
                SetUpBottomContextButton(Lang.Tran("alliance-add-role-member", "RoleName", Lang.Tran(AllianceUtils.GetNameIdSingular(role)), null), changePermissionMessage, role == AllianceUtils.GetDefaultRole());

                this.onClickAction2 = ChangePlayersForThisRole;
                this.slotAction = ChangePlayersForThisRole;
                break;
            case AllianceRolePortrait.EState.Filled:
                // Labels use the filled member's own role and gender. The top and slot buttons
                // offer a visit, and the bottom button opens the picker to replace the member.
                AllianceMember member = this.portrait.CurrentMember;

                SetRoleLabels(member.Role, member.IsFemale);

                SetButtonTextIfExists(this.topContextButton, Lang.Tran("visit-player", "VISIT PLAYER"));
                GameObjectUtils.SetActiveIfExists(removeFromRoleButton, CanChangeCurrentMember() && this.portrait.Role != AllianceUtils.GetCreatorRole()); // Cannot kick yourself or other King

                this.slotAction = AskPlayerVisit;
                this.onClickAction1 = AskPlayerVisit;
                this.onClickAction2 = ChangePlayer;

                // Disable change player if there is no alternative player for this role
                SetUpBottomContextButton(Lang.Tran("change-player", "CHANGE PLAYER"), changePermissionMessage);
                break;
        }
    }

    /// <summary>
    /// canChange needs at least one candidate and no override. The bottom button is enabled only if
    /// the viewer also has permission. When it is disabled, an always-failing requirement carries
    /// the reason: "No available players" if the viewer has permission, otherwise disabledMessage.
    /// Example: with permission and zero candidates, the button shows the no-players reason and the
    /// slot button is hidden. With overrideDisable set, the bottom button is hidden whatever the
    /// permission.
    /// </summary>
    void SetUpBottomContextButton(string enabledMessage, string disabledMessage, bool overrideDisable = false)
    {
        bool canChange = (GetPlayersThatCanBeChangedOrKicked().Count > 0 && !overrideDisable);
        if (this.bottomContextButton != null)
        {
            bool hasPermissions = CanChangeCurrentMember();
            bool canButtonBeEnabled = canChange && hasPermissions;
            if (!canButtonBeEnabled)
            {
                string disableMessage = hasPermissions ? Lang.Tran("alliance-no-available-players", "No available players") : disabledMessage; 
                var requirement = new FalseDummyPredicate(disableMessage);
                this.bottomContextButton.GetComponent<RequirementSymbol>().SetRequirements(requirement, true, true);
            }
            else
            {
                this.bottomContextButton.SetText(enabledMessage);
                this.bottomContextButton.GetComponent<RequirementSymbol>().ResetRequirements();
            }
            GameObjectUtils.SetActiveIfExists(bottomContextButton, !overrideDisable);
            this.bottomContextButton.enabled = canButtonBeEnabled;
        }

        GameObjectUtils.SetActiveIfExists(slotButton, canChange);
    }

    /// <summary>
    /// Shows a confirm dialog with Cancel and Visit, and only Visit acts. The member is read again
    /// when Visit is clicked rather than captured when the dialog opens.
    /// </summary>
    void AskPlayerVisit()
    {
        if (this.portrait.CurrentMember == null)
            return;

        BasicDialog.DialogData dialogData = new BasicDialog.DialogData("title-headline-1");
        dialogData.Title = Lang.Tran("visit-confirm-title", "Visit");
        dialogData.Headline = Lang.Tran("visit-confirm-headline", "Are you sure?");
        dialogData.Body = Lang.Tran("visit-confirm", "name", portrait.CurrentMember.Name, "Do you want to visit [name]?");

        Dictionary<string, Action> buttons = new Dictionary<string, Action>();
        buttons.Add(Lang.Tran("cancel", "Cancel"), null);
        buttons.Add(Lang.Tran("visit", "Visit"), () =>
        {
            comms.GetPlayerCommand.StartVisitCoroutine(portrait.CurrentMember.Clide, null, true);
        });

        dialogData.Buttons = buttons;
        BasicDialog.Show(dialogData);
    }

    void OnLockedRoleClicked()
    {
        var dialog = new BasicDialog.DialogData("title-headline-2")
        {
            Title = Lang.Tran("role-locked-title", "Role Locked"),
            Headline = Lang.Tran("role-locked-headline", "Sorry!"),
            Body = Lang.Tran("role-locked-desc", "This role is locked, please upgrade your Kingdom to unlock!")
        };

        BasicDialog.Show(dialog);
    }

    void ChangePlayer()
    {
        ChangePlayersForThisRole();
    }

    /// <summary>
    /// Without permission, it only shows an explanation, choosing the King or Lord text the same
    /// way Setup does. Otherwise the menu hides itself while a dialog is open and reactivates when
    /// that dialog closes. The dialog is either an empty-alliance notice or a leaderboard of
    /// candidates.
    /// </summary>
    void ChangePlayersForThisRole()
    {
        if (!CanChangeCurrentMember())
        {
            //Alert player if they dont have permissions to change the player of a certain role
            var data = new BasicDialog.DialogData("title-headline-2")
            {
                Title = Lang.Tran("role-change-no-permission-title", "Role Change"),
                Headline = Lang.Tran("role-change-no-permission-headline", "You do not have permission!")
            };
            if (this.portrait.role.id == "Lord")
            {
                data.Body = Lang.Tran("PlayerCantChangeLord", "You must be a King to do this");
            }
            else
            {
                data.Body = Lang.Tran("PlayerCantChangeMember", "You must be a Lord to do this");
            }
            BasicDialog.Show(data);

            return;
        }

        List<AllianceMember> members = GetPlayersThatCanBeChangedOrKicked();
        gameObject.SetActive(false);

        if (members.Count == 0)
        {
            var notEnoughPlayers = BasicDialog.Show(new BasicDialog.DialogData("title-headline-2")
            {
                Title = Lang.Tran("alliance-nomembers-title", "Your Kingdom"),
                Headline = Lang.Tran("alliance-nomembers-headline", "Alliance empty!"),
                Body = Lang.Tran("alliance-nomembers", "There are no Kingdom Members")
            });

            notEnoughPlayers.Closed += (obj) =>
            {
                // The Unity destroyed-object test on this keeps a menu destroyed while the dialog
                // was open from being touched.
                if (this) gameObject.SetActive(true);
            };
        }
        else
        {
            SingleLeaderboardDialog leaderboard = SingleLeaderboardDialog.Show();
            leaderboard.Closed += (obj) =>
            {
                if (this) gameObject.SetActive(true);
            };

            // Show list of players that can be added to this role
            leaderboard.SetMembersLeaderboard(
                members,
                (LeaderboardItem leaderboardItem) =>
                {
                    // On a pick, a slot held by the creator role sends one abdicate command.
                    // Otherwise the current holder, if any, is queued to move to the default role
                    // before the chosen member is queued into this slot's role.
                    if (this)
                    {
                        leaderboard.Close();

                        AllianceMember myCurrentMember = this.portrait.CurrentMember;
                        if (myCurrentMember != null && myCurrentMember.Role == AllianceUtils.GetCreatorRole())
                        {
                            // Abdicating does not set old creator to another role, is handled in server
                            comms.AbdicateAllianceRoleCommand.CreateAndEnqueue(leaderboardItem.allianceMember, myCurrentMember);
                        }
                        else
                        {
                            // Set old member to new role
                            if (myCurrentMember != null)
                            {
                                comms.ChangeAllianceRoleCommand.CreateAndEnqueue(
                                    member: myCurrentMember,
                                    newRole: Config.Shared.globals.allianceDefaultRole
                                    );
                            }

                            // Set new member to this role
                            comms.ChangeAllianceRoleCommand.CreateAndEnqueue(
                            member: leaderboardItem.allianceMember,
                            newRole: this.portrait.Role
                            );
                        }

                        Refresh();
                    }
                },
                LeaderboardType.UnknownLeaderboard);
        }
    }

    /// <summary>
    /// Confirmation is left to KickWithConfirmation, and the menu is rebuilt only when its callback
    /// reports that the kick happened.
    /// </summary>
    void AskToKickPlayer()
    {
        if (this.portrait.CurrentMember == null)
            return;
        comms.KickAllianceMemberCommand.KickWithConfirmation(this.portrait.CurrentMember, (bool kicked) =>
        {
            if (kicked)
            {
                Refresh();
            }
        });
    }

    /// <summary>
    /// Candidates must also be changeable by the viewer, both in this slot's role and in their own
    /// current role. The slot-role check does not depend on the candidate, so without that
    /// permission the list is empty. Example: a viewer who may change only default-role members
    /// gets nobody for a default slot, since every other member either holds the default role or a
    /// role the viewer cannot change.
    /// </summary>
    List<AllianceMember> GetPlayersThatCanBeChangedOrKicked()
    {
        AllianceMember myMembership = Session.Instance.Profile.AllianceMembership;
        return myMembership.Alliance.Members.AllMembers.FindAll(m =>
            m.Clide != myMembership.Clide
            && m.Role.id != this.portrait.Role.id
            && myMembership.CanKickOrChangeRole(this.portrait.Role)
            && myMembership.CanKickOrChangeRole(m.Role)); // All members, besides ourselves, from current alliance that do not have the current role
    }

    /// <summary>
    /// Permission is judged on the slot's role, not on who currently fills it.
    /// </summary>
    bool CanChangeCurrentMember()
    {
        return Session.Instance.Profile.AllianceMembership.CanKickOrChangeRole(this.portrait.Role);
    }

    /// <summary>
    /// Each label is optional. The bonus label is hidden when the role has no bonus description.
    /// </summary>
    void SetRoleLabels(AllianceRole role, bool isFemale)
    {
        if (this.title != null)
        {
            this.title.text = Lang.Tran(AllianceUtils.GetNameIdSingular(role, isFemale));
        }

        if (this.desc != null)
        {
            this.desc.text = Lang.Tran(AllianceUtils.GetDescId(role, isFemale));
        }

        if (this.bonusDesc != null)
        {
            this.bonusDesc.text = ConfigUtils.GetRoleBonusDescription(role);
            this.bonusDesc.enabled = !String.IsNullOrEmpty(this.bonusDesc.text);
        }
    }

    /// <summary>
    /// Besides setting text, this activates and enables the button, so a hidden button becomes
    /// visible.
    /// </summary>
    void SetButtonTextIfExists(ButtonSymbol button, string text)
    {
        if (button != null)
        {
            button.gameObject.SetActive(true);
            button.Enabled = true;
            button.SetText(text);
        }
    }
}
