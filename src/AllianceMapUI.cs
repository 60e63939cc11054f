/*
 * Drives the alliance map HUD: it takes clicks on map nodes and sends each one to a dialog, a
 * camera move or a context menu, with only one context menu open at a time. If alliances are
 * locked, Start shows a locked dialog and stops there; otherwise it pushes a map context onto the
 * session and fills the name and level labels, and OnDestroy removes that context again. Opening a
 * menu hides the left HUD areas and locks the side bar, and the menu's close callback undoes both
 * and destroys the menu. The HUD also picks which role overlay holds the top-level slot for each
 * role id, and it rebuilds the contest display when the contest stage changes or the HUD is
 * re-enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.config;
using comms;
using UnityEngine;

public class AllianceMapUI : BaseHudUi
{
	[SerializeField] AllianceRoleSlotContextMenu roleSlotContextMenuPrefab;
	[SerializeField] AllianceProjectContextMenu projectContextMenuPrefab;

	[SerializeField] private UILabel allianceNameLabel;
	[SerializeField] private UILabel allianceLevelLabel;
	[SerializeField] private GameObject topLeftArea;
	[SerializeField] private GameObject bottomLeftArea;
	[SerializeField] private GameObject[] hiddenInPreview;
	[SerializeField] private UIWidget contestDisplayArea;

	public static AllianceMapUI Current { get; private set; }

	/// <summary>
	/// Last stage passed to HandleContestStageChanged, replayed by OnEnable so the contest display
	/// is rebuilt when the HUD is shown again.
	/// </summary>
	private ContestType lastContestType;

	/// <summary>
	/// Menu currently shown, or null; HasContextMenuOpen reads it and OnContextMenuClosed clears
	/// it.
	/// </summary>
	AllianceContextMenu currentContextMenu;
	/// <summary>
	/// Node whose highlight is hidden when a menu closes; it is cleared along with the menu.
	/// </summary>
	MapNode currentMapNode;
	Alliance alliance;
	AllianceMapContext mapcontext;

	/// <summary>
	/// Role id to the overlay that currently holds the top-level display for that role;
	/// ShouldShowRoleAtTopLevel fills and replaces entries.
	/// </summary>
	Dictionary<string, AllianceMapRoleNodeOverlayUI> topLevelNodesByRoleId = new Dictionary<string, AllianceMapRoleNodeOverlayUI>();
	public bool HasContextMenuOpen { get { return currentContextMenu != null; } }

	void Awake()
	{
		// Set when the HUD wakes: the map's seat overlays ask it which seats show at the top
		// level as they start, which is before the HUD starts.
		Current = this;
		var profile = Session.Instance.Profile;
		profile.Contests.StageChanged += HandleContestStageChanged;
		// Builds the contest display once right away, with an unknown stage, before any
		// StageChanged event arrives.
		HandleContestStageChanged(ContestType.ContestTypeUnknown);
	}

	void Start()
	{
		gameObject.AddComponent<HideOnDialog>();
		// Clicks reach HandleNodeClicked only if the map exists when this Start runs; otherwise
		// the HUD never subscribes.
		if (AllianceMap.Current)
		{
			AllianceMap.Current.NodeClicked += HandleNodeClicked;
		}

		// When alliances are locked, Start returns before the context is pushed, so alliance and
		// mapcontext stay null.
		if (!AllianceUtils.AreAlliancesUnlocked())
		{
			var asset = Config.Shared.uiConfig.kingdomLockedDialog;
			if (asset != null)
			{
				var go = NGUITools.AddChild(gameObject, ResourceLoader.Instance.Load(asset) as GameObject);
				var closeButton = go.GetComponentInChildren<ButtonSymbol>();
				if (closeButton != null)
				{
					closeButton.OnClick += obj => Close();
					// Preview-only objects are hidden only when the locked dialog has a close
					// button.
					Array.ForEach(hiddenInPreview, a => a.SetActiveIfExists(false));
				}
			}
			return;
		}

		alliance = Session.Instance.MyAlliance;
		mapcontext = new AllianceMapContext(Config.Root);
		Session.Instance.Context.PushContext(mapcontext);

		if (allianceNameLabel != null)
			allianceNameLabel.text = Lang.Tran("alliance-name", new Dictionary<string, string> {{"AllianceName", alliance.Name}}, "Alliance [AllianceName]");

		if (allianceLevelLabel != null)
			allianceLevelLabel.text = Lang.Tran("alliance-level", new Dictionary<string, string> {{"AllianceLevel", alliance.Info.Level.ToString()}}, "Level [AllianceLevel]");

		Sound.StopMusic();

		SideBar.EnsureInit(gameObject);
	}

	protected void LateUpdate()
	{
		// Pops the session's non-battle queue once per frame after updates, but only while a
		// session exists.
		if (Session.Exists)
			Session.Instance.Queues.PopNonBattleQueue();
	}

	public void HandleNodeClicked(BaseMapNodeView node)
	{
		// Every click first closes an open menu, so no more than one menu is shown at a time.
		CloseCurrentContextMenu();

		if (node is AllianceMapNodeView)
		{
			var nodeView = node as AllianceMapNodeView;
			switch (nodeView.NodeType)
			{
			case AllianceMapNodeType.ThroneRoom:
				AllianceHubDialog.Show(Session.Instance.MyAlliance, this);
				break;
			case AllianceMapNodeType.WarRoom:
				// The war room opens the league dialog when the feature is on and a league contest
				// is available, and the war dialog otherwise.
				if (GameFeatures.Instance.Features_KingdomLeague && Session.Instance.Contests.KingdomLeague.FindAvailableContest() != null)
					Session.Instance.Contests.KingdomLeague.ShowMainDialog();
				else
					Session.Instance.Contests.War.ShowMainDialog();
				break;
			case AllianceMapNodeType.Workshop:
				WorkshopDialog.Show();
				break;
			}
		}
		else if (node is AllianceMapRoleNodeView)
		{
			var roleNodeView = node as AllianceMapRoleNodeView;
			var contextMenu = OpenContextMenu(roleSlotContextMenuPrefab, node);
			roleNodeView.SetupContextMenu(contextMenu);
		}
		else if (node is AllianceMapProjectNodeView)
		{
			var cam = AllianceMap.Current.Camera;
			var projectNodeView = node as AllianceMapProjectNodeView;
			// Uses the lower of the two zoom thresholds. Below it, the project menu opens.
			// Otherwise the camera pans and zooms onto the node over one second and clears the
			// selection, and a later click below the threshold opens the menu. E.g. with
			// thresholds 40 and 30 and a camera height of 35, the click zooms instead of opening.
			var threshold = Mathf.Min(GameFeatures.Instance.Map_AllianceZoomThreshold_Project, GameFeatures.Instance.Map_AllianceZoomThreshold_Role);
			var time = 1f;
			if (cam.CameraHeight < threshold)
			{
				var contextMenu = OpenContextMenu(projectContextMenuPrefab, node);
				projectNodeView.SetupContextMenu(contextMenu);
				projectNodeView.DoBounceAnimation();
				PlaySelectedSound();
			}
			else
			{
				var v = projectNodeView.transform.position;
				cam.SoftPanToPosition(v.x, v.z, time);
				cam.AnimateCameraHeight(GameFeatures.Instance.Map_AllianceProjectZoomAmount, time);
				MapView.CurrentMap.Selection = null;
			}
		}


		// Building nodes bounce and play the select sound after their dialog is requested; role
		// nodes get neither here.
		if (node is AllianceMapNodeView)
		{
			((AllianceMapNodeView) node).DoBounceAnimation();
			PlaySelectedSound();
		}
	}

	private void PlaySelectedSound()
	{
		var id = "alliancenode_selected";
		// Falls back to the generic building sound when the alliance event fails to post.
		if(!Sound.PostEvent(id))
			Sound.PostEvent("building_select");
	}

	public override void Close()
	{
		CloseCurrentContextMenu();

		Session.Instance.Scenes.GoToHomeOrLastAttack();
	}

	void OnDestroy()
	{
		// The session may already be gone at teardown, so the context is removed only while the
		// session exists.
		if (Session.Exists)
			Session.Instance.Context.RemoveContext(mapcontext);
	}

	/// <summary>
	/// Opens the project menu without a node, so the camera is not panned.
	/// </summary>
	public void OpenProjectContextMenu(AllianceProjects.ProjectStatusPair statusPair)
	{
		var contextMenu = OpenContextMenu(projectContextMenuPrefab);
		contextMenu.Setup(statusPair);
	}

	public void CloseCurrentContextMenu()
	{
		// Only an open menu is closed; the cleanup happens in OnContextMenuClosed, which is
		// subscribed to the menu's OnClosed event.
		if (currentContextMenu && currentContextMenu.IsOpen)
			currentContextMenu.Close();
	}

	public void OpenLeaderboards()
	{
		AllianceInfoDialog.Show(alliance, AllianceInfoDialog.AllianceInfoTab.Members);
	}

	/// <summary>
	/// Closes any open menu, then creates the prefab under this HUD, gives it the map context and
	/// subscribes to its close event. It then hides the left HUD areas and locks the side bar. When
	/// a node is given, it pans the camera to that node with a 100-unit horizontal screen offset.
	/// </summary>
	T OpenContextMenu<T>(T contextMenuPrefab, BaseMapNodeView node = null) where T : AllianceContextMenu
	{
		CloseCurrentContextMenu();

		T contextMenu = null;
		if (contextMenuPrefab != null)
		{
			var go = NGUITools.AddChild(gameObject, contextMenuPrefab.gameObject);
			contextMenu = go.GetComponent<T>();
			contextMenu.MapContext = mapcontext;
			contextMenu.OnClosed += OnContextMenuClosed;
		}


		if (topLeftArea)
			topLeftArea.SetActive(false);

		if (bottomLeftArea)
			bottomLeftArea.SetActive(false);

		currentContextMenu = contextMenu;
		contextMenu.Open();

		if (SideBar.Current)
			SideBar.Current.SetLock(true);

		if (node)
		{
			var cam = AllianceMap.Current.Camera;
			var nodePos = node.transform.position;
			cam.SoftPanToPositionWithScreenOffset(new Vector2(nodePos.x, nodePos.z), new Vector2(100, 0), -1f);
		}

		return contextMenu;
	}

	void OnContextMenuClosed()
	{
		// Unity null check: the close callback can arrive after this HUD has been destroyed.
		if (!this)
			return;

		if (SideBar.Current)
			SideBar.Current.SetLock(false);

		if (mapcontext != null)
		{
			// Resets the throne-room flag and pushes the map context again.
			mapcontext.throneRoomOpen = BooleanOrDontCare.False;
			Session.Instance.Context.PushContext(mapcontext);
		}

		if (currentMapNode)
			currentMapNode.SetHighlightVisible(false);

		if (topLeftArea)
			topLeftArea.SetActive(true);

		if (bottomLeftArea)
			bottomLeftArea.SetActive(true);

		if (currentContextMenu)
			Destroy(currentContextMenu.gameObject);

		currentContextMenu = null;
		currentMapNode = null;
	}

	public void AllianceEmblemClicked()
	{
		if (Session.Instance.Profile.CanChangeAllianceFlag())
			FlagCreatorDialog.ShowAlliance();
	}

	public void OpenWar()
	{
		// The war map opens only while the war is in progress or in its post stage. Otherwise an
		// available league contest's dialog takes priority over the war dialog.
		if (Session.Instance.Contests.War is WarStageInProgress || Session.Instance.Contests.War is WarStagePost)
		{
			Session.Instance.Scenes.GoToWarMap();
		}
		else if (Session.Instance.Contests.KingdomLeague.FindAvailableContest() != null)
		{
			Session.Instance.Contests.KingdomLeague.ShowMainDialog();
		}
		else
		{
			Session.Instance.Contests.War.ShowMainDialog();
		}

		const string switchName = "war-instructions";
		// The war tutorial shows once per profile, because the switch is set before its first
		// showing.
		if (!Session.Instance.Profile.Info.HasSwitch(switchName))
		{
			Session.Instance.Profile.Info.SetSwitch(switchName);
			TutorialSlideDialog.ShowDialog("war-instruction");
		}

	}

	public void GoToWorldMap()
	{
		Session.Instance.Scenes.GoToWorldMap();
	}

	public void SelectInProgressProject()
	{
		var projects = Session.Instance.Profile.Alliance.Projects;
		// Picks the incomplete project with the most progress, among those whose predicate holds,
		// that also has a node on the map, and clicks that node as the player would. If none
		// matches, nothing happens.
		var progressingProjects = projects.States.FindAll(x => x.EvaluatePredicate() && !x.Complete);
		var sortedProjects = progressingProjects.OrderByDescending(x => x.Progress);
		var projectNodes = AllianceMap.Current.GetComponentsInChildren<AllianceMapProjectNodeView>();
		foreach (var projectStatus in sortedProjects)
		{
			var found = Array.Find(projectNodes, x => x.ProjectTemplate.id == projectStatus.Template.id);
			if (found != null)
			{
				HandleNodeClicked(found);
				break;
			}
		}
	}
	/// <summary>
	/// Gives each role id's top-level display to one overlay. The first eligible overlay claims it
	/// and keeps getting true. Another overlay takes over only once the holder no longer wants the
	/// top level. E.g. A claims "r1" and B then gets false; once A stops wanting the top level, B
	/// gets true and replaces A.
	/// </summary>
	public bool ShouldShowRoleAtTopLevel(string id, AllianceMapRoleNodeOverlayUI node)
	{
		if (!node.ShouldShowTopLevel())
			return false;

		AllianceMapRoleNodeOverlayUI exisitng;
		topLevelNodesByRoleId.TryGetValue(id, out exisitng);
		if (exisitng != null)
		{
			if (exisitng == node)
				return true;

			if (!exisitng.ShouldShowTopLevel())
			{
				topLevelNodesByRoleId.Remove(id);
				topLevelNodesByRoleId[id] = node;
				return true;
			}

			return false;
		}

		topLevelNodesByRoleId[id] = node;
		return true;
	}

	void OnEnable()
	{
		HandleContestStageChanged(lastContestType);
	}

	private void HandleContestStageChanged(ContestType type)
	{
		// Without a display area nothing happens, not even storing the stage; with one, the area's
		// children are destroyed and refilled from the session's contests.
		if (contestDisplayArea)
		{
			lastContestType = type;
			contestDisplayArea.DestroyChildren(true);
			Session.Instance.Contests.PopulateCanvasDisplays(contestDisplayArea);
		}
	}
}
