/*
 * Builds a non-blocking hub dialog that hides the elite-mode and personal-tournament buttons when
 * they don't apply, and otherwise sends each button to another dialog or to world edit mode. Three
 * RoosterSymbol fields get count formulas once in Start and are refreshed on every OnEnable, so
 * each shows a number computed from the session profile: unseen defence replays, the inventory
 * count and claimable quests.
 */
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public class HubDialog : BaseDialog {
	[SerializeField] GameObject eliteModeButton;
	[SerializeField] GameObject personalTournamentButton;
	
	public RoosterSymbol QuestRooster;
	public RoosterSymbol LogRooster;
	public RoosterSymbol InventoryRooster;
	
	public static HubDialog Show() {
		return RootUI.AddDialogPrefab<HubDialog>((GameObject)ResourceLoader.Instance.Load(Config.Shared.uiConfig.hubDialog));
	}
	
	protected override void Start () {
		base.Start();
		
		// An unassigned button is skipped. The flag resolves to false when unset, so the button
		// stays only when the config turns elite mode on.
		if (eliteModeButton && !Config.Features.eliteMode.Resolve(false))
        {
            eliteModeButton.SetActive(false);
		}
		
		if (personalTournamentButton)
		{
			PersonalTournamentStage ptStage = UserProfile.Current.Contests.PersonalTournament;
			// The button stays if the stage is waiting, active or post, or if a contest is
			// available; with neither, it is hidden.
			if (!ptStage.IsWaitingActiveOrPost() && ptStage.FindAvailableContest() == null)
			{
				personalTournamentButton.SetActive(false);
			}
		}
		
		SetUpRoosters();
	}
	
	/// <summary>
	/// Unity runs OnEnable before Start, so the first refresh happens before SetUpRoosters has set
	/// the formulas; later re-enables refresh with them in place.
	/// </summary>
	void OnEnable()
	{
		RefreshRoosters();
	}
	
	public void OpenSettings() {
		SettingsDialog.Show();
	}
	
	public void OpenInventory() {
		InventoryDialog.Show();
	}
	
	public void OpenElite()
	{
		Session.Instance.Contests.EliteMode.ShowMainDialog();
	}
	
	public void OpenSpaceship() {
		TroopSelectorGrid.ShowTeamScreen();
	}
	
	public void OpenPersonalTournament()
	{
		Session.Instance.Contests.PersonalTournament.ShowMainDialog();
	}
	
	public void OpenBattleHistory() {
		BattleLogDialog.Show(false);
	}
	
	public void ContactUsClicked() {
		ContactUsDialog.Show();
	}
	
	public void EditModeClicked() {
		if (TileWorld.Primary != null) {
			WorldEditor editor = TileWorld.Primary.Editor;
			if (editor != null) {
				// This closes every dialog, this hub included, before edit mode starts.
				RootUI.Instance.CloseAllDialogs();
				editor.StartEditMode(null);
			}
		}
	}
	
	void RefreshRoosters()
	{
		RefreshRooster(LogRooster);
		RefreshRooster(InventoryRooster);
		RefreshRooster(QuestRooster);
	}
	
	void RefreshRooster(RoosterSymbol rooster)
	{
		if (rooster != null)
		{
			rooster.Refresh();
		}
	}
	
	void SetUpRoosters()
	{
		SetUpRooster(LogRooster, GetLogRoosterCount);
		SetUpRooster(InventoryRooster, GetInventoryRoosterCount);
		SetUpRooster(QuestRooster, GetQuestRoosterCount);
	}
	
	/// <summary>
	/// A null symbol is skipped, so any of the three fields may be left unassigned.
	/// </summary>
	void SetUpRooster(RoosterSymbol rooster, RoosterDelegate formula)
	{
		if (rooster != null)
		{
			rooster.SetRoosterFormula(formula);
		}
	}
	
	int GetInventoryRoosterCount()
	{
		return Session.Instance.Profile.Inventory.GetRoosterCount();
	}

	int GetLogRoosterCount()
	{
		UserProfile profile = Session.Instance.Profile;
		List<BattleResultTO> defences = profile.Records.RecentDefences;
		// Only defences with a non-empty replay input array and no campaign id are counted.
		defences = defences.FindAll((BattleResultTO b) =>
		{
			return b.replay != null && b.replay.inputs != null && b.replay.inputs.Length > 0 && string.IsNullOrEmpty(b.campaignId);
		});
		int count = 0;
		// A defence counts only if its timestamp, in Unix milliseconds, is strictly later than the
		// stored log view time; e.g. a view time of 1000 ms and timestamps 900, 1000 and 1500 give
		// a count of 1.
		System.DateTime lastViewed = RoosterUtils.GetRoosterValueAsTime(RoosterType.LogViewTime);
		long lastViewedTimeStamp = DateUtils.DateTimeToUnixMSTimestamp(lastViewed);
		foreach (BattleResultTO defence in defences)
		{
			if ((long)defence.timestamp > lastViewedTimeStamp)
			{
				count++;
			}
		}
		return count;
	}
	
	int GetQuestRoosterCount()
	{
		return Session.Instance.Profile.Quests.GetNumberOfClaimableQuests();
	}

    public override bool IsBlocking
    {
        get { return false; }
    }
}
