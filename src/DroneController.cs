/*
 * Spawns builder drones for the buildings that provide them and hands construction and upgrade
 * work to idle drones. Population creates all drones first and then assigns the buildings already
 * in progress, and an upgrade start on the defending owner adds that building's drones and, for
 * jobs over ten seconds, assigns its required builders. The drone list and a rotating start index
 * are shared by every assignment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using com.torvinex.wolf;

public class DroneController : TileWorldComponent
{
    /// <summary>
    /// Index where the next search for an idle drone starts, so work is spread across the list
    /// rather than always given to the first idle drone.
    /// </summary>
    int nextDrone = 0;
    readonly List<DroneNav> drones = new List<DroneNav>();

    public DroneController()
    {
    }

    public override void InitialEntitiesPopulated()
    {
        InitDrones();
        EntityOwner owner = World.DefensiveOwner;
        owner.OwnedBuildingStartUpgrade += HandleOwnedBuildingStartConstruction;
    }

    void InitDrones()
    {
        WorldEntities entities = World.Entities;
        List<EntityBuilding> assignWork = new List<EntityBuilding>();
        for (int i = 0; i < entities.Entities.Count; ++i)
        {
            TileEntity entity = entities.Entities[i];
            if (entity.Building != null)
            {
                if(entity.Building.BeingUpgraded || entity.Building.BeingBuilt)
                    assignWork.Add(entity.Building);
                for (int j = 0; j < entity.Building.TemplateAsBuilding.providesBuilder; ++j)
                    AddDrone(entity);
            }
        }
        // Assignment waits until every drone exists, so a building found early can use a drone
        // from a building found later.
        while (assignWork.Count > 0)
        {
            EntityBuilding building = assignWork[0];
            assignWork.RemoveAt(0);
            AssignDrone(building);
        }
    }

    void HandleOwnedBuildingStartConstruction(EntityBuilding building)
    {
        for (int i = 0; i < building.TemplateAsBuilding.providesBuilder; ++i)
        {
            AddDrone(building.Entity);
        }
        // Jobs of ten seconds or less get no drones.
        if (building.GetTimeRemainingToFinish().TotalSeconds > 10)
        {
            for(int i = 0 ; i < building.TemplateAsBuilding.requiresBuilder ; ++i)
                AssignDrone(building);
        }
    }

    void AddDrone(TileEntity tileEntity)
    {
        com.torvinex.wolf.config.TroopTemplate template = Config.Globals.defaultDroneTemplate;
        
        if(template != null) {
            Vector3 dest = tileEntity.Position.Center;
            // Drones appear at the center of their home building with id 0.
            TileEntity newDrone = World.Factory.Add(template, World.DefensiveOwner, 0, dest.x, dest.y, 0);
            DroneNav drone = newDrone.FindComponent<DroneNav>();
            if (drone != null)
            {
                drone.SetHome(tileEntity.Building);
                drones.Add(drone);
            }
        }
    }

    bool AssignDrone(EntityBuilding target)
    {
        // assign this target to an open drone.
        if (nextDrone >= drones.Count)
            nextDrone = 0;
        for (int i = nextDrone; i < drones.Count; ++i)
        {
            DroneNav drone = drones[i];
            if (!drone.HasValidWork())
            {
                drone.SetWork(target);
                nextDrone++;
                return true;
            }
        }
        for (int i = 0; i < nextDrone; ++i)
        {
            DroneNav drone = drones[i];
            if (!drone.HasValidWork())
            {
                drone.SetWork(target);
                nextDrone++;
                return true;
            }
        }
        return false;
    }
}
