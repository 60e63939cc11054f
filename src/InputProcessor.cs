/*
 * Applies one player input to the battle world. OnPreProcess is raised first, then the input is
 * dispatched by type to camera replay, troop deployment, boost casting, unit technique or battle
 * end. Troop, boost and technique inputs spend from the attacker state and fire a deploy trigger,
 * and the end input logs the destruction percentage and tells the battle director. Camera inputs
 * move the local camera only when TrackCamera is set.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using comms;
using System;

public class InputProcessor : TileWorldComponent
{
	public InputProcessor()
	{
	}

	/// <summary>
	/// Raised for every input before it is applied, including types that have no handler.
	/// </summary>
	public event Action<PlayerInputTO> OnPreProcess;

	public bool TrackCamera { get; set; }

	public void Process(PlayerInputTO input)
	{
		if (OnPreProcess != null)
		{
			OnPreProcess(input);
		}

		// Input types with no case here do nothing beyond the pre-process event.
		switch (input.type)
		{
			case PlayerInputTO.Type.Camera:
				ProcessCamera(input.camera);
				break;
			case PlayerInputTO.Type.DeployTroop:
				DeployTroop(input.deployTroop);
				break;
			case PlayerInputTO.Type.DeployBoost:
				DeployBoost(input.deployBoost);
				break;
			case PlayerInputTO.Type.UnitTechnique:
				DeployTechnique(input.unitTechnique);
				break;
			case PlayerInputTO.Type.Ended:
			{
				BattleDirector director = World.FindComponent<BattleDirector>();
				if (director != null)
				{
					// The destruction percentage is logged before OnEndedInput runs.
					World.WorldSession.RecordLog("END d:{0}", director.GetDestructionDonePercent());
					director.OnEndedInput();
				}
			}
			break;
		}
	}

	private void DeployTechnique(PlayerInputUnitTechniqueTO unitTechnique)
	{
		// Only an offensive troop found by id that has a technique acts; otherwise the input is
		// ignored and nothing is spent.
		TileEntity attacker = World.GetOffensiveTroopById(unitTechnique.troopId);
		if (attacker != null && attacker.Technique != null)
		{
			if (attacker.TemplateAsTroop != null)
			{
				TechniqueTemplate technique = attacker.TemplateAsTroop.GetTechnique();
				if (technique != null && technique.dummyTarget != null)
				{
					// The dummy target gets id -1 rather than 0, so Create keeps that id instead
					// of generating a weak one, and the defending side owns it.
					World.Factory.Add(technique.dummyTarget, World.DefensiveOwner, -1, unitTechnique.x, unitTechnique.y, 0);
				}
			}
			World.AttackerState.SpendMana(attacker.Technique.GetManaCost());
			attacker.Technique.StartTechnique(unitTechnique.x, unitTechnique.y);
			World.Triggers.TriggerDeployEvent(true, attacker.TemplateAsTroop.id, true);
		}
	}

	private void ProcessCamera(PlayerInputCameraTO camera)
	{
		if (TrackCamera && camera != null && camera.tickCount > 0)
		{
			// If the tick delta is 0.1 and tickCount is 11, the pan and height animate over 1.1
			// seconds; a tickCount of 1, as in CameraTracker's first sample, moves at once.
			var dt = (World.TickDeltaTime * camera.tickCount);
			if (camera.tickCount == 1)
			{
				dt = 0;
			}

			WorldView.Current.Camera.SoftPanToPosition(camera.x, camera.y, dt);
			WorldView.Current.Camera.AnimateCameraHeight(camera.fov, dt);
		}
	}

	private void DeployTroop(PlayerInputDeployTroopTO deployTroop)
	{
		if (deployTroop == null)
		{
			return;
		}
		World.WorldSession.RecordLog("TROOP {0}", deployTroop.troopId);

		// find the enqueued troop.
		TroopShuttle troop = World.AttackerState.GetShuttleForTroop(deployTroop.troopId);
		if (troop != null)
		{
			// get/create the shuttle that will be deploying the troop.
			TileEntity entity = World.Entities.FindShuttle(troop.template) ?? World.Entities.CreateShuttle(troop.template, World.OffensiveOwner);
			if (entity != null)
			{
				// Queue the deployment.
				ShuttleTroopDeployer canvasDeployer = entity.FindComponent<ShuttleTroopDeployer>();
				// The troop is queued at the input position with its technique level, and the
				// shuttle is then routed to the same point.
				canvasDeployer.QueueTroop(Config.Shared.GetTroopById(deployTroop.troopId), new Vector2(deployTroop.x, deployTroop.y), deployTroop.techniqueLevel);

				ShuttleNavigation shuttleNav = entity.FindComponent<ShuttleNavigation>();
				shuttleNav.SetupForTroopDeploy(deployTroop.x, deployTroop.y);

				// Spend on attacker.
				World.AttackerState.SpendTroop(Config.Shared.GetTroopById(deployTroop.troopId));

				// The recorded point is truncated to whole tiles, so (3.7, 2.2) is recorded as (3,
				// 2).
				World.RecordTroopDeployedAt((int)deployTroop.x, (int)deployTroop.y);

				World.Triggers.TriggerDeployEvent(true, deployTroop.troopId, true);
			}
		}
		else
		{
			// A troop id with no matching shuttle is logged and skipped, and nothing is spent.
			Logger.ErrorCh(Tile.Tileworld, "Input for troop id: " + deployTroop.troopId + " can not be found.");
		}
	}

	private void DeployBoost(PlayerInputDeployBattleBoostTO boost)
	{
		if (boost == null)
		{
			return;
		}
		World.WorldSession.RecordLog("BOOST {0}", boost.boostId);

		TileEntity playerEntity = World.OffensiveOwner.Entity;

		// Adding 0.5 aims at the tile centre, so tile (4, 6) targets (4.5, 6.5); the player's
		// owner entity is both caster and target.
		CastData castData = new CastData(playerEntity, playerEntity, new Vector3(boost.x + 0.5f, boost.y + 0.5f));
		BattleBoost battleBoost = Config.Shared.GetBoostById(boost.boostId);
		if (battleBoost != null)
		{
			// The boost is cast and the trigger fired only when SpendBoost returns true.
			if (World.AttackerState.SpendBoost(battleBoost))
			{
				BattleBoostHelper.Cast(castData, battleBoost);
				World.Triggers.TriggerDeployEvent(true, battleBoost.id, true);
			}
		}
		else
		{
			Logger.WarnCh(Tile.Tileworld, "Could not find boost template: " + boost.boostId + " to be casted from input.");
		}
	}
}
