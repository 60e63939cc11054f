/*
 * Defines the shared configuration a world is built from: two players by index, layout, canvas
 * size and walkable edges, troops, shuttles, rewards and flags. Subclasses supply the world type,
 * add components in AttachWorldComponents, and may replace the offensive troops and loading text.
 * After a battle, PopulateToBattleResult gathers raided resources, player identities, recorded
 * inputs, troop XP and castle destruction into a BattleResultTO. CopyTo shares most of this state
 * with another setup.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using com.torvinex.wolf.utils;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using System.Linq;
using com.torvinex.wolf.photon;

public abstract class WorldSetup
{
    /// <summary>
    /// Players is indexed by these constants with the defender first, and Attacker and Defender
    /// resolve through GetPlayer.
    /// </summary>
    public const int DEFENDER_IDX = 0;
    public const int ATTACKER_IDX = 1;
    public readonly List<WorldPlayerInfo> Players = new List<WorldPlayerInfo>();

    public VillageLayout Layout;

    public Type Factory;
    public Type WorldSession;
    
    public bool GetTroopsFromUser = false;        // Troops are chosen from Global State
    public RaidableTO Raidable; // From results
    
    public BattleSetupRewards Rewards = null;
    public bool IsUserHomeworld = false;
    public bool ShowUIOverlays = true;
    public bool ShowManaTargetOverlays = false;
    public bool CanUseDonatedTroops = false;
    public bool CanUseBoosts = true;
    public long StartingServerTimeStamp = 0;
    public BattleZoneTemplate battleZone;
    public int MaxDeployabilityGridCycle = 60;

    public WorldTrigger[] Triggers = new WorldTrigger[0];
    public List<TroopTemplate> TroopsAvailable = new List<TroopTemplate>();
    public List<TroopShuttle> Shuttles = new List<TroopShuttle>();
    public List<OwnedBoost> BoostsAvailable = new List<OwnedBoost>();

    public bool CanHaveUpgradingState = true;
    public bool ShowResultScreen = true;

    /// <summary>
    /// Without a player list, two players are created, the defender tinted red and the attacker
    /// blue. A list that is passed in is used as that same object, not copied.
    /// </summary>
    public WorldSetup(VillageLayout layout = null,List<WorldPlayerInfo> players = null)
    {
        Layout = layout != null ? layout : new VillageLayout(Config.Root);

        if (players == null)
        {
            for (int i = 0; i < 2; ++i)
            {
                var player = new WorldPlayerInfo(i, null);
                player.Color = i == DEFENDER_IDX ? new Color(0.8f, 0.33f, 0.33f) : new Color(0.33f, 0.33f, 0.8f);
                Players.Add(player);
            }            
        }
        else
        {
            Players = players;
        }

        Rewards = new BattleSetupRewards();
        
        // Canvas dimensions, corner cuts and walkable edges come from the default canvas layout in
        // config. Fixed building positions are keyed by upgrade path id, and a later entry for the
        // same id replaces an earlier one.
        CanvasLayout = Config.Shared.globals.defaultCanvasLayout;
        if (CanvasLayout != null)
        {
            Width = CanvasLayout.width;
            Height = CanvasLayout.height;
            CutTopLeft = CanvasLayout.cutTopLeft;
            CutTopRight = CanvasLayout.cutTopRight;
            CutBottomLeft = CanvasLayout.cutBottomLeft;
            CutBottomRight = CanvasLayout.cutBottomRight;
            WalkTopLeft = CanvasLayout.walkableTopLeft;
            WalkBottomLeft = CanvasLayout.walkableBottomLeft;
            WalkTopRight = CanvasLayout.walkableTopRight;
            WalkBottomRight = CanvasLayout.walkableBottomRight;
            WalkTop = CanvasLayout.walkableTop;
            WalkBottom = CanvasLayout.walkableBottom;
            WalkLeft = CanvasLayout.walkableLeft;
            WalkRight = CanvasLayout.walkableRight;
            
            SetBuildingPositions = new Dictionary<string, Vector2>();
            foreach (var setBuildingPosition in CanvasLayout.setBuildingPositions)
            {
                if (setBuildingPosition != null && setBuildingPosition.upgradePath != null)
                    SetBuildingPositions[setBuildingPosition.upgradePath.id] = new Vector2(setBuildingPosition.x,setBuildingPosition.y);
            }
        }
        else
        {
            // Without a canvas layout the world is 48 by 48, cuts and walk flags keep their
            // defaults of zero and false, and no building position is fixed.
            Width = 48;
            Height = 48;
            SetBuildingPositions = new Dictionary<string, Vector2>();
        }
    }

    public WorldPlayerInfo UserPlayer
    {
        get
        {
            // Returns the last player whose Clide equals the session profile's Clide, or null when
            // there is no profile or no match.
            if (!Session.HasProfile) return null;
            return Players.FindLast(p => Session.Instance.Profile.Clide == p.Clide);
        }
    }

    public int Width { get; private set; }
    public int Height { get; private set; }

    public int CutTopLeft { get; private set; }
    public int CutTopRight { get; private set; }
    public int CutBottomLeft { get; private set; }
    public int CutBottomRight { get; private set; }

    public bool WalkTopLeft { get; private set; }
    public bool WalkTopRight { get; private set; }
    public bool WalkBottomLeft { get; private set; }
    public bool WalkBottomRight { get; private set; }

    public bool WalkTop { get; private set; }
    public bool WalkRight { get; private set; }
    public bool WalkLeft { get; private set; }
    public bool WalkBottom { get; private set; }

    public CanvasLayoutConfig CanvasLayout { get; private set; }

    public LandingPadTemplate[] LandingZones
    {
        get { return CanvasLayout.landingZones; }
    }

    public Dictionary<string, Vector2> SetBuildingPositions { get; private set; }
    public virtual BattleType GetBattleType()
    {
        return BattleType.BTUnknown;
    }

    public virtual void AttachWorldComponents(TileWorld world)
    {
        
    }

    public bool IsPeaceful
    {
        get
        {
            // Canvas and visit worlds count as peaceful, and ShouldViewRegisterModels returns the
            // opposite.
            var setupType = GetWorldType();
            return setupType == WorldType.CanvasWorldType || setupType == WorldType.VisitWorldType;
        }
    }
    
    public WorldPlayerInfo GetPlayer(int index)
    {
        // An index past the end gives null, so Attacker is null when only one player exists.
        if (index >= Players.Count) return null;
        return Players[index];
    }
    
    public WorldPlayerInfo Attacker { get { return GetPlayer(ATTACKER_IDX); } }
    public WorldPlayerInfo Defender { get { return GetPlayer(DEFENDER_IDX); } }

    public abstract WorldType GetWorldType();

    public virtual bool HasTutorialScript()
    {
        // Any trigger at all counts as a tutorial script.
        return Triggers != null && Triggers.Length > 0;
    }
    
    public float GetOffenceBonusResourceMultiplier(ResourceType res)
    {
        // Only gold gets a bonus: the perks' added value for OffensiveGoldBonus is applied to a
        // start of 0. Any other resource, or an attacker without perks, gives 0.
        float bonus = 0;
        var perks = Attacker?.Perks;
        if (perks != null && res == ResourceType.Gold)
        {
            bonus = perks.GetAddedValue(PerkModifierType.OffensiveGoldBonus, bonus);
        }
        return bonus;
    }
    
    //Make sure to collect the required ab's when you create a new world setup     
    public virtual void GetRequiredAssetBundles(List<string> assetBundleNames)
    {
    }
    
    /// <summary>
    /// Rewards, TroopsAvailable, BoostsAvailable and Raidable are assigned by reference, so both
    /// setups share them. Players is refilled in place, so the target keeps its own list holding
    /// the same player objects. Cuts, walk flags, canvas layout and shuttles are not copied.
    /// </summary>
    public virtual void CopyTo(WorldSetup target)
    {
        target.Width = Width;
        target.Height = Height;
        target.Players.Clear();
        target.Players.AddRange(Players);
        target.Layout = Layout;
        target.Rewards = Rewards;
        target.TroopsAvailable = TroopsAvailable;
        target.Raidable = Raidable;
        target.IsUserHomeworld = IsUserHomeworld;
        target.CanHaveUpgradingState = CanHaveUpgradingState;
        target.ShowUIOverlays = ShowUIOverlays;
        target.BoostsAvailable = BoostsAvailable;
    }

    protected void SetDebugTroops()
    {
        // Replaces the available troops with every level 1 troop in config.
        TroopsAvailable.Clear();
        TroopsAvailable.AddRange(Config.Shared.troops.Where(t => t.level == 1));
    }

    public int FindTotalResourceGivenToRaid(ResourceType type)
    {
        // Sums the amounts of the given type across all raidable buildings. Two buildings with 100
        // and 250 gold give 350, and with no raidable data the total is 0.
        int total = 0;
        if (Raidable != null)
        {
            foreach (var b in Raidable.buildings)
            {
                foreach (var r in b.resource)
                {
                    if (r.type == type)
                        total += r.amount;
                }
            }
        }
        return total;
    }

    public virtual List<Resource> GetAttackerRewardResourcesForDisplay(bool won)
    {
        if (Rewards == null)
            return new List<Resource>();
        
        // The won flag picks which stored resource list is shown.
        List<Resource> rewards = won ? Rewards.WinningResources.GetList() : Rewards.LosingResources.GetList(); 
        
        // For a PvP battle on a contest node while the war stage is in progress, a positive amount
        // of the contest currency is repeated as ContestPoints, so 40 currency adds 40
        // ContestPoints. The list is copied first, so the one returned by GetList is left
        // unchanged.
        if (rewards != null && this is PVPWorldSetup && !string.IsNullOrEmpty(((PVPWorldSetup) this).ContestNodeId))
        {
            var war = Session.Instance.Contests.War;
            if (war is WarStageInProgress)
            {
                var currencyAmountFromBattle = rewards.Find(r => r.type == war.ContestTemplate.currency);
                if (currencyAmountFromBattle != null && currencyAmountFromBattle.amount > 0)
                {
                    rewards = new List<Resource>(rewards);
                    rewards.Add(ConfigUtils.CreateResource(ResourceType.ContestPoints,currencyAmountFromBattle.amount));
                }
            }
        }
        return rewards;
    }

    public virtual bool ShouldViewRegisterModels()
    {
        return !IsPeaceful;
    }

    public BattleSetupTO PopulateToTO()
    {
        // Writes one BattleTroopTO for every troop in every shuttle, pairing the troop id with its
        // shuttle template id.
        var battleSetup = new BattleSetupTO();
    
        var positions = new List<BattleTroopTO>();
        foreach (var s in Shuttles)
        {
            foreach (var t in s.GetTroops())
            {
                var pos = new BattleTroopTO();
                pos.troopConfigId = t.id;
                pos.shuttleId = s.template.id;
                positions.Add(pos);
            }
        }
        battleSetup.troops = positions.ToArray();
    
        return battleSetup;
    }

    public virtual float[] GetPathfinderRadiuses()
    {
        // An empty radius range list in config falls back to the two radii 0 and 1.
        if (Config.Shared.battleConfig.collidableRadiusRanges.Length < 1)
        {
            return new float[] { 0, 1 };
        }
        else
        {
            return Config.Shared.battleConfig.collidableRadiusRanges.ToArray();
        }
    }
    
    public BattleResultTO PopulateToBattleResult(TileWorld world)
    {
        RaidableTO raidable = null;
        // Raided amounts are computed from the world's current state against the setup's raidable
        // data.
        if (Raidable != null)
            raidable = ResourceDistributionUtils.CreateRaided(Raidable, world);

        var defender = this.Defender;
        var defenderClide = defender.Clide;
        
        var result = new BattleResultTO
        {
            raidable = raidable,
			defenderClide = defenderClide,
            defenderName = defender.Name,
            attackerClide = Attacker.Clide,
            attackerName = Attacker.Name,
            type = GetBattleType(),
            timestamp = (ulong)ServerTime.Instance.GetCurrentTimeLong()
        };

        // This must run after the result is created, because the recorder writes the replay into
        // it.
        AddInputsAndXpToBattleResult(result, world);
        
        var castle = world.Entities.FindCastle();
        if (castle != null)
        {
            // Destruction is the missing share of castle health, so a health ratio of 0.25 gives
            // 0.75. A world with no castle counts as fully destroyed.
            result.castleDestruction = 1f - castle.Status.HealthRatio;
        }
        else
        {
            result.castleDestruction = 1;
        }
        
        if (Attacker.Alliance != null)
        {
            result.attackerAlliance = Attacker.Alliance.PopulateToTO();
        }

        if (battleZone != null)
            result.battleZoneId = battleZone.id;

        return result;
    }

    public void AddInputsAndXpToBattleResult(BattleResultTO battleResult, TileWorld world)
    {
        // Without an InputRecorder in the world, the result gets neither inputs nor XP.
        var recorder = world.FindComponent<InputRecorder>();
        if (recorder != null)
        {
            // The recorder fills battleResult.replay, which the XP step below reads.
            recorder.PopulateToTO(battleResult);

            //find all the troop inputs to calculate xp
            var allDeployedTroopIds = System.Array.ConvertAll(battleResult.replay.inputs.FindAll(i => i.deployTroop != null),
                i => i.deployTroop.troopId);
            
            // Destruction XP is split evenly over deploy inputs with integer division: 100 XP over
            // 3 deployments gives 33 each, and the remainder is dropped. Nothing is written when
            // there are no deployments or no XP.
            int xpCalc = ResourceDistributionUtils.CalculateDestructionXP(world);
            if (allDeployedTroopIds.Length > 0 && xpCalc > 0)
            {
                int xpPerTroop = xpCalc / allDeployedTroopIds.Length;
                battleResult.troopsExperienceEarned = new TroopExperienceEarnedTO[0];
                // Each deployed offensive troop gets an entry of xpPerTroop. Because
                // GetOffensiveTroops can repeat a template, one id may receive several entries.
                foreach (var troopTemplate in world.Setup.GetOffensiveTroops())
                {
                    if (troopTemplate != null && allDeployedTroopIds.Contains(troopTemplate.id))
                    {
                        ArrayUtils.AddToArray(ref battleResult.troopsExperienceEarned, new TroopExperienceEarnedTO
                            {
                                troopId = troopTemplate.id,
                                xpEarned = xpPerTroop
                            }
                        );
                    } 
                }

                if (battleZone != null)
                {
                    foreach (var troopXp in battleResult.troopsExperienceEarned)
                    {
                        // A battle zone scales each entry and floors the result, so 33 with a
                        // multiplier of 1.5 gives 49.
                        troopXp.xpEarned = Mathf.FloorToInt((float)troopXp.xpEarned * battleZone.xpMultiplier);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the fixed canvas position for a building's upgrade path, or null for non-buildings
    /// and for paths with no fixed position.
    /// </summary>
    public Vector2? GetValidPosition(TileEntity entity)
    {
        Vector2 vector2;
        if (entity != null && entity.TemplateAsBuilding != null && entity.TemplateAsBuilding.buildingUpgradePath != null 
            && SetBuildingPositions.ContainsKey(entity.TemplateAsBuilding.buildingUpgradePath.id) 
            && SetBuildingPositions.TryGetValue(entity.TemplateAsBuilding.buildingUpgradePath.id, out vector2))
        {
            return vector2;
        }
        return null;
    }

    public TroopLevelsTO GetTroopLevelsTO()
    {
        // Gives the form of troop levels that ReplayWorldSetup's constructor loads into the
        // defender profile. Returns null when the defender, profile or troops are missing.
        if (Defender != null && Defender.Profile != null && Defender.Profile.Troops != null)
        {
            return Defender.Profile.Troops.PopulateToTroopTO();
        }

        return null;
    }
    
    public virtual CampaignNode GetCampaignNode()
    {
        return null;
    }

    public virtual TroopTemplate[] GetOffensiveTroops()
    {
        // The base offensive troops are all troops of all shuttles, in shuttle order.
        return Shuttles.SelectMany(s => s.GetTroops()).ToArray();
    }

    public abstract TroopSubViewComponent.AnimatorControllerType GetTroopsAnimatorControllerType();

    public virtual string GetLoadingString()
    {
        return Lang.Tran("loading-world");
    }

    public virtual bool IsOriginalBattleOrReplay()
    {
        return false;
    }
}

public class BattleSetupRewards
{
    /// <summary>
    /// Both reward stores allow negative amounts.
    /// </summary>
    public BattleSetupRewards()
    {
        WinningResources = new StoredResources();
        WinningResources.NegativeAllowed = true;
        
        LosingResources = new StoredResources();
        LosingResources.NegativeAllowed = true;
    }

    public StoredResources WinningResources { get; private set; }
    public StoredResources LosingResources { get; private set; }
    public List<BaseReward> WinningRewards;
}
