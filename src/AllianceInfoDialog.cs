/*
 * Shows one alliance in a tabbed dialog with info, members and settings pages. Show loads the
 * prefab, adds it to the root UI and stores the alliance and starting tab. Start then falls back
 * to the player's own alliance if none was given, closes if there is still none, and selects the
 * starting tab, whose change handler fills the info or members page. Members load asynchronously,
 * and the callbacks hide the loading indicator and either fill the pooled table sorted by score or
 * show the offline notice. Join and leave may show confirmation dialogs, and confirming closes
 * every dialog before the command is sent.
 */
using com.torvinex.wolf.config;
using System.Collections.Generic;
using UnityEngine;

public class AllianceInfoDialog : BaseDialog
{
	/// <summary>
	/// Values match tab indices: Start casts startingTab to int to select a tab, and
	/// HandleTabChanged and RefreshSettings test 0, 1 and 2 for these entries.
	/// </summary>
	public enum AllianceInfoTab
	{
		Info,
		Members,
		Settings
	}

	/// <summary>
	/// Written by Show before Start reads it; left unset it is Info.
	/// </summary>
	private AllianceInfoTab startingTab;
	[SerializeField]
	private SATabbedUI tabs;
	[SerializeField]
	private BooleanSwitcher ownAllianceSwitch;
	[SerializeField]
	private UILabel nameLabel;
	[SerializeField]
	private InlineIconSymbol nameAndIcon;
	[SerializeField]
	private UILabel mottoLabel;
	[SerializeField]
	private UILabel allianceFameLabel;
	[SerializeField]
	private UILabel memberCountLabel;
	[SerializeField]
	private UILabel openCloseLabel;
	[SerializeField]
	private UILabel warsWonLabel;
	[SerializeField]
	private UILabel warStreakLabel;
	[SerializeField]
	private UILabel warBestStreakLabel;
	[SerializeField]
	private EmblemSymbol flag;
	[SerializeField]
	private SAPooledUITable table;
	[SerializeField]
	private LeaderboardItem memberItemPrefab;
	[SerializeField]
	private GameObject offlineMembersList;
	[SerializeField]
	private GameObject loadingMembersList;
	[SerializeField]
	private UISprite sortedScore;
	[SerializeField]
	private UISprite sortedLoyalty;
	[SerializeField]
	private ButtonSymbol joinButton;
	[SerializeField]
	private LabelSymbol reportButton;
	/// <summary>
	/// Written by Show; if it is still null at Start it becomes the player's own alliance.
	/// </summary>
	public Alliance ShowingAlliance
	{
		get;
		private set;
	}

	protected override void Start()
	{
		base.Start();
		// Reached when the dialog was opened without an alliance; the profile is initialised
		// before MyAlliance is read.
		if (ShowingAlliance == null)
		{
			Session.Instance.InitUserProfile();
			ShowingAlliance = Session.Instance.MyAlliance;
		}
		if (ShowingAlliance == null)
		{
			Close();
			return;
		}
		if (Dialog)
		{
			Dialog.Title = ShowingAlliance.Name;
		}
		// Subscribed before the starting tab is selected.
		tabs.TabChanged += HandleTabChanged;
		tabs.SetActiveTab((int)startingTab);
		RefreshSettings();
		if (joinButton != null)
		{
			// Joining is only possible once alliances are unlocked for the player.
			joinButton.Enabled = AllianceUtils.AreAlliancesUnlocked();
		}
	}

	/// <summary>
	/// Disables the settings tab (index 2) unless the shown alliance is the player's own and the
	/// member role allows changing settings; a null role counts as not allowed. It never re-enables
	/// the tab, and it runs at Start and after every tab change.
	/// </summary>
	private void RefreshSettings()
	{
		bool canChangeSettings = ShowingAlliance == Session.Instance.MyAlliance;
		if (canChangeSettings)
		{
			AllianceRole role = Session.Instance.Profile.AllianceMembership.Role;
			canChangeSettings = (role != null && role.canChangeSettings);
		}
		if (!canChangeSettings)
		{
			ButtonSymbol tab = tabs.GetTab(2);
			if (tab)
			{
				tab.Disable();
			}
		}
	}

