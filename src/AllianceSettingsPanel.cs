/*
 * Shows and edits the player's alliance settings: the open, by-request or closed type, chosen
 * through tabs, plus motto and message-of-the-day labels. The display is reloaded from
 * Session.Instance.MyAlliance on Start and on every enable. Motto and MotD edits go through
 * MessageEntryDialog and are sent as soon as they are submitted. The type tab is written back only
 * by Save, which runs on disable or destroy while a session exists. Click handlers on the labels
 * are attached only for members whose role has canChangeSettings.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;
using System.Collections.Generic;
using UnityEngine;

public class AllianceSettingsPanel : MonoBehaviour
{
    [SerializeField] SATabbedUI openCloseTab;
    [SerializeField] UILabel mottoLbl;
    [SerializeField] UILabel motdLbl;

    // Parallel to alliance type tabs
    List<AllianceTO.AllianceType> allianceTypeIndexes = new List<AllianceTO.AllianceType>
    {
        AllianceTO.AllianceType.Open,
        AllianceTO.AllianceType.ByRequest,
        AllianceTO.AllianceType.Closed,
    };

    /// <summary>
    /// Handlers are attached once here, so a later role change neither adds nor removes them.
    /// </summary>
    void Start()
    {
        UpdateDisplay();

        if (UserProfile.Current.InAlliance)
        {
            var role = UserProfile.Current.AllianceMembership.Role;
            if (role != null && role.canChangeSettings)
            {
                if (mottoLbl)
                    ButtonSymbolMessage.Get(mottoLbl).OnClickAction = HandleChangeMottoClicked;
                if (motdLbl)
                    ButtonSymbolMessage.Get(motdLbl).OnClickAction = HandleChangeMotDClicked;
            }
        }
    }

    void OnEnable()
    {
        OnEnabled();
    }

    void OnEnabled()
    {
        UpdateDisplay();
    }

    /// <summary>
    /// Save reads Session.Instance, so it is skipped when no session exists.
    /// </summary>
    void OnDisable()
    {
        if (Session.Exists)
        {
            OnDisabled();
        }
    }

    void OnDisabled()
    {
        Save();
    }

    /// <summary>
    /// With no alliance, it returns early and leaves the labels as they were. A type missing from
    /// the list gives index -1, which is passed to SetActiveTab as is. An empty motto or MotD shows
    /// a translated prompt at 0.75 alpha, and real text shows at full alpha.
    /// </summary>
    void UpdateDisplay()
    {
        var alliance = Session.Instance.MyAlliance;
        if (alliance == null)
            return;

        if (openCloseTab)
        {
            int typeIndex = allianceTypeIndexes.IndexOf(alliance.Info.Type);
            openCloseTab.SetActiveTab(typeIndex);
        }

        if (mottoLbl)
        {
            mottoLbl.localisationExempt = true;
            if (string.IsNullOrEmpty(alliance.Info.Motto))
            {
                mottoLbl.alpha = 0.75f;
                mottoLbl.text = Lang.Tran("alliance-motto-empty", "Enter Kingdom Motto");
            }
            else
            {
                mottoLbl.alpha = 1;
                mottoLbl.text = alliance.Info.Motto;
            }
        }

        if (motdLbl)
        {
            motdLbl.localisationExempt = true;
            if (string.IsNullOrEmpty(alliance.Info.MotD))
            {
                motdLbl.alpha = 0.75f;
                motdLbl.text = Lang.Tran("alliance-motd-empty", "Enter Kingdom Message of the Day");
            }
            else
            {
                motdLbl.alpha = 1;
                motdLbl.text = alliance.Info.MotD;
            }
        }
    }

    /// <summary>
    /// The current motto is pre-filled. On Finished, the alliance info is updated and a settings
    /// command queued only if the dialog was submitted and the text changed. MinLength 0 lets the
    /// player clear the motto.
    /// </summary>
    void HandleChangeMottoClicked()
    {
        var dialog = MessageEntryDialog.Show(Lang.Tran("alliance-motto"));
        if (dialog)
        {
            var initialMotto = Session.Instance.MyAlliance.Info.Motto;
            dialog.InputHintText = Lang.Tran("alliance-motto-empty");
            dialog.InputValue = initialMotto;
            dialog.MinLength = 0;
            dialog.MaxLength = (int)Config.Globals.maxAllianceComment;
            dialog.Finished += (obj) =>
            {
                if (dialog.Submitted && dialog.InputValue != initialMotto)
                {
                    Session.Instance.MyAlliance.Info.Motto = dialog.InputValue;
                    comms.UpdateAllianceSettingsCommand.CreateAndEnqueue();
                    UpdateDisplay();
                }
            };
        }
    }

    /// <summary>
    /// Same flow as the motto, but it also stamps MotdDate with server time and asks the network to
    /// flush as soon as possible.
    /// </summary>
    void HandleChangeMotDClicked()
    {
        var dialog = MessageEntryDialog.Show(Lang.Tran("alliance-motd"));
        if (dialog)
        {
            var initialMotd = Session.Instance.MyAlliance.Info.MotD;
            dialog.InputHintText = Lang.Tran("alliance-motd-empty");
            dialog.InputValue = initialMotd;
            dialog.MinLength = 0;
            dialog.MaxLength = (int)Config.Globals.maxAllianceComment;
            dialog.Finished += (obj) =>
            {
                if (dialog.Submitted && dialog.InputValue != initialMotd)
                {
                    Session.Instance.MyAlliance.Info.MotD = dialog.InputValue;
                    Session.Instance.MyAlliance.Info.MotdDate = ServerTime.Instance.GetCurrentTime();
                    comms.UpdateAllianceSettingsCommand.CreateAndEnqueue();
                    Session.Instance.Network.FlushASAP();
                    UpdateDisplay();
                }
            };
        }
    }

    /// <summary>
    /// The active tab index is mapped back through allianceTypeIndexes, and an index outside 0..2
    /// is ignored. A command is queued only when the type actually changes. Example: tab 1 over a
    /// stored Open type sets ByRequest and queues one update.
    /// </summary>
    void Save()
    {
        var alliance = Session.Instance.MyAlliance;
        if (alliance == null)
            return;

        bool dirty = false;

        int typeTabIndex = openCloseTab.ActiveTabIndex;
        if (typeTabIndex >= 0 && typeTabIndex < allianceTypeIndexes.Count)
        {
            var newType = allianceTypeIndexes[typeTabIndex];
            if (newType != alliance.Info.Type)
            {
                dirty = true;
                alliance.Info.Type = newType;
            }
        }

        if (dirty)
        {
            comms.UpdateAllianceSettingsCommand.CreateAndEnqueue();
        }
    }

    void OnDestroy()
    {
        if (Session.Exists)
        {
            Save();
        }
    }
}
