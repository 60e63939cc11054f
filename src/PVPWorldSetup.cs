/*
 * Builds a player-versus-player battle from a server record of the target. Create makes the
 * defender from the target's player data at index 0 and the attacker from the user's profile at
 * index 1, constructs the setup, refreshes shuttle troops, then copies the battle type, raid flag,
 * win and loss resources, saved progress and triggers. PopulatePvPBattleRewards later sets the
 * battle zone, reads the user's streaks and adds zone rewards and resource amounts.
 * AttachWorldComponents tags logging with the battle id and adds audit recording and, when the
 * feature is on, camera tracking.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public class PVPWorldSetup : BattleWorldSetup
{
    public string battleId;
    public long villageSnapshotTimestamp;

    /// <summary>
    /// Filled only in Create and read only by PopulatePvPBattleRewards.
    /// </summary>
    private StoredResources winResources = new StoredResources();
    private StoredResources lossResources = new StoredResources();

    public string ContestNodeId;
    public bool AdvancePvpBattleStage;
    public int BattleStreak;
    public int BestBattleStreak;
    public MatchMakingPickStats MatchMakingPickStats;
    public bool IsWar;
    public BattleType battleType;
    public PlayerToAttackTO PlayerToAttack;

    public PVPWorldSetup(string battleId, VillageLayout layout, long villageSnapshotTimestamp, List<WorldPlayerInfo> players, MatchMakingPickStats matchMakingPickStats = null)
        : 
        base(layout, players)
    {
        this.battleId = battleId;
        this.villageSnapshotTimestamp = villageSnapshotTimestamp;
        this.MatchMakingPickStats = matchMakingPickStats;
        this.CanUseDonatedTroops = true;

        this.WorldSession = typeof(PVPBattleWorldSession);
    }

    public static PVPWorldSetup Create(PlayerToAttackTO battle)
    {
        PlayerTO pto = battle.player;
        
        Logger.LogCh("comms", "PVPWorldSetup.Create - Entities.Count = " + pto.villageLayout.entities.Length);
        
        UserProfile sourceProfile = Session.Instance.Profile;

        PlayerProfile defenderProfile = new PlayerProfile();
        defenderProfile.PopulateFromTO(pto, false, true);
        if (string.IsNullOrEmpty(defenderProfile.Name))
        {
            // can happen, the server seems to be sending back null names for some player profiles
            defenderProfile.Name = NameGen.MakeName();
        }
        // Defender is index 0 and attacker index 1 in the players list passed to the constructor
        // below.
        WorldPlayerInfo defender = new WorldPlayerInfo(0, defenderProfile);
        defender.Perks = new PerksCollection(battle.defenderPerkIds);

        WorldPlayerInfo attacker = new WorldPlayerInfo(1, sourceProfile);
        if(string.IsNullOrEmpty(attacker.Name))
        {
            // Placeholder shown when the user's profile has no name.
            attacker.Name = Lang.Tran("myname-placeholder", "You");
        }
        attacker.Perks = new PerksCollection(battle.attackerPerkIds);

        string battleId = battle.battleId;
        VillageLayout layout = pto.villageLayout;
        long villageSnapshotTimestamp = battle.villageSnapshotTimestamp;

        PVPWorldSetup pvpSetup = new PVPWorldSetup(battleId, layout, villageSnapshotTimestamp, new List<WorldPlayerInfo>() { defender, attacker}, battle.pickStats);

        // The base constructor already built these shuttles from the user's profile; UpdateTroops
        // refreshes each one against it.
        foreach (TroopShuttle shuttle in pvpSetup.Shuttles)
        {
            shuttle.UpdateTroops(sourceProfile);
        }

        pvpSetup.PlayerToAttack = battle;
        // PlayerToAttack is assigned first because the whole setup is handed to
        // PopulateToBattleSetup.
        sourceProfile.Troops.PopulateToBattleSetup(pvpSetup);

        pvpSetup.Raidable = battle.raidable;
        pvpSetup.battleType = battle.battleType;

        // NegativeAllowed is set on each store before SetFrom copies the server amounts into it.
        pvpSetup.winResources.NegativeAllowed = true;
        pvpSetup.winResources.SetFrom(battle.winResources);
        pvpSetup.lossResources.NegativeAllowed = true;
        pvpSetup.lossResources.SetFrom(battle.lossResources);

        if (defenderProfile.Info.Flag == null)
        {
            // A missing flag is filled using the defender's Clide.
            defenderProfile.Info.SetPersonalFlag(ConfigUtils.RandomPersonalFlag(defenderProfile.Clide));
        }

        pvpSetup.PreviousProgress = battle.progress;

        // let's make sure we have triggers please and thank you
        ArrayUtils.AddToArray(ref pvpSetup.Triggers, battle.triggers);

        return pvpSetup;
    }

    public override void AttachWorldComponents(TileWorld world)
    {
        // Tags logging with this battle before base attachment runs.
        LogstashLogger.SetLastBattleId(this.battleId);

        base.AttachWorldComponents(world);

        world.Add(new AuditInputRecorder());
        
        // Camera tracking is off when the feature value cannot be resolved, since false is the
        // default.
        if (ConfigUtils.Resolve(Config.Shared.feature.battleCameraTracking, false))
        {
            world.Add(new CameraTracker());
        }
    }

    public override BattleType GetBattleType()
    {
        return battleType;
    }

    public override void CopyTo(WorldSetup target)
    {
        base.CopyTo(target);
        // Only BattleStreak is carried over beyond what the base copies; BestBattleStreak is not.
        if (target is PVPWorldSetup)
        {
            ((PVPWorldSetup)target).BattleStreak = BattleStreak;
        }
    }

    public void PopulatePvPBattleRewards(BattleZoneTemplate zone)
    {
        // Stored before the early return, so it is set even when the attacker is not a user.
        this.battleZone = zone;

        UserProfile attackerProfile = Attacker.Profile as UserProfile;

        if (attackerProfile == null)
        {
            return;
        }

        BattleStreak = attackerProfile.Records.BattleStreak;
        // The stored stat is cast to int.
        BestBattleStreak = (int)attackerProfile.Stats.GetStat("battle-best-streak");

        PopulateRewardsForBattleZone();

        // Rewards is non-null here because PopulateRewardsForBattleZone creates it before adding
        // zone rewards.
        Rewards.WinningResources.Add(winResources.GetList());
        Rewards.LosingResources.Add(lossResources.GetList());
    }

    public override string GetLoadingString()
    {
        return Lang.Tran("loading-world-pvp", "Arriving at enemy base");
    }
}