	/// <summary>
	/// Index 2 (settings) fills nothing here; every change ends by rechecking settings access.
	/// </summary>
	private void HandleTabChanged(int index)
	{
		if (index == 0)
		{
			PopulateInfo();
		}
		else if (index == 1)
		{
			PopulateMembers();
		}
		RefreshSettings();
	}

	private void PopulateInfo()
	{
		Alliance myAlliance = Session.Instance.MyAlliance;
		// Compared by Id rather than by reference; the result picks which side ownAllianceSwitch
		// shows.
		bool isOwnAlliance = myAlliance != null && ShowingAlliance.Id == myAlliance.Id;
		AllianceInfo info = ShowingAlliance.Info;
		PopulateUtil.Populate(nameLabel, ShowingAlliance.Name);
		ShowingAlliance.Info.PopulateIconName(nameAndIcon);
		if (mottoLabel)
		{
			// The motto is shown as stored, so the label is marked exempt from localisation before
			// the text is set.
			mottoLabel.localisationExempt = true;
			mottoLabel.text = info.Motto;
		}
		PopulateUtil.Populate(openCloseLabel, info.GetOpenCloseString());
		// The report button's label at index 1 carries the alliance name.
		PopulateUtil.Populate(reportButton.GetLabel(1), ShowingAlliance.Name);
		PopulateUtil.Populate(allianceFameLabel, Lang.Tran("alliance-level", new Dictionary<string, string>
		{
			{
				"AllianceLevel",
				ShowingAlliance.Info.Level.ToString()
			}
		}, null));
		UpdateMemberCount();
		PopulateUtil.Populate(warsWonLabel, info.WarsWon);
		PopulateUtil.Populate(warStreakLabel, info.WarStreak);
		PopulateUtil.Populate(warBestStreakLabel, info.WarBestStreak);
		if (flag)
		{
			flag.Setup(ShowingAlliance);
		}
		ownAllianceSwitch.SetSwitch(isOwnAlliance);
	}

	private void PopulateMembers()
	{
		UpdateMemberCount();
		GameObjectUtils.SetActiveIfExists(offlineMembersList, false);
		GameObjectUtils.SetActiveIfExists(loadingMembersList, true);
		// Passes 10 for another alliance and -1 for the player's own; success calls
		// onMembersLoaded, failure onMembersLoadOffline.
		ShowingAlliance.Members.Load(onMembersLoaded, onMembersLoadOffline, (ShowingAlliance != Session.Instance.MyAlliance) ? 10 : (-1));
	}

	public void OpenFlagEditor()
	{
		if (ShowingAlliance == Session.Instance.Profile.Alliance && Session.Instance.Profile.CanChangeAllianceFlag())
		{
			FlagCreatorDialog.ShowAlliance();
		}
	}

	public void onMembersLoaded()
	{
		// The callback can arrive after the dialog is destroyed; a destroyed Unity object tests
		// false, so nothing is touched then.
		if (!this)
		{
			return;
		}
		GameObjectUtils.SetActiveIfExists(loadingMembersList, false);
		SortMembersByScore();
		UpdateMemberCount();
	}

	private void UpdateMemberCount()
	{
		// Prefers the loaded member list and falls back to the alliance info. For example, before
		// loading Members.Count is 0, so an Info.MemberCount of 18 shows 18 over the maximum; a
		// result of 0 or less clears the label.
		int memberCount = (ShowingAlliance.Members.Count <= 0) ? ShowingAlliance.Info.MemberCount : ShowingAlliance.Members.Count;
		if (memberCount > 0)
		{
			PopulateUtil.Populate(memberCountLabel, Lang.Tran("alliance-members-count-total", new Dictionary<string, string>
			{
				{
					"count",
					memberCount.ToString()
				},
				{
					"total",
					ShowingAlliance.Members.GetMaxMemberCount().ToString()
				}
			}, "Alliance Members: [count]/[total]"));
		}
		else
		{
			PopulateUtil.Populate(memberCountLabel, string.Empty);
		}
	}

