/*
 * Keeps a world-space overlay above a tracked building that shows whether troop upgrades are ready
 * to claim, in progress, or could be started. Start subscribes to troop upgrade, resource and
 * building-work events. Each of those handlers just reruns Setup, which recomputes the three
 * indicator objects from the profile. Setup also records the earliest in-progress finish time, and
 * Update compares it with server time each frame so the indicator can switch to ready without
 * waiting for an event. OnDestroy removes the subscriptions Start added.
 */
using UnityEngine;

using com.torvinex.wolf.model;
using System.Linq;
using System;

public class BlacksmithOverlay : WorldCanvasOverlayUI
{
	[SerializeField]
	private Countdown CountdownLabel;
	[SerializeField]
	private GameObject inProgress;
	[SerializeField]
	private GameObject ready;
	[SerializeField]
	private GameObject upgradeAvailable;
	[SerializeField]
	private GameObject overlayHolder;
	
	/// <summary>
	/// Earliest finish time among upgrading stages. Setup sets it only when a countdown label
	/// exists. While it is null, Update leaves the in-progress and ready toggles alone.
	/// </summary>
	private DateTime? nextUpgradeFinishTime = null;

	/// <summary>
	/// Cached in Start so OnDestroy unsubscribes from the same building object. Update also reads
	/// it to show or hide overlayHolder.
	/// </summary>
	private EntityBuilding building;

	protected override void Start()
	{
		base.Start();
		GameObjectUtils.SetActiveIfExists(inProgress, false);
		GameObjectUtils.SetActiveIfExists(ready, false);
		if (Session.Exists && Session.Instance.Profile != null)
		{
			var troops = Session.Instance.Profile.Troops;
			troops.UpgradeStarted += HandleUpgradeStarted;
			troops.UpgradeFinished += HandleUpgradeFinished;

			var resources = Session.Instance.Profile.Resources;
			resources.Changed += HandleResourceChange;

			if (TrackingEntity != null)
			{
				building = TrackingEntity.Building;
				building.WorkFinished += HandleBuildingWorkFinished;
			}
		}
		// Runs even without a session, because Setup checks Session.HasProfile itself and
		// otherwise just hides every indicator.
		Setup();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (Session.Exists && Session.Instance.Profile != null)
		{
			var troops = Session.Instance.Profile.Troops;
			troops.UpgradeStarted -= HandleUpgradeStarted;
			troops.UpgradeFinished -= HandleUpgradeFinished;

			var resources = Session.Instance.Profile.Resources;
			resources.Changed -= HandleResourceChange;

			if (building != null)
			{
				building.WorkFinished -= HandleBuildingWorkFinished;
			}
		}
	}

	/// <summary>
	/// Priority order: finished but unclaimed stages show ready; otherwise running stages show
	/// in-progress with a countdown to the soonest finish; otherwise, if the building is idle,
	/// upgradeAvailable shows when any troop has a stage upgrade available and is not at cap. For
	/// example, stages finishing in 5 and 2 minutes give a 2-minute countdown.
	/// </summary>
	void Setup()
	{
		nextUpgradeFinishTime = null;
		GameObjectUtils.SetActiveIfExists(ready, false);
		GameObjectUtils.SetActiveIfExists(inProgress, false);
		GameObjectUtils.SetActiveIfExists(upgradeAvailable, false);
		if (Session.HasProfile)
		{
			var profile = Session.Instance.Profile;
			var troops = profile.Troops;
			var todo = troops.IteratePendingUpgradeStages().ToList();
			if (todo.Count > 0)
			{
				GameObjectUtils.SetActiveIfExists(ready, true);
			}
			else
			{
				var inprog = troops.IterateUpgradingStages().ToList();
				if (inprog.Count > 0)
				{
					GameObjectUtils.SetActiveIfExists(inProgress, true);
					if (CountdownLabel)
					{
						foreach (var thing in inprog)
						{
							var finish = TroopUtils.GetUpgradingFinishTime(thing);
							if (nextUpgradeFinishTime == null || finish < nextUpgradeFinishTime.Value)
							{
								nextUpgradeFinishTime = finish;
							}
						}
						// inprog is non-empty here, so the loop has assigned a value before .Value
						// is read.
						CountdownLabel.SetTargetTime(nextUpgradeFinishTime.Value);
					}
				}
				else
				{
					if (TrackingEntity.Building.WorkInProgress)
					{
						// we're upgrading a different thing, so do nothing
					}
					else
					{
						// nothing's upgrading by the blacksmith, but is there something we could be doing that makes sense?
						foreach (var troop in troops.GetTroopLevels())
						{
							var templ = TroopUtils.GetTemplate(troop);
							if (TroopUtils.IsStageUpgradeAvailable(templ) && !TroopUtils.IsTroopAtCap(templ, profile))
							{
								GameObjectUtils.SetActiveIfExists(upgradeAvailable, true);
								break;
							}
						}
					}
				}
			}
		}
	}

