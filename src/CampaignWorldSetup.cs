/*
 * Prepares a campaign battle on top of the standard battle setup. The constructor swaps in the
 * campaign session, records the campaign and player node, gives the user's profile to whichever
 * side the user plays and the campaign id to the other side, and when the user defends rebuilds
 * the layout from buildings in the primary world. If the campaign lists troop upgrade paths, it
 * writes a battle setup that places matching troops in the user's first shuttle and saves it.
 * AttachWorldComponents ties payment and progress saving to the battle director's stages and
 * starts defence battles at once.
 */
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using comms;

public class CampaignWorldSetup : BattleWorldSetup
{
    /// <summary>
    /// Set from the constructor; the Started handler pays only while it is false and then sets it,
    /// so a repeated Started stage never pays twice.
    /// </summary>
    private bool alreadyPaid;

    public CampaignWorldSetup(CampaignLevel campaign, PlayerCampaignNode playerNode = null, bool hasAlreadyPaid = false)
        :
            base(campaign.layout, null)
    {
        WorldSession = typeof(CampaignWorldSession);
            
        Campaign = campaign;
        PlayerNode = playerNode;

        this.Layout = campaign.layout;
        this.Triggers = campaign.triggers;

        alreadyPaid = hasAlreadyPaid;

        // With userIsDefender true the roles flip: the user's profile goes on the Defender slot
        // and the campaign id on the Attacker slot.
        WorldPlayerInfo attacker = !campaign.userIsDefender ? Attacker : Defender;
        WorldPlayerInfo defender = !campaign.userIsDefender ? Defender : Attacker;
        
        attacker.SetProfile(Session.Instance.Profile);

        defender.Clide = campaign.id;

        if (Campaign.userIsDefender)
        {
            // Overrides the campaign layout assigned above with the user's own village from
            // TileWorld.Primary, so that world must already hold the user's buildings.
            Layout = MakeLayoutFromUserVillage();
        }

        // The campaign name wins, with itself as the untranslated fallback; the node template name
        // is used only when the campaign has none.
        if (!string.IsNullOrEmpty(campaign.name))
        {
            defender.Name = Lang.Tran(campaign.name, campaign.name);
        }
        else if (playerNode != null && !string.IsNullOrEmpty(playerNode.NodeTemplate.name))
        {
            defender.Name = Lang.Tran(playerNode.NodeTemplate.name);
        }

        TroopUpgradePath[] troopList = campaign.troopList;

        if (troopList != null && troopList.Length > 0)
        {
            UserProfile profile = Session.Instance.Profile;

            BattleSetupTO to = profile.Troops.BattleSetup;
            // the campaign troops go into the user's first shuttle
            List<TroopShuttle> shuttles = profile.Troops.GetShuttles();
            // First() throws if the user has no shuttles, so at least one shuttle is required
            // whenever the campaign lists troops.
            var shuttle = shuttles.First();

            List<TroopTemplate> availableTroops = profile.Troops.GetTroopsAvailableForBattle();

            // when you have nothing available just throw something in that shuttle
            if (availableTroops == null || availableTroops.Count == 0)
            {
                if (availableTroops == null)
                {
                    availableTroops = new List<TroopTemplate>();
                }
                // troopList has at least one entry here, so its first path always supplies a
                // fallback troop.
                availableTroops.Add(EntityConfigUtils.FindTroopByPathAndLevel(troopList.First()));
            }

            var troopTO = new List<BattleTroopTO>();
            
            // always set the battle setup troop list on defence setup so that we fight the enemy with their own troops
            foreach (var upgradePath in troopList )
            {
                foreach (var troopTemplate in availableTroops)
                {
                    if (upgradePath != null && troopTemplate != null)
                    {
                        // A template matches when its upgrade path is the campaign path or that
                        // path's rival; with paths [A, B] and available troops on rival(A), B and
                        // B, two entries are made, one per path.
                        if (upgradePath.rivalUpgradePath == troopTemplate.troopUpgradePath || 
                            troopTemplate.troopUpgradePath == upgradePath)
                        {
                            troopTO.Add(new BattleTroopTO()
                            {
                                shuttleId = shuttle.template.id,
                                troopConfigId = troopTemplate.id
                            });
                            
                            //break, we only need to add the upgrade path once as a packed troop in the battle setup
                            break;
                        }
                    }
                }
            }
            
            // Replaces the whole saved troop list, so earlier shuttle assignments are lost and
            // every entry points at the first shuttle.
            to.troops = troopTO.ToArray();
            profile.Troops.SaveBattleSetup(to, true);
        }
    }

