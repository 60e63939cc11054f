/*
 * Runs the war map HUD. Start reads both alliances from the session, fills and tints the left
 * (own) and right (rival) name and point labels, and adds a trimmed player HUD. It also subscribes
 * to war progress and map selection events, pushes a map context, and starts a camera pan to the
 * player's attackable node. Each selection change drives a selection overlay, a spotlight and a
 * per-node context menu, and a menu that closes itself is fed back as a null selection. Every
 * frame it refreshes the countdown and hides the listed objects while a menu is open. OnDestroy
 * drops the progress subscription and the pushed context.
 */
using System.Collections;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using Holoville.HOTween;
using UnityEngine;

public class WarMapUI : BaseHudUi
{
	[SerializeField]
	private UILabel leftAllianceName;
	[SerializeField]
	private UILabel rightAllianceName;
	[SerializeField]
	private UILabel leftAlliancePoints;
	[SerializeField]
	private UILabel rightAlliancePoints;
	[SerializeField]
	private UIWidget[] leftAllianceTintableObjects;
	[SerializeField]
	private UIWidget[] rightAllianceTintableObjects;
	[SerializeField]
	private UILabel timeLeftLabel;
	[SerializeField]
	private WarPlayersLeaderboard LeaderboardPrefab;
	[SerializeField]
	private WarMapNodeSelectedOverlayUI selectionUiPrefab;
	[SerializeField]
	private Transform contextMenuHolder;
	[SerializeField]
	private WarMapNodeContextMenu warNodeContextMenuPrefab;

	[SerializeField]
	private UILabel selDebugText;

	[SerializeField]
	private EmblemSymbol selAllianceFlag;

	[SerializeField]
	private SpotLightUI SpotLightPrefab;

	[SerializeField]
	private PlayerHud playerHudPrefab;

	/// <summary>
	/// Shown only while no context menu exists; RefreshVisibility sets them every frame and
	/// whenever a menu opens.
	/// </summary>
	[SerializeField]
	private GameObject[] hiddenWhenContextMenuOpen;
	private WarContestStage warStage;
	private Alliance myAlliance;
	private Alliance rivalAlliance;
	private SpotLightUI spotlight;
	private WarMapContext mapcontext;
	private WarMapNodeSelectedOverlayUI selectionUi;
	private WarMapNodeContextMenu warNodeContextMenu;
	/// <summary>
	/// GameObject of the open context menu, or null; RefreshVisibility treats null as "menu
	/// closed".
	/// </summary>
	private GameObject currentContextMenu;
	private PlayerHud playerHud;
	/// <summary>
	/// Last view handled by HandleSelectionChanged, so repeated notifications for the same view,
	/// null included, are ignored.
	/// </summary>
	private BaseMapNodeView previousNode;

	private void Start()
	{
		myAlliance = Session.Instance.MyAlliance;
		warStage = Session.Instance.Contests.War;
		// With no holder assigned, context menus are parented to this object.
		if (contextMenuHolder == null)
		{
			contextMenuHolder = transform;
		}
		Alliance rivalAlliance = warStage.GetRivalAlliance();
		this.rivalAlliance = rivalAlliance;
		mapcontext = new WarMapContext(Config.Root);
		if (rightAllianceName)
		{
			// The label is blank when there is no rival.
			rightAllianceName.text = ((rivalAlliance == null) ? string.Empty : this.rivalAlliance.Name);
		}
		TintWithAllianceColours(rightAllianceTintableObjects, rivalAlliance);
		if (warStage != null)
		{
			// Unsubscribed in OnDestroy; the direct UpdatePoints call fills the labels now instead
			// of waiting for the first progress event.
			warStage.ProgressUpdated += HandleProgressUpdated;
			UpdatePoints();
		}
		if (leftAllianceName)
		{
			leftAllianceName.text = myAlliance.Name;
		}
		TintWithAllianceColours(leftAllianceTintableObjects, myAlliance);
		if (playerHudPrefab)
		{
			// The HUD is added as a child with its top-center, top-right and morale parts hidden,
			// and its screen anchors join the inherited screenAnchors list.
			playerHud = NGUITools.AddChild(base.gameObject, playerHudPrefab.gameObject).GetComponent<PlayerHud>();
			GameObjectUtils.SetActiveIfExists(playerHud.TopCenter, false);
			GameObjectUtils.SetActiveIfExists(playerHud.TopRight, false);
			GameObjectUtils.SetActiveIfExists(playerHud.MoraleObject, false);
			if (playerHud.ScreenAnchors != null)
			{
				screenAnchors.AddRange(playerHud.ScreenAnchors);
			}
		}
		WarMap warMap = WarMap.Current;
		if (warMap)
		{
			warMap.SelectionChanged += HandleSelectionChanged;
			// Applies whatever is selected now, then clears the map selection; the coroutine below
			// later selects the player's node.
			HandleSelectionChanged(warMap.Selection);
			WarMap.Current.SetSelection(null);
			if (base.gameObject.activeInHierarchy)
			{
				// Started by name because HandleSelectionChanged stops it by that name; Unity
				// cannot start coroutines on an inactive object, hence the check.
				StartCoroutine("AnimateToCurrentNodeCoroutine");
			}
		}
		if (contextMenuHolder == null)
		{
			contextMenuHolder = transform;
		}
		// Removed again in OnDestroy while the session still exists.
		Session.Instance.Context.PushContext(mapcontext);
		StartCoroutine(WaitAndOpenInstructions());
		SideBar.EnsureInit();
	}

