/*
 * Shows a paged leaderboard of alliances ranked by alliance rank, fetching 30 entries per request.
 * Start binds the pooled table to an empty shared alliance list and asks for the first page.
 * Whenever the table builds a cell near its current end, another page is requested, using the
 * table's cell count as the offset. Each response appends its alliances to the shared list, and an
 * empty page marks the end. The requesting flag stops a new request from starting while one is
 * still pending.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using System.Collections.Generic;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class AllianceLeaderboardDialog : BaseDialog {
  private const int RequestCount = 30;
  private const int NextRequestOffset = 5;

  public SAPooledUITable Table;
  public LeaderboardItem LeaderboardItemPrefab;

  public UILabel screenMessage;

  private bool requesting = false;
  private bool reachedEnd = false;

  private List<Alliance> alliances;

  public static void Show() {
    RootUI.AddDialogPrefab(ResourceLoader.Instance.Load("UI/dialogs/AllianceLeaderboardDialog"));
  }

  protected override string GetTrackingAppFunnelPage() {
    return "alliance_leaderboard";
  }

  protected override void Start() {
    base.Start();

    alliances = new List<Alliance>();

    Table.Populate(PopulateTableCell, alliances);
    RequestNext();
  }

  private GameObject PopulateTableCell(SAPooledUITable table, Alliance alliance, int cellIndex) {
    LeaderboardItem item = table.GetPooledInstance<LeaderboardItem>(LeaderboardItemPrefab);
    item.Populate(alliance, cellIndex, onJoined);
    // With 30 cells, building cell 25 or any later cell asks for more; RequestNext ignores the
    // call while a request is pending or once the end is reached.
    if (cellIndex >= Table.NumberOfCells - NextRequestOffset) {
      RequestNext();
    }
    return item.gameObject;
  }

  private void onJoined() {
    // Unity's object check skips closing the dialogs if this dialog was destroyed before the join
    // callback arrived.
    if (this) {
      RootUI.Instance.CloseAllDialogs();
    }
  }

  private void RequestNext() {
    if (requesting || reachedEnd) {
      return;
    }

    requesting = true;
    comms.GetLeaderboardCommand cmd = new comms.GetLeaderboardCommand {
      Type = LeaderboardType.AllianceRank,
      Offset = Table.NumberOfCells,
      Count = RequestCount
    };
    cmd.Execute(OnGetLeaderboardResponse, OnOffline);
  }

  private void OnOffline() {
    // Going offline empties the table and shows the offline message instead.
    Table.RemoveAll();
    screenMessage.text = Lang.Tran("offline");
  }

  private void OnGetLeaderboardResponse(WolfServiceResp resp) {
    requesting = false;

    GameObjectUtils.SetActiveIfExists(screenMessage, false);

    foreach (com.torvinex.wolf.model.AllianceSearchTO allianceTo in resp.leaderboard.leaderboard.allianceItems) {
      alliances.Add(Session.Instance.Alliances.PopulateFromTO(allianceTo.alliance, true));
    }

    // Only a page with no alliances stops further paging.
    if (resp.leaderboard.leaderboard.allianceItems.Length == 0) {
      Debug.Log("Reached end at total count " + alliances.Count);
      reachedEnd = true;
    }
  }
}