    public CampaignLevel Campaign
    {
        get;
        private set;
    }

    public PlayerCampaignNode PlayerNode
    {
        get;
        private set; 
    }

    /// <summary>
    /// Each building becomes a layout entity with its centre position, template id and entity id
    /// cast to uint, plus a fresh BuildingState; only entities yielded by IterateBuildings are
    /// included.
    /// </summary>
    private VillageLayout MakeLayoutFromUserVillage()
    {
        VillageLayout layout = new VillageLayout();

        TileWorld world = TileWorld.Primary;

        IEnumerable<EntityBuilding> buildings = world.Entities.IterateBuildings();
        List<LayoutEntity> buildingsTemplate = new List<LayoutEntity>();

        foreach(EntityBuilding building in buildings)
        {
            LayoutEntity buildingStateTO = new LayoutEntity();
            buildingStateTO.building = new BuildingState();
            buildingStateTO.x = building.CenterPosition.x;
            buildingStateTO.y = building.CenterPosition.y;
            buildingStateTO.entityId = building.TemplateAsBuilding.id;
            buildingStateTO.type = LayoutEntityType.Building;
            buildingStateTO.id = (uint)building.Entity.Id;
            buildingsTemplate.Add(buildingStateTO);
        }

        layout.entities = buildingsTemplate.ToArray();
        return layout;
    }

    public override void AttachWorldComponents(TileWorld world)
    {
        base.AttachWorldComponents(world);

        // Payment and saving are wired only for battles started from a player node.
        if (PlayerNode != null)
        {
            // The handler captures world and this setup, so it reads and updates the alreadyPaid
            // field on each stage change.
            world.FindComponent<BattleDirector>().StageChanged += (stage) =>
            {
                if (stage == BattleDirectorStage.Started)
                {
                    if (!alreadyPaid)
                    {
                        PayForBattleCommand.EnqueueForCampaign(PlayerNode);
                        alreadyPaid = true;
                    }
                }
                else if (stage == BattleDirectorStage.Finished)
                {
                    SaveCampaignCommand.CreateAndEnqueue(PlayerNode, world);
                }
            };
        }

        if (Campaign.userIsDefender)
        {
            BattleDirector director = world.FindComponent<BattleDirector>();
            // Defence battles skip waiting and begin as soon as the director runs.
            director.StartImmediately = true;
        }
    }

    public override void GetRequiredAssetBundles(List<string> assetBundleNames)
    {
        base.GetRequiredAssetBundles(assetBundleNames);

        // Trigger assets are added after the base troop bundles.
        AssetBundleUtility.GetRequiredAssetBundleNames(Campaign.triggers, assetBundleNames);
    }

    public override BattleType GetBattleType()
    {
        return BattleType.BTCampaign;
    }

    public override bool ShouldViewRegisterModels()
    {
        // True when there is no campaign or the campaign asks for views to pre-register.
        return (Campaign == null || Campaign.preRegisterViews);
    }

    public override CampaignNode GetCampaignNode()
    {
        return PlayerNode == null ? null : PlayerNode.NodeTemplate;
    }

    public override string GetLoadingString()
    {
        return Lang.Tran("loading-world-campaign", "Arriving at target");
    }
}