	private IEnumerator WaitAndOpenInstructions()
	{
		// Setting the switch makes the dialog appear once per profile; the yield delays it by one
		// frame after Start.
		string raidInstructionSwitchKey = "war-instructions-raid";
		if (!Session.Instance.Profile.Info.HasSwitch(raidInstructionSwitchKey))
		{
			yield return null;
			Session.Instance.Profile.Info.SetSwitch(raidInstructionSwitchKey);
			TutorialSlideDialog.ShowDialog("raid-instruction");
		}
	}

	private void TintWithAllianceColours(UIWidget[] widgets, Alliance alliance)
	{
		foreach (UIWidget widget in widgets)
		{
			// Every widget gets the same colour for the given alliance; the array itself must not
			// be null.
			widget.color = AllianceUtils.GetBackgroundColour(alliance);
		}
	}

	private void OnDestroy()
	{
		if (warStage != null)
		{
			warStage.ProgressUpdated -= HandleProgressUpdated;
		}
		if (Session.Exists)
		{
			Session.Instance.Context.RemoveContext(mapcontext);
		}
	}

	private void Update()
	{
		if (timeLeftLabel)
		{
			// Only an in-progress stage shows a countdown; any other stage, or none, blanks the
			// label. The translated "FINAL" text goes in as the finished-string argument.
			WarStageInProgress warStageInProgress = warStage as WarStageInProgress;
			timeLeftLabel.text = ((warStageInProgress == null) ? string.Empty : DateUtils.CreateFriendlyTimeSpanString(warStage.GetTimeToExpire(), Lang.Tran("war-finaltime", "FINAL")));
		}
		RefreshVisibility();
	}

	protected void LateUpdate()
	{
		if (Session.Exists)
		{
			// While a session exists, one item from the non-battle queue is popped after each
			// frame's updates.
			Session.Instance.Queues.PopNonBattleQueue();
		}
	}

	private void OpenContextMenu(WarMapNodeView nodeView)
	{
		// Only one menu exists at a time; the old one is destroyed before a new one is built, and
		// the new one reports its own closing through OnClosed.
		CloseContextMenu();
		if (warNodeContextMenuPrefab && nodeView != null)
		{
			warNodeContextMenu = NGUITools.AddChild(contextMenuHolder.gameObject, warNodeContextMenuPrefab.gameObject).GetComponent<WarMapNodeContextMenu>();
			warNodeContextMenu.Setup(nodeView);
			currentContextMenu = warNodeContextMenu.gameObject;
			warNodeContextMenu.OnClosed = ContextMenuClosed;
			RefreshVisibility();
		}
	}

	private void CloseContextMenu()
	{
		if (currentContextMenu != null)
		{
			Object.Destroy(currentContextMenu);
			// Destroy is deferred to the end of the frame, so the field is cleared at once for
			// RefreshVisibility.
			currentContextMenu = null;
		}
	}

