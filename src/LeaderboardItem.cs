using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

/// <summary>
/// One row of a leaderboard or member list: rank, name, flag and score. An alliance row opens the
/// alliance's info, and its join button (when the prefab has one) asks to join; a member row opens
/// the member's context overlay, or hands the row to whoever picks members (Clicked).
/// </summary>
public class LeaderboardItem : MonoBehaviour
{
	[SerializeField]
	private UILabel rankLabel;
	[SerializeField]
	private UILabel nameLabel;
	[SerializeField]
	private UILabel detailLabel;
	[SerializeField]
	private UILabel scoreLabel;
	[SerializeField]
	private EmblemSymbol emblem;
	[SerializeField]
	private ButtonSymbol button;
	[SerializeField]
	private ButtonSymbol joinButton;
	[SerializeField]
	private AllianceMemberContextOverlay memberOverlayPrefab;
	[SerializeField]
	private Vector3 memberOverlayOffset;

	/// <summary>
	/// The member a member row shows; null on other rows.
	/// </summary>
	[NonSerialized]
	public AllianceMember allianceMember;

	/// <summary>
	/// When set, a click on the row goes here instead of opening the alliance or the member.
	/// </summary>
	public Action<LeaderboardItem> Clicked;

	private LeaderboardType type = LeaderboardType.AllianceRank;
	private Alliance alliance;
	private Action onJoined;

	private void Awake()
	{
		if (button != null) {
			button.OnClick += b => OnRowClicked();
		}
		if (joinButton != null) {
			joinButton.OnClick += b => OnJoinClicked();
		}
	}

	/// <summary>
	/// What the score column shows: honour, or wars won on the wars-won board.
	/// </summary>
	public void SetLeaderboardType(LeaderboardType type)
	{
		this.type = type;
	}

	public void Populate(Alliance alliance, int index, Action onJoined)
	{
		Clear();
		this.alliance = alliance;
		this.onJoined = onJoined;
		PopulateUtil.Populate(rankLabel, (index + 1).ToString());
		PopulateUtil.Populate(nameLabel, alliance.Name);
		PopulateUtil.Populate(detailLabel, Lang.Tran("alliance-members-count-total-short", new Dictionary<string, string> {
			{ "count", alliance.Info.MemberCount.ToString() },
			{ "total", alliance.Members.GetMaxMemberCount().ToString() }
		}, "[count]/[total] Members"));
		PopulateUtil.Populate(scoreLabel, StringUtils.AddCommasToNumber(type == LeaderboardType.AllianceWarsWon ? alliance.Info.WarsWon : alliance.Info.Honor));
		if (emblem != null) {
			emblem.Setup(alliance);
		}
		if (joinButton != null) {
			joinButton.gameObject.SetActive(CanJoin(alliance));
		}
	}

	public void Populate(AllianceMember member, int index)
	{
		Clear();
		allianceMember = member;
		PopulateUtil.Populate(rankLabel, (index + 1).ToString());
		PopulateUtil.Populate(nameLabel, member.Name);
		PopulateUtil.Populate(detailLabel, member.Role == null ? string.Empty : AllianceUtils.GetLocalisedRoleSingular(member.Role, member.IsFemale));
		PopulateUtil.Populate(scoreLabel, StringUtils.AddCommasToNumber(member.Honor));
		if (emblem != null) {
			emblem.Setup(member);
		}
		if (joinButton != null) {
			joinButton.gameObject.SetActive(false);
		}
	}

	public void Populate(PlayerLeaderBoardItemTO item, int index)
	{
		Clear();
		ProfileTO profile = item.player == null ? null : item.player.profile;
		PopulateUtil.Populate(rankLabel, (index + 1).ToString());
		PopulateUtil.Populate(nameLabel, profile == null ? string.Empty : profile.name);
		PopulateUtil.Populate(detailLabel, profile == null ? string.Empty : Lang.Tran("level-n", "Level", profile.level.ToString(), "Level [Level]"));
		PopulateUtil.Populate(scoreLabel, StringUtils.AddCommasToNumber(profile == null ? 0 : GetHonour(profile)));
		if (emblem != null) {
			emblem.Setup(item);
		}
		if (joinButton != null) {
			joinButton.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// A row of a personal tournament's standings: the player, the fights left and the points.
	/// </summary>
	public void Populate(PTProgressItemTO item, int index)
	{
		Clear();
		ProfileTO profile = item.player == null ? null : item.player.profile;
		PopulateUtil.Populate(rankLabel, (index + 1).ToString());
		PopulateUtil.Populate(nameLabel, profile == null ? string.Empty : profile.name);
		PopulateUtil.Populate(detailLabel, Lang.Tran("fights-remaining-n", "Fights", item.fightsRemaining.ToString(), "[Fights] fights left"));
		PopulateUtil.Populate(scoreLabel, StringUtils.AddCommasToNumber(item.points));
		if (emblem != null && item.player != null) {
			emblem.Setup(item.player);
		}
		if (joinButton != null) {
			joinButton.gameObject.SetActive(false);
		}
	}

	private void Clear()
	{
		alliance = null;
		allianceMember = null;
		onJoined = null;
	}

	private static int GetHonour(ProfileTO profile)
	{
		if (profile.resources != null) {
			foreach (Resource resource in profile.resources) {
				if (resource != null && resource.type == ResourceType.Honour) {
					return resource.amount;
				}
			}
		}
		return 0;
	}

	/// <summary>
	/// The player may ask to join: alliances are open to the player, the player has none, and the
	/// alliance is of the player's faction.
	/// </summary>
	private static bool CanJoin(Alliance alliance)
	{
		if (!AllianceUtils.AreAlliancesUnlocked() || Session.Instance.Profile.InAlliance) {
			return false;
		}
		FactionConfig faction = alliance.GetFactionConfig();
		FactionConfig mine = Session.Instance.Profile.GetFactionConfig();
		return faction == null || mine == null || faction.id == mine.id;
	}

	private void OnRowClicked()
	{
		if (Clicked != null) {
			Clicked(this);
		} else if (alliance != null) {
			AllianceInfoDialog.Show(alliance, AllianceInfoDialog.AllianceInfoTab.Info);
		} else if (allianceMember != null && memberOverlayPrefab != null) {
			AllianceMemberContextOverlay overlay = RootUI.AddPrefab<AllianceMemberContextOverlay>(memberOverlayPrefab.gameObject);
			if (overlay != null) {
				overlay.Set(allianceMember, transform, memberOverlayOffset);
			}
		}
	}

	private void OnJoinClicked()
	{
		if (alliance == null) {
			return;
		}
		comms.RequestJoinAllianceCommand.StartCoroutine(alliance);
		if (onJoined != null) {
			onJoined();
		}
	}
}
