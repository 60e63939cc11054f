/*
 * Lists the resources moved in a logged battle, plus the viewer's honour change, by activating a
 * fixed set of resource symbols.
 */
using System.Collections.Generic;

using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public class ResourcesStolen : BaseBattleLogInfo
{

    public ResourceAmountSymbol[] Symbols;

    public override void Populate( BattleResultTO resultTo, bool isAttack )
    {
        // The raided resources are copied into a new list so the honour entry can be appended.
        IList<Resource> resourceList = new List<Resource>(ConfigUtils.GetRaidedResources( resultTo ));

        // Honour is added for the viewer's side only: the defender's change in a defence log and
        // the attacker's in an attack log; a change of zero adds nothing.
        if( !isAttack && resultTo.defenderHonourChange != 0 )
        {
            resourceList.Add( ConfigUtils.CreateResource(ResourceType.Honour, resultTo.defenderHonourChange ));
        }
        else if( isAttack && resultTo.attackerHonourChange != 0 )
        {
            resourceList.Add( ConfigUtils.CreateResource(ResourceType.Honour, resultTo.attackerHonourChange ));
        }

        ContentFiller.ContentActivate( Symbols, resourceList, ( ui, resource ) =>
        {
            ui.SetCost(resource);
        });
    }
}
