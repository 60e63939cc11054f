/*
 * Drives the home-world HUD. Awake shows or hides the debug buttons and creates the PlayerHud
 * under CanvasUI. Start hooks dialog, world-visibility and edit-mode events, creates the context
 * menu, queues first-run dialogs and gives each rooster symbol its count formula. While the HUD is
 * active, LateUpdate pops one queued item per frame, canvas queue first. Edit mode and an open
 * context menu both toggle UI regions and the sidebar lock, so the two handlers must stay
 * consistent. Enabling and disabling pair a sound preset and faction ambiance, with PresetActive
 * keeping each change from repeating.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.torvinex.wolf;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// Start calls GetComponent&lt;WorldEditorUI&gt;() and uses the result without a null check, so
/// this attribute guarantees the component is present.
/// </summary>
[RequireComponent(typeof(WorldEditorUI))]
public class CanvasHud : BaseHudUi {
	WorldEditorUI Editor;
	/// <summary>
	/// Kept in a field so OnDestroy can unsubscribe the same delegate instance it subscribed in
	/// Start.
	/// </summary>
	System.Action<bool> onWorldVisible;
	[SerializeField]
	private PlayerHud playerHudPrefab;

	public CanvasContextMenu ContextMenu { get; private set; }
	public PlayerHud PlayerHud { get; private set; }
	public TileWorld World { get { return TileWorld.Primary; } }

	public GameObject CanvasUI;
	public GameObject EditModeUI;
	public GameObject Bottom;

	public ButtonSymbol BattleSelfButton;
	public ButtonSymbol DebugLeaderboardButton;

	public Toast QuestNotificationPrefab;
	public Toast GenericNotificationPrefab;
	public CanvasContextMenu ContextMenuPrefab;
	public RoosterSymbol ShopRooster;
	public RoosterSymbol LogRooster;
	public RoosterSymbol KingdomRooster;
	public RoosterSymbol BattleRooster;
	public RoosterSymbol TeamRooster;

	/// <summary>
	/// True while the sound preset added in OnDisable is applied, so each Add or Remove happens
	/// once per hide/show cycle.
	/// </summary>
	public bool PresetActive;

	public void Awake() {
		// Self-battle button only for debug releases.
		if (BattleSelfButton != null) {
			// The button needs both a debug or editor build and DeviceSettings.DebugAllowed;
			// failing either hides it.
			if ((Debug.isDebugBuild || Application.isEditor) && DeviceSettings.DebugAllowed) {
				BattleSelfButton.gameObject.SetActive(true);
				BattleSelfButton.Enable();
				BattleSelfButton.OnClick += BattleSelfClicked;
			} else {
				BattleSelfButton.gameObject.SetActive(false);
			}
		}
		// Similar button for leaderboards.
		if (DebugLeaderboardButton != null) {
			if (ClientFeatureFlags.IsFeatureEnabled(ClientFeatureFlags.ClientFeatureType.Leaderboard)) {
				DebugLeaderboardButton.gameObject.SetActive (true);
				DebugLeaderboardButton.Enable ();
				// ResetOnClick is used here, while the self-battle button uses +=.
				DebugLeaderboardButton.ResetOnClick ((ButtonSymbol but) => {
					Rankings ();
				});
			} else {
				DebugLeaderboardButton.gameObject.SetActive (false);
			}
		}

		// Base canvas is not visible in editor for whatever reason, so re-parent under CanvasUI that has faked bounds.
		if (playerHudPrefab) {
			// Members that forward to PlayerHud (toasters, SpawnNotification, the Esc override)
			// need this to have run with a prefab assigned.
			PlayerHud = NGUITools.AddChild(CanvasUI, playerHudPrefab.gameObject).GetComponent<PlayerHud>();
			// Escape is routed through EscKeyHandleOverride so an open context menu is closed
			// before the player HUD's own Escape action.
			PlayerHud.EscKeyHandleOverride = EscKeyHandleOverride;
			if (PlayerHud.ScreenAnchors != null) {
				screenAnchors.AddRange(PlayerHud.ScreenAnchors);
			}
		}
	}

	public void Start() {
		UserProfile profile = Session.Instance.Profile;

		// HideOnDialog calls HandleOnDialogOpen, so the HUD deactivates when a dialog opens and
		// may reactivate when it closes.
		gameObject.AddComponent<HideOnDialog>().CustomHandler = HandleOnDialogOpen;
		// When the world view becomes visible with no dialog open, the closed-dialog path is
		// reused to reactivate the HUD; this covers dialogs that closed while the world was
		// hidden.
		onWorldVisible = visible => { if (visible && !RootUI.Instance.HasDialog) HandleOnDialogOpen(false); };
		WorldView.Current.OnVisibilityChange += onWorldVisible;

		Editor = GetComponent<WorldEditorUI>();
		Editor.EditModeChanged += HandleEditModeChanged;
		if (ContextMenuPrefab) {
			// If CanvasUI is unassigned, the menu is parented to this HUD's own object.
			ContextMenu = NGUITools.AddChild(CanvasUI ? CanvasUI : gameObject, ContextMenuPrefab.gameObject).GetComponent<CanvasContextMenu>();
			ContextMenu.OpenStateChanged += HandleContextMenuStateChanged;
		}

		// Applied once here because EditModeChanged only fires on later changes.
		UpdateUIModeView();
		
		// Shown only for an unnamed profile that still has name changes left. Queuing defers the
		// dialog until LateUpdate pops the non-battle queue.
		if (string.IsNullOrEmpty(profile.Name) && profile.profileExtraTo.nameChangesAvailable > 0) {
			Session.Instance.Queues.QueueNonBattle(() => {
				NamePlayerDialog.Show();
			});
		}
		
		SetUpRoosters();

		if (ProfileConflictDialog.ShouldShowConflicts()) {
			ProfileConflictDialog.Show();
		}

		// The existence check avoids a second tap handler. The handler needs canvasHud to ignore
		// taps while the context menu is open.
		if (GameFeatures.Instance.Canvas_TappableTroops && !gameObject.GetComponent<CanvasTapHandler>()) {
			CanvasTapHandler tapHandler = gameObject.AddComponent<CanvasTapHandler>();
			tapHandler.canvasHud = this;
		}
	}

	private void SpawnSpaceshipOverlay() {
		// If the configured overlay fails to load, no overlay is added.
		UnityEngine.Object prefab = ResourceLoader.Instance.LoadWithFallback (config => config.uiConfig.spaceshipOverlay);
		if (prefab) {
			WorldView.Current.AddOverlayUiPrefab<HarvestBuildingOverlay>(prefab);
		}
	}

	private void EscKeyHandleOverride() {
		if(ContextMenu.Opened) {
			ContextMenu.Close();
		} else {
			PlayerHud.PerformEscKeyAction();
		}
	}


	private void ChatOpenedCloseChanged(bool opened) {
		if(Editor != null) {
			Editor.Selectable = !opened;
		}
	}

	void OnEnable() {
		if (PresetActive) {
			Sound.RemovePreset("Not_HomeCanvas");
			PresetActive = false;
		}
		RefreshRoosters(); // refresh in case the player just finished a battle
		FactionUtils.StartAmbiance();
	}

	void OnDisable() {
		if (ContextIsOpen () && ContextMenu != null) {
			ContextMenu.Close ();
		}

		if (!PresetActive) {
			Sound.AddPreset("Not_HomeCanvas");
			PresetActive = true;
		}
		FactionUtils.StopAmbiance();
	}

	void HandleOnDialogOpen(bool opened) {
		// Unity's overloaded bool check is false once this component is destroyed, so a late
		// dialog callback does nothing.
		if(!this) {
			return;
		}

		// Closing a dialog only reactivates the HUD if the world view exists and is visible;
		// otherwise onWorldVisible restores it later.
		if(opened) {
			gameObject.SetActive(false);
		} else if(WorldView.Current && WorldView.Current.Visible) {
			gameObject.SetActive(true);
		}

		if (ContextIsOpen () && ContextMenu != null) {
			ContextMenu.Close();
		}
	}

	protected void LateUpdate() {
		if (Session.Exists) {
			// At most one item is popped per frame. The non-battle queue is tried only when
			// PopCanvasQueue returns false.
			if(!Session.Instance.Queues.PopCanvasQueue(this)) {
				Session.Instance.Queues.PopNonBattleQueue();
			}
		}
	}

	public ToastStacker NotificationsToaster {
		get { return PlayerHud.NotificationsToaster; }
	}

	public ToastStacker DispatchMissionToaster {
		get { return PlayerHud.DispatchMissionToaster; }
	}

	public Toast SpawnNotification() {
		return PlayerHud.SpawnNotification();
	}

	public Toast SpawnNotification(Toast notificationPrefab, float delay = 0f) {
		return PlayerHud.SpawnNotification(notificationPrefab, delay: delay);
	}

	private void HandleEditModeChanged() {
		UpdateUIModeView();
		RefreshRoosters();
	}

	private void HandleContextMenuStateChanged(bool opened) {
		// An open context menu hides the bottom bar and the PlayerHud top-left and top-center
		// areas; closing it restores them.
		GameObjectUtils.SetActiveIfExists(Bottom, !opened);

		if (PlayerHud) {
			GameObjectUtils.SetActiveIfExists(PlayerHud.TopLeft, !opened);
			GameObjectUtils.SetActiveIfExists(PlayerHud.TopCenter, !opened);

			if (SideBar.Current) {
				// The sidebar stays locked after the menu closes while edit mode is on, matching
				// UpdateUIModeView.
				SideBar.Current.SetLock(opened || Editor.EditMode);
			}
		}
	}

	private void UpdateUIModeView() {
		bool editMode = Editor.EditMode;

		// The Mailbox ui should disappear while in the editor
		if(SideBar.Current) {
			SideBar.Current.SetLock(editMode);
		}

		// CanvasUI and EditModeUI are always set to opposite states.
		GameObjectUtils.SetActiveIfExists(CanvasUI, !editMode);
		GameObjectUtils.SetActiveIfExists(EditModeUI, editMode);
	}


	public static GameObject LoadPrefab ()
	{
		var canvasHUD = ResourceLoader.Instance.Load(Config.Shared.uiConfig.canvasHud);
		return canvasHUD as GameObject;
	}
	public static CanvasHud Load() {
		var prefab = LoadPrefab();
		return RootUI.AddPrefab<CanvasHud>(prefab);
	}

	public void StartEditModeClicked() {
		Editor.GetWorldEditor().StartEditMode(null);
	}

	public void BattleClicked() {
		// The battle button first checks whether a configured unwrap action exists and any
		// targetable building has work it can finish. If so, that action runs instead of opening
		// battle selection.
		bool hasStuffToFinish = false;
		BaseAction[] battleAction = Config.Globals.battleBtnNeedsUnwrapAction;
		if (battleAction != null && battleAction.Length > 0) {
			World.Entities.ForEachTargetableBuilding(delegate(EntityBuilding building) {
				// The callback returns false after the first match; later buildings cannot change
				// the outcome.
				if (building.WorkInProgress && building.CanFinishWork()) {
					hasStuffToFinish = true;
					return false;
				}
				return true;
			});
		}

		// If there is nothing to "unwrap" for the battle button, then do:
		if (!hasStuffToFinish) {
			if (GameFeatures.Instance.CanvasShuttles_BattleDeparture) {
				// Every entity with a shuttle template is sent off, and LandAfterDelay sets them
				// returning after the same delay.
				List<TileEntity> shuttles = World.Entities.Entities.FindAll (e => e.ShuttleTemplate!=null);
				if (shuttles != null) {
					foreach (var shuttle in shuttles) {
						ShuttleNavigation nav = shuttle.FindComponent<ShuttleNavigation> ();
						nav.SetState (ShuttleNavigation.State.LeavingForBattle);
					}
				}
			}
			FactionUtils.PostSoundEvent ("battle_button", true);
			BattleSelectDialog.ShowAfterDelay (GameFeatures.Instance.CanvasShuttles_BattleButtonDelay);
			// The bottom bar is hidden during the delay and restored 0.1 s after it ends; for
			// example, a 1.5 s delay brings it back at 1.6 s.
			if (Bottom != null && GameFeatures.Instance.CanvasShuttles_BattleButtonDelay > 0) {
				Bottom.SetActive (false);
				// Started on Session.Instance because a GameObject's coroutines stop when it is
				// deactivated, and opening the battle dialog can deactivate this HUD.
				Session.Instance.StartCoroutine (SetBottomActiveAfterDelay());
			}
			if (GameFeatures.Instance.CanvasShuttles_BattleDeparture) {
				Session.Instance.StartCoroutine(LandAfterDelay());
			}
		} else {
			// Otherwise:
			Session.Instance.Actions.Run(battleAction);
		}
	}
	private IEnumerator SetBottomActiveAfterDelay() {
		yield return new WaitForSeconds (GameFeatures.Instance.CanvasShuttles_BattleButtonDelay + 0.1f);
		if (Bottom != null) {
			Bottom.SetActive (true);
		}
	}
	private IEnumerator LandAfterDelay() {
		yield return new WaitForSeconds (GameFeatures.Instance.CanvasShuttles_BattleButtonDelay);
		// World can be null by the time the delay ends, for example after leaving the scene.
		if (World != null) {
			List<TileEntity> shuttles = World.Entities.Entities.FindAll (e => e.ShuttleTemplate!=null);
			if (shuttles != null) {
				foreach (var shuttle in shuttles) {
					ShuttleNavigation nav = shuttle.FindComponent<ShuttleNavigation> ();
					nav.SetState (ShuttleNavigation.State.ReturningFromBattle);
				}
			}
		}
	}

	public void BattleLogClicked() {
		BattleLogDialog.Show(false);
	}

	public void Rankings () {
		var dialog = SingleLeaderboardDialog.Show ();
		dialog.Setup (LeaderboardType.PlayerHonour);
	}

	public void OpenHub() {
		HubDialog.Show();
	}

	public void NotificationClicked() {
		BattleLogDialog.Show(false);
	}

	public void PlayerIconClicked() {
		AvatarDialog.ShowAvatarOrLegacyFlagCreator();
	}

	public void HubClicked() {
		PersonalTournamentStage stage = Session.Instance.Contests.PersonalTournament;
		if (stage != null) {
			stage.ShowMainDialog ();
		}
	}

	public void BattleSelfClicked(ButtonSymbol button) {
		// Disabled first so repeated clicks cannot start a second self-battle; nothing here
		// re-enables it.
		button.Enabled = false;
		BattleSelfStart();
	}
	public static void BattleSelfStart() {
		UserProfile profile = Session.Instance.Profile;
		// Builds a debug battle against the player's own profile, fills in rewards, skips the
		// intro and applies the configured prototype if there is one.
		BattleWorldSetup setup = comms.AttackPlayerCommand.CreateDebugBattleSetup (profile, false);
		setup.PopulateRewardsForBattleZone ();
		setup.BattleIntro = false;

		PrototypeConfig prototype = Config.Shared.globals.fightSelfPrototypeConfig;
		if (prototype != null) {
			Debug.Log ("Loading prototype config " + prototype.id);
			setup.SetPrototype (prototype);
		}

		Session.Instance.Scenes.GoToWorldSetup (setup);
	}

	public void OpenShop() {
		ShopDialog.Show();
	}

	public void OpenAlliance() {
		bool unlocked = AllianceUtils.AreAlliancesUnlocked ();
		// Members, or anyone while alliances are locked, go to the alliance map. A pending join
		// request opens the waiting dialog, and anyone else gets the join dialog, each after
		// DelayButton's 0.2 s.
		if (Session.Instance.Profile.InAlliance || !unlocked) {
			StartCoroutine (DelayButton (() => { Session.Instance.Scenes.GoToAllianceMap (); }));
		} else if (Session.Instance.Profile.MembershipRequest != null && Session.Instance.Profile.MembershipRequest.status == AllianceMembershipRequestTO.AllianceMembershipStatus.Requested) {
			StartCoroutine (DelayButton (() => {
				WaitingJoinAllianceDialog.Show ();
			}));
		} else {
			StartCoroutine (DelayButton (() => {
				JoinAllianceDialog.Show ();
			}));
		}
	}

	private IEnumerator DelayButton (System.Action callback) {
		yield return new WaitForSeconds (0.2f);
		callback ();
	}

	void RefreshRoosters() {
		RefreshRooster(KingdomRooster);
		RefreshRooster(LogRooster);
		RefreshRooster(ShopRooster);
		RefreshRooster(BattleRooster);
		RefreshRooster(TeamRooster);
	}

	void RefreshRooster(RoosterSymbol rooster) {
		if(rooster != null) {
			rooster.Refresh();
		}
	}

	void SetUpRoosters() {
		// The kingdom rooster uses a 0/1 flag as its count. The battle rooster is configured by
		// RoosterUtils but is still refreshed in RefreshRoosters.
		SetUpRooster(KingdomRooster, IsKingdomLeagueActiveAndUnseen);
		SetUpRooster(LogRooster, GetLogRoosterCount);
		SetUpRooster(ShopRooster, GetShopRoosterCount);
		SetUpRooster(TeamRooster, GetTeamRoosterCount);
		RoosterUtils.SetBattleStoneRooster(BattleRooster);
	}

	private int GetTeamRoosterCount() {
		if (Session.HasProfile && Session.Instance.Profile.Troops != null) {
			return Session.Instance.Profile.Troops.GetTeamRoosterCount ();
		}
		return 0;
	}


	void SetUpRooster(RoosterSymbol rooster, RoosterDelegate formula) {
		if(rooster != null) {
			rooster.SetRoosterFormula(formula);
		}
	}
	private int IsKingdomLeagueActiveAndUnseen() {
		if (Session.Exists && Session.Instance.Contests != null && Session.Instance.Contests.KingdomLeague != null) {
			// Returns 1 only when a kingdom league exists, is a KingdomLeagueInProgress and hasn't
			// been seen; otherwise 0.
			if (!Session.Instance.Contests.KingdomLeague.UserHaveSeen && Session.Instance.Contests.KingdomLeague is KingdomLeagueInProgress) {
				return 1;
			}
		}
		return 0;
	}

	// Count the number of BattleResultTOs that contain replays and are newer than the time that LogViewTime houses.
	private int GetLogRoosterCount() {
		UserProfile profile = Session.Instance.Profile;
		// Only player defences with a non-empty replay input list and no campaign id are counted.
		List<BattleResultTO> toCheck = profile.Records.RecentDefences.FindAll(b => (b.replay != null && b.replay.inputs != null && b.replay.inputs.Length > 0 && string.IsNullOrEmpty(b.campaignId)));

		int count = 0;
		System.DateTime logViewTime = RoosterUtils.GetRoosterValueAsTime(RoosterType.LogViewTime);
		// Compared as Unix millisecond timestamps. A battle at logViewTime + 1 ms counts; one at
		// exactly logViewTime does not.
		long logViewTimeStamp = DateUtils.DateTimeToUnixMSTimestamp(logViewTime);
		foreach (BattleResultTO battle in toCheck) {
			if ((long)battle.timestamp > logViewTimeStamp) {
				++count;
			}
		}

		return count;
	}

	private int GetShopRoosterCount() {
		ShopCategory[] categories = Config.Shared.shopCategories;
		int total = 0;
		// The shop badge is the sum of the per-category rooster counts.
		foreach (ShopCategory category in categories) {
			total += ConfigUtils.GetRoosterCountForShopCategory(category);
		}

		return total;
	}

	public void ShowSpaceShip() {
		TroopSelectorGrid.ShowTeamScreen ();
		// The team screen always opens. The camera pan only happens when the world camera exists
		// and the pan feature is on.
		if ((WorldView.Current != null) && (WorldView.Current.Camera != null) && GameFeatures.Instance.Camera_SpaceShipPanEnabled) {
			// Captured by the queued delegate so the camera can return to the ground point it was
			// centered on, using x and z.
			Vector3 prevPos = WorldView.Current.Camera.GetCameraCenterInGround ();
			Vector2f cameraTarget = Config.Shared.uiConfig.canvasHudConfig.spaceshipButton;
			WorldView.Current.Camera.PanToPosition(cameraTarget.x, cameraTarget.y);

			// Set camera return when spaceship dialog closes //
			Session.Instance.Queues.QueueCanvasUnique(delegate(CanvasHud canvas) {
				WorldView.Current.Camera.SoftPanToPosition(prevPos.x, prevPos.z, GameFeatures.Instance.Camera_SpaceShipPanReturnTime, null);
				float prevZoom = WorldView.Current.Camera.CameraHeight;
				// The height is snapped to minZoom and animated back to the height it had before,
				// over the configured return time.
				WorldView.Current.Camera.CameraHeight = WorldView.Current.Camera.minZoom;
				WorldView.Current.Camera.AnimateCameraHeight(prevZoom, GameFeatures.Instance.Camera_SpaceShipPanReturnTime, null);
			});
		}
	}

	public bool ContextIsOpen() {
		return ContextMenu != null && ContextMenu.Opened;
	}

	public void OnDestroy() {
		if (WorldView.Current) {
			WorldView.Current.OnVisibilityChange -= onWorldVisible;
		}
	}
}
