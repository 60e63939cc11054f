/*
 * Configures the user's home base world: the canvas entity factory and session, UI overlays, the
 * homeworld flag and an int.MaxValue deployability grid cycle limit. AttachWorldComponents adds
 * the editor, the canvas director and the troop and drone controllers after the base components.
 * Pathfinder radii come from the shared battle config, with a fallback when it lists none.
 */
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;

public class CanvasWorldSetup : WorldSetup
{    
    public CanvasWorldSetup(VillageLayout layout, List<WorldPlayerInfo> players = null)
    	: 
        base(layout, players)
    {
        MaxDeployabilityGridCycle = int.MaxValue;
        Factory = typeof(CanvasEntityFactory);
        WorldSession = typeof(CanvasWorldSession);
        
        ShowUIOverlays = true;
        IsUserHomeworld = true;
    }

    public override WorldType GetWorldType()
    {
        return WorldType.CanvasWorldType;
    }

    public override void AttachWorldComponents(TileWorld world)
    {
        base.AttachWorldComponents(world);

        world.Add(new WorldEditor());
        world.Add(new CanvasDirector());
        world.Add(new CanvasTroopController());
        world.Add(new DroneController());
    }

    public override float[] GetPathfinderRadiuses()
    {
        // With no configured ranges the fallback {0, 1} is returned; otherwise ToArray returns a
        // copy, so callers can change it without touching the shared config.
        if (Config.Shared.battleConfig.collidableRadiusRangesCanvas.Length < 1)
        {
            return new float[] { 0, 1 };
        }
        else
        {
            return Config.Shared.battleConfig.collidableRadiusRangesCanvas.ToArray();
        }
    }

    public override TroopSubViewComponent.AnimatorControllerType GetTroopsAnimatorControllerType()
    {
        return TroopSubViewComponent.AnimatorControllerType.Canvas;
    }

    public virtual string GetLoadingString()
    {
        return Lang.Tran("loading-world-canvas", "Returning to the base of operations...");
    }
}