	/// <summary>
	/// Row factory for the table: takes a pooled LeaderboardItem and fills it with the member and
	/// its cell index.
	/// </summary>
	private GameObject PopulateTableCell(SAPooledUITable table, AllianceMember member, int cellIndex)
	{
		LeaderboardItem pooledInstance = table.GetPooledInstance<LeaderboardItem>(memberItemPrefab);
		pooledInstance.Populate(member, cellIndex);
		return pooledInstance.gameObject;
	}

	private void onMembersLoadOffline()
	{
		if (!this)
		{
			return;
		}
		GameObjectUtils.SetActiveIfExists(loadingMembersList, false);
		GameObjectUtils.SetActiveIfExists(offlineMembersList, true);
	}

	/// <summary>
	/// Refuses with a message when both the alliance and the player have a faction config and their
	/// ids differ; a missing config on either side skips this check.
	/// </summary>
	public void JoinClicked()
	{
		FactionConfig allianceFactionConfig = ShowingAlliance.GetFactionConfig();
		if (allianceFactionConfig != null)
		{
			FactionConfig playerFactionConfig = Session.Instance.Profile.GetFactionConfig();
			if (playerFactionConfig != null && playerFactionConfig.id != allianceFactionConfig.id)
			{
				BasicDialog.Show(Lang.Tran("join-alliance-wrong-faction", new Dictionary<string, string>
				{
					{
						"myFaction",
						Lang.Tran(playerFactionConfig.name, null)
					},
					{
						"otherFaction",
						Lang.Tran(allianceFactionConfig.name, null)
					}
				}, " You can not join a [otherFaction] alliance. You must join a [myFaction] alliance."), null);
				return;
			}
		}
		// The button labels are translated before currentAlliance is added, so only the body text
		// can use that token.
		Dictionary<string, string> replacementTokens = new Dictionary<string, string>
		{
			{
				"alliance",
				ShowingAlliance.Name
			}
		};
		BasicDialog.DialogData dialogData = new BasicDialog.DialogData("title-headline-1");
		dialogData.Title = Lang.Tran("joinalliance-title", "New Kingdom!");
		dialogData.Headline = Lang.Tran("joinalliance-title-headline", "Are you sure?");
		dialogData.Buttons = new Dictionary<string, System.Action>
		{
			{
				Lang.Tran("joinalliance-confirm-yes", replacementTokens, "Yes"),
				JoinConfirmed
			},
			{
				Lang.Tran("joinalliance-confirm-no", replacementTokens, "No"),
				null
			}
		};
		// A player already in an alliance always gets a confirmation naming both alliances; a
		// player without one is asked only for a Closed alliance and joins any other type at once.
		if (Session.Instance.MyAlliance != null)
		{
			replacementTokens["currentAlliance"] = Session.Instance.MyAlliance.Name;
			dialogData.Body = Lang.Tran("joinalliance-existing-confirm", replacementTokens, "Do you really want to leave [currentAlliance] to join [alliance]?");
			BasicDialog.Show(dialogData);
		}
		else if (ShowingAlliance.Info.Type == Alliance.EAllianceType.Closed)
		{
			dialogData.Body = Lang.Tran("joinalliance-confirm", replacementTokens, "Do you really want to join [alliance]?");
			BasicDialog.Show(dialogData);
		}
		else
		{
			JoinConfirmed();
		}
	}

	private void JoinConfirmed()
	{
		RootUI.Instance.CloseAllDialogs();
		comms.RequestJoinAllianceCommand.StartCoroutine(ShowingAlliance);
	}

