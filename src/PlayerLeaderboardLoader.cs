/*
 * Loads player leaderboard pages from the server and fills pooled table cells with them.
 * SendNextRequest asks for RequestCount entries from an offset, and OnResponse hands the player
 * items to RecieveNextRequest, or null when the response lacks them.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;
using UnityEngine;

/// <summary>
/// Leaderboard tab listing players (honour, elite mode ...), a page at a time.
/// </summary>
public class PlayerLeaderboardLoader : LeaderboardLoader<PlayerLeaderBoardItemTO>
{
	public override string trackingTag
	{
		// A Type named Honour gives "leaderboard_player_honour".
		get { return "leaderboard_player_" + Type.ToString().ToLower(); }
	}

	protected override void SendNextRequest(int offset)
	{
		var command = new comms.GetLeaderboardCommand() {
			Type = Type,
			Offset = offset,
			Count = RequestCount
		};
		command.Execute(OnResponse, OnOffline);
	}

	private void OnResponse(WolfServiceResp resp)
	{
		// Any missing level of the response, outer or inner, passes null on as the page.
		LeaderboardTO leaderboard = resp.leaderboard == null ? null : resp.leaderboard.leaderboard;
		RecieveNextRequest(leaderboard == null ? null : leaderboard.playerItems);
	}

	protected override GameObject PopulateTableCell(SAPooledUITable table, PlayerLeaderBoardItemTO data, int cellIndex)
	{
		var item = table.GetPooledInstance<LeaderboardItem>(Prefab);
		item.SetLeaderboardType(Type);
		item.Populate(data, cellIndex);
		OnPopulatedCellIndex(cellIndex);
		return item.gameObject;
	}
}