	private IEnumerator AnimateToCurrentNodeCoroutine()
	{
		WarMap warmap = WarMap.Current;
		WarMapNodeView playerNode = warmap.FindPlayerAttackableNode();
		if (!playerNode)
		{
			yield break;
		}
		Vector3 position = playerNode.transform.position;
		// The pan animates only for node 0 at full morale; otherwise the time is 0 and the camera
		// jumps. For example, NodeIndex 3 jumps at once, while NodeIndex 0 with full morale tweens
		// for Map_WarCameraFirstTweenTime.
		float time = ((playerNode.NodeIndex != 0 || !IsAtFullMorale()) ? 0f : GameFeatures.Instance.Map_WarCameraFirstTweenTime);
		TweenParms tweenParms = new TweenParms();
		EaseType ease = GameFeatures.Instance.Map_WarCameraFirstTweenEaseType;
		tweenParms.Ease(ease);
		WarMap.Current.Camera.PanToPosition(position.x, position.z, time, -1f, tweenParms);
		// Plays when the player has advanced since the recorded index, which must be 0 or more,
		// and the current index is above 1. The spotlight starts on the previous node, waits 0.5
		// s, then moves to the current node over 2 s. For example, recorded 2 and current 4 moves
		// it from node 3 to node 4.
		if (playerNode.NodeIndex > 1 && Session.Instance.Profile.Records.LastWarNodeIndex >= 0 && Session.Instance.Profile.Records.LastWarNodeIndex < playerNode.NodeIndex)
		{
			WarMapNodeView nodeAtIndex = warmap.GetNodeAtIndex(playerNode.NodeIndex - 1);
			InitSpotLight(nodeAtIndex.transform.position);
			if (spotlight)
			{
				yield return new WaitForSeconds(0.5f);
				spotlight.TweenTo(playerNode.transform.position, 2f);
				yield return new WaitForSeconds(2f);
			}
		}
		// Reached only if no selection change stopped the coroutine first; a stopped run leaves
		// LastWarNodeIndex unchanged.
		Session.Instance.Profile.Records.LastWarNodeIndex = playerNode.NodeIndex;
		warmap.SetSelection(playerNode);
	}

	private bool IsAtFullMorale()
	{
		if (warStage == null)
		{
			return false;
		}
		// Full morale is the config's initialMorale. If the contest config is not an
		// AllianceWarConfig, it stays 0, so only morale 0 counts as full.
		uint fullMorale = 0u;
		AllianceWarConfig allianceWarConfig = warStage.ContestTemplate.contestConfig as AllianceWarConfig;
		if (allianceWarConfig != null)
		{
			fullMorale = allianceWarConfig.initialMorale;
		}
		WarPlayerProgressTO warPlayerProgressTO = warStage.FindPlayerProgress(Session.Instance.Profile);
		// A player with no progress entry is never at full morale.
		if (warPlayerProgressTO == null)
		{
			return false;
		}
		return fullMorale == warPlayerProgressTO.morale;
	}

	private void HandleProgressUpdated()
	{
		UpdatePoints();
	}

	private void HandleSelectionChanged(BaseMapNodeView view)
	{
		WarMapNodeView warMapNodeView = view as WarMapNodeView;
		if (previousNode == warMapNodeView)
		{
			return;
		}
		// Any real selection change cancels the intro pan and spotlight sequence.
		StopCoroutine("AnimateToCurrentNodeCoroutine");
		if (warMapNodeView && warMapNodeView.Node != null)
		{
			WarNodeTO node = warMapNodeView.Node;
			// The overlay is created on first use and then reused, being shown or hidden on later
			// selections.
			if (!selectionUi && selectionUiPrefab)
			{
				selectionUi = NGUITools.AddChild(base.gameObject, selectionUiPrefab.gameObject).GetComponent<WarMapNodeSelectedOverlayUI>();
			}
			GameObjectUtils.SetActiveIfExists(selectionUi, true);
			if (selectionUi)
			{
				selectionUi.SetView(warMapNodeView);
			}
			var playerNamesAtNode = warStage.GetPlayerNamesAtNode(node);
			// selDebugText lists the names of players at the node, joined with ", ".
			PopulateUtil.Populate(selDebugText, string.Join(", ", playerNamesAtNode.ToArray()));
			InitSpotLight(warMapNodeView.transform.position);
			if (warMapNodeView != null)
			{
				OpenContextMenu(warMapNodeView);
			}
		}
		else
		{
			// Reached for a null selection or for a view without Node data. A view without data
			// lists the players who finished its Progress and keeps the spotlight on it; a null
			// selection clears the text and hides the spotlight.
			GameObjectUtils.SetActiveIfExists(selectionUi, false);
			CloseContextMenu();
			if (warMapNodeView && warMapNodeView.Node == null)
			{
				var playerNamesWhoFinished = warStage.GetPlayerNamesWhoFinished(warMapNodeView.Progress);
				PopulateUtil.Populate(selDebugText, string.Join(", ", playerNamesWhoFinished.ToArray()));
				InitSpotLight(warMapNodeView.transform.position);
			}
			else
			{
				PopulateUtil.Populate(selDebugText, string.Empty);
				HideSpotLight();
			}
		}
		previousNode = warMapNodeView;
	}