	public void SortMembersByScore()
	{
		List<AllianceMember> members = new List<AllianceMember>(ShowingAlliance.Members.AllMembers);
		// Highest Honor first, with equal Honor ordered by ordinal Clide so ties always sort the
		// same. For a=500, b=300 the result is -200, so a comes first.
		members.Sort((AllianceMember a, AllianceMember b) => (b.Honor != a.Honor) ? (b.Honor - a.Honor) : string.Compare(a.Clide, b.Clide, System.StringComparison.Ordinal));
		table.Populate(PopulateTableCell, members);
		// The two sprites show which sort is active; the loyalty sort sets them the other way
		// round.
		GameObjectUtils.SetActiveIfExists(sortedScore, true);
		GameObjectUtils.SetActiveIfExists(sortedLoyalty, false);
	}

	public void SortMembersByLoyalty()
	{
		List<AllianceMember> members = new List<AllianceMember>(ShowingAlliance.Members.AllMembers);
		members.Sort(delegate(AllianceMember a, AllianceMember b)
		{
			// Each member is scored by GetStatSum on "loyalty-earned" with an argument of 7.
			long loyaltyA = a.GetStatSum("loyalty-earned", 7);
			long loyaltyB = b.GetStatSum("loyalty-earned", 7);
			if (loyaltyB != loyaltyA)
			{
				// Math.Sign turns the long difference into -1, 0 or 1 so the int the comparison
				// returns keeps the right sign.
				return System.Math.Sign(loyaltyB - loyaltyA);
			}
			return string.Compare(a.Clide, b.Clide, System.StringComparison.Ordinal);
		});
		table.Populate(PopulateTableCell, members);
		GameObjectUtils.SetActiveIfExists(sortedScore, false);
		GameObjectUtils.SetActiveIfExists(sortedLoyalty, true);
	}

	public void LeaveClicked()
	{
		// Does nothing for a player with no alliance; the body names the shown alliance.
		if (Session.Instance.MyAlliance != null)
		{
			BasicDialog.DialogData dialogData = new BasicDialog.DialogData("title-headline-1");
			dialogData.Title = Lang.Tran("leavealliance-confirm-title", "Leave Alliance");
			dialogData.Headline = Lang.Tran("leavealliance-confirm-headline", "Are you sure?");
			dialogData.Buttons = new Dictionary<string, System.Action>
			{
				{
					Lang.Tran("leavealliance-confirm-yes", "Yes"),
					LeaveConfirmed
				},
				{
					Lang.Tran("leavealliance-confirm-no", "No"),
					null
				}
			};
			dialogData.Body = Lang.Tran("leavealliance-confirm", new Dictionary<string, string>
			{
				{
					"alliance",
					ShowingAlliance.Name
				}
			}, "Do you really want to leave [alliance]?");
			BasicDialog.Show(dialogData);
		}
	}

	private void LeaveConfirmed()
	{
		RootUI.Instance.CloseAllDialogs();
		// Dialogs are closed before the departure sequence starts.
		comms.LeaveAllianceCommand.StartDepartureSequence();
	}

	public void VisitClicked()
	{
	}

	public void ReportClicked()
	{
		// Report is offered only where the report dialog says it is supported.
		if (ReportDialog.Supported())
		{
			ReportDialog.Show(ReportDialog.ReportType.Alliance, ShowingAlliance.Id, null);
		}
	}

	/// <summary>
	/// Returns null when the prefab cannot be loaded, otherwise whatever AddDialogPrefab returns.
	/// The alliance and tab are stored right after it is added, before its Start reads them.
	/// </summary>
	public static AllianceInfoDialog Show(Alliance alliance, AllianceInfoTab tab = AllianceInfoTab.Info)
	{
		Object @object = ResourceLoader.Instance.Load(Config.UIConfig.allianceInfoDialog);
		if (@object != null)
		{
			AllianceInfoDialog allianceInfoDialog = RootUI.AddDialogPrefab<AllianceInfoDialog>(@object);
			if (allianceInfoDialog != null)
			{
				allianceInfoDialog.ShowingAlliance = alliance;
				allianceInfoDialog.startingTab = tab;
			}
			return allianceInfoDialog;
		}
		return null;
	}
}
