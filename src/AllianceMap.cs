/*
 * Drives the player's alliance map view. Awake registers it as Current and, unless alliances are
 * still locked (preview), forwards clicks from every child node view through NodeClicked; Start
 * loads and instantiates the kingdom map prefab and starts ambient sound. Before the view loads it
 * waits for the alliance's members and projects, returning home if either request fails. Outside
 * preview, each frame sends the player home once their alliance changes or disappears. OnDestroy
 * removes the instantiated scene, stops the sound and clears Current.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using System;
using System.Collections;
using UnityEngine;

public class AllianceMap : MapView
{
	private GameObject mapScene;

	private Alliance alliance;

	/// <summary>
	/// Receives the clicked node, or null when the map background is clicked.
	/// </summary>
	public Action<BaseMapNodeView> NodeClicked;

	/// <summary>
	/// True while alliances are locked: node clicks are not wired and the alliance check in Update
	/// is skipped.
	/// </summary>
	private bool isPreview;

	public static AllianceMap Current
	{
		get;
		private set;
	}

	protected override void Awake()
	{
		AllianceMap.Current = this;
		base.Awake();
		isPreview = !AllianceUtils.AreAlliancesUnlocked();
		if (!this.isPreview)
		{
			BaseMapNodeView[] componentsInChildren = base.GetComponentsInChildren<BaseMapNodeView>();
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				BaseMapNodeView baseMapNodeView = componentsInChildren[i];
				baseMapNodeView.Clicked += OnNodeClicked;
			}
		}
	}

	protected override void Start()
	{
		base.Start();
		this.alliance = Session.Instance.MyAlliance;
		// Falls back to the shared baked config when the UI config has no map prefab.
		UnityAsset unityAsset = Config.UIConfig.kingdomMapPrefab ?? Config.SharedBaked.uiConfig.kingdomMapPrefab;
		if (unityAsset != null)
		{
			GameObject gameObject = ResourceLoader.Instance.Load(unityAsset) as GameObject;
			if (gameObject != null)
			{
				this.mapScene = (ResourceLoader.Instantiate(gameObject) as GameObject);
			}
		}
		Sound.PostEvent("amb_kingdom", base.gameObject, false);
	}

	private void Update()
	{
		if (!this.isPreview)
		{
			// Compared by reference to MyAlliance, so leaving or switching alliance sends the
			// player home; disabling the component stops the transition from being requested
			// again.
			if (this.alliance == null || this.alliance != Session.Instance.MyAlliance)
			{
				Session.Instance.Scenes.GoToHomeWorld(null);
				base.enabled = false;
				return;
			}
		}
		// Refreshes online status whenever no recent status is held.
		if (this.alliance != null && !this.alliance.Members.HasRecentOnlineStatus())
		{
			this.alliance.Members.LoadOnlineStatus(null, null);
		}
	}

	private void OnNodeClicked(BaseMapNodeView node)
	{
		if (this.NodeClicked != null)
		{
			this.NodeClicked(node);
		}
	}

	public override void OnMouseUpAsButton()
	{
		if (!Camera.IsDraggingOrZooming && !RootUI.IsTouchBlockedByUI(false) && this.NodeClicked != null)
		{
			this.NodeClicked(null);
		}
		base.OnMouseUpAsButton();
	}

	public override IEnumerator OnBeforeMapViewLoaded()
	{
		if (UserProfile.Current.InAlliance)
		{
			Alliance myAlliance = UserProfile.Current.Alliance;
			AllianceMembers allianceMembers = myAlliance.Members;
			AllianceProjects allianceProjects = myAlliance.Projects;
			if (!allianceMembers.Loaded || !allianceProjects.Loaded)
			{
				bool loadFailed = false;
				// One flag is shared by both failure callbacks, so the wait below ends when both
				// loads finish or either one fails.
				Action failedAction = delegate
				{
					loadFailed = true;
				};
				allianceMembers.Load(null, failedAction, -1);
				comms.GetAllianceProjectsCommand.Request(myAlliance, null, failedAction);
				if (myAlliance.Members.HasRecentOnlineStatus())
				{
					myAlliance.Members.LoadOnlineStatus(null, null);
				}
				while ((!allianceMembers.Loaded || !allianceProjects.Loaded) && !loadFailed)
				{
					yield return null;
				}
				if (loadFailed)
				{
					Session.Instance.Scenes.GoToHomeWorld(null);
					yield return new WaitForSeconds(60f);
				}
			}
		}
		yield break;
	}

	public override IEnumerator OnViewArrival(SceneFlightPlan flightPlan)
	{
		// The overlay stays disabled for 1.5 seconds, the same length as the camera height
		// animation.
		Camera.AnimateCameraHeight(16f, 1.5f, null);
		this.OverlayUi.enabled = false;
		if (this.HudUi)
		{
			this.HudUi.SetVisible(false, false);
			this.HudUi.SetVisible(true, true);
		}
		yield return new WaitForSeconds(1.5f);
		this.OverlayUi.enabled = true;
		yield break;
	}

	protected override void OnDestroy()
	{
		UnityEngine.Object.Destroy(this.mapScene);
		Sound.PostStopEvent("amb_kingdom", base.gameObject);
		base.OnDestroy();
		AllianceMap.Current = null;
	}

	public override void BeginDestroy()
	{
		if (this.mapScene != null)
		{
			// The instantiated scene's lightmap canister, if any, is marked not current.
			LightmapCanister component = this.mapScene.GetComponent<LightmapCanister>();
			if (component != null)
			{
				component.SetNotCurrent();
			}
		}
	}
}