	private bool CanBattleNode(WarNodeTO node)
	{
		return WarMap.Current.CanBattleNode(node);
	}

	private void InitSpotLight(Vector3 pos)
	{
		// Created once, scaled to 0.7, and only reactivated on later calls; it then tracks the
		// world position through the map camera.
		if (spotlight == null)
		{
			if (SpotLightPrefab)
			{
				spotlight = NGUITools.AddChild(base.gameObject, SpotLightPrefab.gameObject).GetComponent<SpotLightUI>();
				if (spotlight)
				{
					spotlight.transform.localScale = Vector3.one * 0.7f;
				}
			}
		}
		else
		{
			spotlight.gameObject.SetActive(true);
		}
		if (spotlight)
		{
			spotlight.Track(pos, WarMap.Current.Camera.theCamera);
		}
	}

	private void HideSpotLight()
	{
		if (spotlight)
		{
			spotlight.gameObject.SetActive(false);
		}
	}

	private void UpdatePoints()
	{
		// Each side updates only if its label is assigned and its alliance exists; points are
		// formatted with StringUtils.AddCommasToNumber.
		if (leftAlliancePoints && myAlliance != null)
		{
			leftAlliancePoints.text = StringUtils.AddCommasToNumber(warStage.GetAlliancePoints(myAlliance.Id));
		}
		if (rightAlliancePoints && rivalAlliance != null)
		{
			rightAlliancePoints.text = StringUtils.AddCommasToNumber(warStage.GetAlliancePoints(rivalAlliance.Id));
		}
	}

	private System.Action GetReturnToMapFunction()
	{
		return WarMap.Current.GetReturnToMapFunction();
	}

	public void GoToAllianceMap()
	{
		Session.Instance.Scenes.GoToAllianceMap();
	}

	public void GoToWorldMap()
	{
		Session.Instance.Scenes.GoToWorldMap();
	}

	public void GoToHomeCanvas()
	{
		Session.Instance.Scenes.GoToHomeWorld();
	}

	public void LeaderboardClicked()
	{
		WarPlayersLeaderboard.Show();
	}

	public override void Close()
	{
		Session.Instance.Scenes.GoToHomeOrLastAttack();
	}

	/// <summary>
	/// The menu is already closing itself, so only the reference is dropped, not destroyed. The
	/// null selection then hides the overlay and spotlight, and CloseContextMenu finds nothing to
	/// destroy.
	/// </summary>
	private void ContextMenuClosed()
	{
		currentContextMenu = null;
		HandleSelectionChanged(null);
	}

	private void RefreshVisibility()
	{
		// Recomputed every frame from Update as well as when a menu opens.
		bool contextMenuClosed = currentContextMenu == null;
		System.Array.ForEach(hiddenWhenContextMenuOpen, delegate(GameObject a)
		{
			GameObjectUtils.SetActiveIfExists(a, contextMenuClosed);
		});
		if (playerHud != null)
		{
			GameObjectUtils.SetActiveIfExists(playerHud.TopLeft, contextMenuClosed);
		}
	}

	public void OpenWarDialog()
	{
		Session.Instance.Contests.KingdomLeague.ShowMainDialog();
	}
}