	void HandleBuildingWorkFinished(com.torvinex.wolf.config.BuildingTemplate obj)
	{
		Setup();
	}

	void HandleUpgradeStarted(int slotIndex, TroopLevelTO troopLevel)
	{
		Setup();
	}

	void HandleUpgradeFinished(int slotIndex, TroopLevelTO troopLevel)
	{
		Setup();
	}

	void HandleResourceChange(com.torvinex.wolf.config.ResourceType type, int total, int delta)
	{
		Setup();
	}

	/// <summary>
	/// Once the server clock passes the earliest finish time, the overlay flips to ready.
	/// nextUpgradeFinishTime is not cleared here, so this check repeats every frame until Setup
	/// runs again.
	/// </summary>
	protected void Update()
	{
		if (nextUpgradeFinishTime != null)
		{
			var now = ServerTime.Instance.GetCurrentTime();
			if (nextUpgradeFinishTime != null && now > nextUpgradeFinishTime.Value)
			{
				GameObjectUtils.SetActiveIfExists(inProgress, false);
				GameObjectUtils.SetActiveIfExists(ready, true);
			}
			else
			{
				GameObjectUtils.SetActiveIfExists(inProgress, true);
				GameObjectUtils.SetActiveIfExists(ready, false);
			}
		}
		if (building != null)
		{
			// The whole overlay is hidden while the building itself is being upgraded.
			GameObjectUtils.SetActiveIfExists(overlayHolder, !building.BeingUpgraded);
		}
	}

	public void OnReadyClicked()
	{
		if (TrackingEntity != null)
		{
			// check to see if the upgrades are ready at all
			Session.Instance.Profile.Troops.TryFinishUpgrades();
		}
	}

	/// <summary>
	/// Returns null when the prefab or the current world view is missing. If the added prefab lacks
	/// this component, it logs the error and returns the null overlay.
	/// </summary>
	public static BlacksmithOverlay Create(TileEntity entity)
	{
		var prefab = ResourceLoader.Instance.Load(Config.UIConfig.blacksmithOverlay);
		if (prefab && WorldView.Current)
		{
			var overlay = WorldView.Current.AddOverlayUiPrefab<BlacksmithOverlay>(prefab);
			if (overlay != null)
			{
				overlay.Track(entity);
			}
			else
			{
				Logger.Error(13, "Not BlacksmithOverlay.");
			}
			return overlay;
		}
		return null;
	}

	/// <summary>
	/// Selects the tracked entity in the world editor; each step is skipped when its world or
	/// editor is missing.
	/// </summary>
	public void OnAvailableClicked()
	{
		if (TrackingEntity != null)
		{
			var world = WorldView.Current.World;
			if (world != null)
			{
				var editor = world.Editor;
				if (editor != null)
				{
					editor.Select(TrackingEntity);
				}
			}
		}
	}
}
