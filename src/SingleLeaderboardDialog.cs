using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// A dialog showing one leaderboard: of players or of alliances, loaded a page at a time, or a list
/// of alliance members to pick from. Its loaders start hidden; the one chosen loads when shown.
/// </summary>
public class SingleLeaderboardDialog : BaseDialog
{
	[SerializeField]
	private PlayerLeaderboardLoader playerLoader;
	[SerializeField]
	private AllianceLeaderboardLoader allianceLoader;
	[SerializeField]
	private SAPooledUITable membersTable;
	[SerializeField]
	private LeaderboardItem memberItemPrefab;

	public static SingleLeaderboardDialog Show()
	{
		return RootUI.AddDialogPrefab<SingleLeaderboardDialog>(ResourceLoader.Instance.Load("UI/dialogs/SingleLeaderboardDialog"));
	}

	public void Setup(LeaderboardType type)
	{
		bool alliances = type == LeaderboardType.AllianceRank || type == LeaderboardType.AllianceWarsWon;
		GameObjectUtils.SetActiveIfExists(membersTable, false);
		if (alliances) {
			GameObjectUtils.SetActiveIfExists(playerLoader, false);
			allianceLoader.Type = type;
			allianceLoader.gameObject.SetActive(true);
		} else {
			GameObjectUtils.SetActiveIfExists(allianceLoader, false);
			playerLoader.Type = type;
			playerLoader.gameObject.SetActive(true);
		}
		SetTitle(type);
	}

	/// <summary>
	/// Lists the members, best first as given; a tap on a row goes to onClick.
	/// </summary>
	public void SetMembersLeaderboard(List<AllianceMember> members, Action<LeaderboardItem> onClick, LeaderboardType type)
	{
		GameObjectUtils.SetActiveIfExists(playerLoader, false);
		GameObjectUtils.SetActiveIfExists(allianceLoader, false);
		membersTable.gameObject.SetActive(true);
		membersTable.Populate<AllianceMember>((table, member, index) => {
			LeaderboardItem item = table.GetPooledInstance<LeaderboardItem>(memberItemPrefab);
			item.SetLeaderboardType(type);
			item.Populate(member, index);
			item.Clicked = onClick;
			return item.gameObject;
		}, members);
		if (Dialog) {
			Dialog.Title = Lang.Tran("alliance-choose-member", "Choose a Member");
		}
	}

	private void SetTitle(LeaderboardType type)
	{
		if (Dialog) {
			Dialog.Title = Lang.Tran("leaderboard-" + type.ToString().ToLower(), type.ToString());
		}
	}
}
