/*
 * Dialog for reporting a player or an alliance. Show creates it and stores the type, target id and
 * optional source notification. Start then fills the reason list by type, and SubmitClicked maps
 * the choice to a report command and closes the dialog.
 */
using com.torvinex.wolf.config;
using com.torvinex.wolf.commands;
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.model;

public class ReportDialog : BaseDialog
{
    public enum ReportType
    {
        Player,
        Alliance
    }

    [SerializeField]
    ButtonSymbol submitButton;

    [SerializeField]
    UIPopupList reasonList;

    ReportType reportType;
    string targetId;
    NotificationTO srcNotification;

    protected override void Start()
    {
        base.Start();

        var reasonStrings = new List<string>();
        if (reportType == ReportType.Player)
        {
            reasonStrings.Add(Lang.Tran("report-playerchat", "Offensive Chat"));
            reasonStrings.Add(Lang.Tran("report-playername", "Offensive Player Name"));

        }
        else
        {
            reasonStrings.Add(Lang.Tran("report-alliancename", "Offensive Alliance Name"));
        }
        if (reasonList)
        {
            reasonList.items = reasonStrings;
        }
    }

    /// <summary>
    /// Nothing happens without a selected reason. Alliance reports send only the target id, with no
    /// reason.
    /// </summary>
    public void SubmitClicked()
    {
        if (string.IsNullOrEmpty(reasonList.value))
        {
            return;
        }

        if (reportType == ReportType.Player)
        {
            // Index 1 is the name entry added second in Start; the chat entry gives
            // OffensivePlayerMessage.
            bool isOffensiveName = reasonList.items.IndexOf(reasonList.value) == 1;
            var selectedReason = (isOffensiveName ? ReportReason.OffensivePlayerName : ReportReason.OffensivePlayerMessage);

            comms.ReportOffenceCommand.ReportPlayer(targetId, selectedReason, srcNotification);
        }
        else if (reportType == ReportType.Alliance)
        {
            comms.ReportOffenceCommand.ReportAllianceName(targetId);
        }

        Close();
    }

    /// <summary>
    /// Lets callers check before Show, which loads this configured prefab path.
    /// </summary>
    public static bool Supported()
    {
        return Config.UIConfig.reportOffenceDialog != null;
    }

    public static ReportDialog Show(ReportType type, string id, NotificationTO srcNotification = null)
    {
        // Fields are set after AddDialogPrefab returns. Unity runs Start later than this, so the
        // reason list sees the type set here.
        var dialogPrefab = ResourceLoader.Instance.Load(Config.UIConfig.reportOffenceDialog) as GameObject;
        var result = RootUI.AddDialogPrefab<ReportDialog>(dialogPrefab);
        result.reportType = type;
        result.targetId = id;
        result.srcNotification = srcNotification;

        return result;
    }
}
