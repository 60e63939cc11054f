/*
 * Configures a world for viewing another player's village: the given profile becomes the defender,
 * entities come from BattleEntityFactory and the session type is VisitWorldSession. Exit runs
 * ExitOverride when it is set, and CopyTo carries that override to other visit setups.
 */
using System;
using com.torvinex.wolf.config;
using com.torvinex.wolf.utils;

public class VisitWorldSetup : WorldSetup
{
    public Action ExitOverride;
    
    public VisitWorldSetup(VillageLayout layout,PlayerProfile profile) : base(layout,null)
    {
        Factory = typeof(BattleEntityFactory);
        WorldSession = typeof(VisitWorldSession);
        
        Defender.SetProfile(profile);
    }

    public override WorldType GetWorldType()
    {
        return WorldType.VisitWorldType;
    }
    
    public override void AttachWorldComponents(TileWorld world)
    {
        base.AttachWorldComponents(world);
    }
    
    public override void CopyTo(WorldSetup target)
    {
        base.CopyTo(target);
        if (target is VisitWorldSetup)
        {
            var othersetup = target as VisitWorldSetup;
            othersetup.ExitOverride = this.ExitOverride;
        }
    }

    /// <summary>
    /// Without an override, Exit leaves through the scene manager's GoToHomeOrLastAttack.
    /// </summary>
    public void Exit()
    {
        if (ExitOverride == null)
        {
            Session.Instance.Scenes.GoToHomeOrLastAttack();       
        }
        else
        {
            ExitOverride();           
        }
    }

    /// <summary>
    /// Visits count as peaceful under WorldSetup.IsPeaceful, and their troops use the canvas
    /// animator rather than the battle one.
    /// </summary>
    public override TroopSubViewComponent.AnimatorControllerType GetTroopsAnimatorControllerType()
    {
        return TroopSubViewComponent.AnimatorControllerType.Canvas;
    }

    public override string GetLoadingString()
    {
        return Lang.Tran("loading-world-visit","Preparing for observation");
    }
}
