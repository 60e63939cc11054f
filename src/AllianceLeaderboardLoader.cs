/*
 * Fills the alliance leaderboard tab page by page. SendNextRequest asks the server for
 * RequestCount entries starting at an offset. OnResponse turns the returned alliance records into
 * session Alliance objects and passes them to the base loader, and PopulateTableCell draws each
 * one in a pooled row. The search button replaces this dialog with the alliance search dialog.
 */
using System;
using comms;
using System.Collections.Generic;
using com.torvinex.wolf.commands;
using UnityEngine;
using System.Linq;

internal class AllianceLeaderboardLoader : LeaderboardLoader<Alliance>
{
    public override string trackingTag 
    {
        get
        {
            return "leaderboard_alliance_tab";
        }
    }

    public override bool HasSearchFeature()
    {
        return true;
    }

    public override void OnSearchClicked()
    {
        RootUI.Instance.CloseCurrentDialog();
        SearchAllianceDialog.Show();
    }

    protected override void SendNextRequest(int offset)
    {
        var c = new comms.GetLeaderboardCommand()
        {
            Type = Type,
            Offset = offset,
            Count = RequestCount
        };
        c.Execute(OnResponse, OnOffline);
    }

    private void OnResponse(WolfServiceResp resp)
    {
        var alliances = new List<Alliance>();
        foreach (var allianceTO in resp.leaderboard.leaderboard.allianceItems)
        {
            alliances.Add(Session.Instance.Alliances.PopulateFromTO(allianceTO.alliance, true));
        }
        RecieveNextRequest(alliances.ToArray());
    }

    protected override GameObject PopulateTableCell(SAPooledUITable table, Alliance data, int cellIndex)
    {
        var item = table.GetPooledInstance<LeaderboardItem>(Prefab);
        item.SetLeaderboardType(Type);
        item.Populate(data, cellIndex, onJoined);
        OnPopulatedCellIndex(cellIndex);
        return item.gameObject;
    }

    /// <summary>
    /// Joining an alliance from a row closes every open dialog, not only the leaderboard.
    /// </summary>
    private void onJoined()
    {
        RootUI.Instance.CloseAllDialogs();
    }
}
