/*
 * Shows the troops the attacker deployed in a logged battle, read from the replay inputs, and
 * labels the list with the attacker's faction name. Deploy inputs are mapped to troop templates
 * through shared config, and a pooled grid of portraits is filled with them.
 */
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public class TroopsDeployed : BaseBattleLogInfo
{
    public PortraitPanelSymbol TroopDeployedPrefab;
    public SAUIGrid Grid;
    public UILabel DeployedLabel;
    public LocaliseLabel LocaliseLabel;

    private List<PortraitPanelSymbol> TroopSymbols = new List<PortraitPanelSymbol>();

    public override void Populate (BattleResultTO result, bool isAttack)
    {
        // With no replay or no inputs, nothing is updated, so the grid and label keep their
        // earlier content.
        if( result.replay != null && result.replay.inputs != null )
        {
            // Each deploy input yields one entry, so a troop deployed three times shows three
            // portraits; ids with no config template are skipped.
            var troops = from i in result.replay.inputs
                where i.type == PlayerInputTO.Type.DeployTroop
                    let troopId = i.deployTroop.troopId
                    let troopTemplate = Config.Shared.GetTroopById(troopId)
                            where troopTemplate != null
                            select troopTemplate;
            
            ContentFiller.ContentFill(Grid, TroopDeployedPrefab, TroopSymbols, troops, (ui, troop) =>
            {
                ui.SetTemplate(troop, false );
            } );        
            
            // The label text is replaced only when the attacker's faction resolves in config;
            // otherwise it keeps its previous text.
            if(DeployedLabel != null && LocaliseLabel != null && !string.IsNullOrEmpty(result.attackerFaction))
            {
                var factionConfig = Config.Shared.GetFactionConfigById(result.attackerFaction);
                if(factionConfig != null)
                {
                    DeployedLabel.text = SALang.Tran(LocaliseLabel.Key, new Dictionary<string, string>()
                    {
                        {"UserFaction", Lang.Tran(factionConfig.name)}
                    }, null);
                }
            }                                                        
        }        
    }
}
