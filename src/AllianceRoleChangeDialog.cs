/*
 * Turns an alliance membership notification into a dialog for a kick, a role change or a join.
 * Each path loads the same prefab. The promoted layout shows the new role's name and bonus; the
 * simple layout shows a title and a description. ShowJoined also queues a move to the alliance map
 * outside battle. The Show methods return null when the title comes out empty.
 */
using com.torvinex.wolf.model;
using System;
using System.Collections.Generic;
using UnityEngine;

public class AllianceRoleChangeDialog : BaseDialog
{
    private AllianceMembershipNotification notification;

    public GameObject SimpleNode;

    public GameObject PromotedNode;

    [SerializeField, Header("Promoted")]
    private UILabel RoleNameLabel;

    [SerializeField]
    private UILabel RoleBenefitLabel;

    public UILabel TitleLabel;

    public UILabel DescLabel;

    protected override void Start()
    {
        base.Start();
    }

    public static AllianceRoleChangeDialog ShowKicked(AllianceMembershipNotification notification)
    {
        // The notification builds the placeholder values, such as [allianceName], that the texts
        // use.
        Dictionary<string, string> dictionary = notification.CreateLangDict();
        string title = Lang.Tran("dialog-alliance-kicked", dictionary, "You have been kicked from [allianceName]");
        string desc = Lang.Tran("dialog-alliance-kicked-desc", dictionary, "Message from [alliancePlayerRole] [alliancePlayerName]:\n\"[comment]\"");
        return AllianceRoleChangeDialog.ShowSimple(title, desc);
    }

    public static AllianceRoleChangeDialog ShowRoleChanged(AllianceMembershipNotification notification)
    {
        AllianceMembershipRequestTO membership = notification.membership;
        bool isFemale = Session.Instance.Profile.IsFemale;
        // Any new role other than the default one uses the promoted layout. Only a change to the
        // default role takes the demotion path below.
        if (membership.role != AllianceUtils.GetDefaultRole().id)
        {
            UnityEngine.Object original = UnityEngine.Resources.Load("UI/dialogs/AllianceRoleChangeDialog");
            AllianceRoleChangeDialog allianceRoleChangeDialog = RootUI.AddDialogPrefab<AllianceRoleChangeDialog>(original);
            GameObjectUtils.SetActiveIfExists(allianceRoleChangeDialog.SimpleNode, false);
            GameObjectUtils.SetActiveIfExists(allianceRoleChangeDialog.PromotedNode, true);
            // The role name is chosen in its female or male form from the player's profile.
            allianceRoleChangeDialog.RoleNameLabel.text = AllianceUtils.GetLocalisedRoleSingular(membership.role, isFemale);
            com.torvinex.wolf.config.AllianceRole allianceRoleConfigById = Config.Shared.GetAllianceRoleConfigById(membership.role);
            allianceRoleChangeDialog.RoleBenefitLabel.text = ConfigUtils.GetRoleBonusDescription(allianceRoleConfigById);
            return allianceRoleChangeDialog;
        }
        Dictionary<string, string> dictionary = notification.CreateLangDict();
        // Adds the localised previous role so the demotion texts can fill [prevRole].
        dictionary["prevRole"] = AllianceUtils.GetLocalisedRoleSingular(membership.previousRole, isFemale);
        string title = Lang.Tran("dialog-alliance-demoted", dictionary, "You have been demoted to [role]");
        string desc;
        // With no acting player name, the short text is used, since it has no [alliancePlayerRole]
        // or [alliancePlayerName] placeholders.
        if (string.IsNullOrEmpty(membership.alliancePlayerName))
        {
            desc = Lang.Tran("dialog-alliance-demoted-short", dictionary, "Demoted from [prevRole] to [role]");
        }
        else
        {
            desc = Lang.Tran("dialog-alliance-demoted-desc", dictionary, "[alliancePlayerRole] [alliancePlayerName] has demoted you from [prevRole] to [role]");
        }
        return AllianceRoleChangeDialog.ShowSimple(title, desc);
    }

    public static AllianceRoleChangeDialog ShowJoined(AllianceMembershipNotification notification)
    {
        AllianceMembershipRequestTO membership = notification.membership;
        Dictionary<string, string> dictionary = notification.CreateLangDict();
        string title;
        // Joining with the creator role means the player founded the alliance, so the "created"
        // title is shown.
        if (membership.role == AllianceUtils.GetCreatorRole().id)
        {
            title = Lang.Tran("created-alliance", dictionary, "You've created [allianceName]");
        }
        else
        {
            title = Lang.Tran("dialog-alliance-joined", dictionary, "You have joined [allianceName]!");
        }
        // The queued action checks MyAlliance again when it runs, so nothing happens if the player
        // has no alliance by then.
        Session.Instance.Queues.QueueNonBattle(delegate
        {
            if (Session.Instance.MyAlliance != null)
            {
                Session.Instance.Scenes.GoToAllianceMap();
            }
        });
        // The description falls back to an empty string when no translation exists.
        return AllianceRoleChangeDialog.ShowSimple(title, Lang.Tran("dialog-alliance-joined-desc", dictionary, string.Empty));
    }

    /// <summary>
    /// A null or empty title creates no dialog and returns null, and each Show method passes that
    /// null to its caller.
    /// </summary>
    private static AllianceRoleChangeDialog ShowSimple(string title, string desc)
    {
        if (!string.IsNullOrEmpty(title))
        {
            UnityEngine.Object original = UnityEngine.Resources.Load("UI/dialogs/AllianceRoleChangeDialog");
            AllianceRoleChangeDialog allianceRoleChangeDialog = RootUI.AddDialogPrefab<AllianceRoleChangeDialog>(original);
            GameObjectUtils.SetActiveIfExists(allianceRoleChangeDialog.SimpleNode, true);
            GameObjectUtils.SetActiveIfExists(allianceRoleChangeDialog.PromotedNode, false);
            // The title goes to TitleLabel when it is assigned, otherwise to the Dialog's title.
            // If neither exists, the title is not shown.
            if (allianceRoleChangeDialog.TitleLabel)
            {
                allianceRoleChangeDialog.TitleLabel.text = title;
            }
            else
            {
                if (allianceRoleChangeDialog.Dialog)
                {
                    allianceRoleChangeDialog.Dialog.Title = title;
                }
            }
            if (allianceRoleChangeDialog.DescLabel)
            {
                allianceRoleChangeDialog.DescLabel.text = desc;
            }
            return allianceRoleChangeDialog;
        }
        return null;
    }
}
