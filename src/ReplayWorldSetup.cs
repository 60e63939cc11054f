/*
 * Builds the world configuration for replaying a recorded battle from a BattleResultTO. The
 * constructor fills in missing faction ids from the session profile and rebuilds both players when
 * any faction is known. It then copies names, perks, alliances, honour change, start time,
 * defender troop levels and distinct shuttles out of the result. AttachWorldComponents feeds the
 * recorded inputs to a ReplayInputProvider, while GetRequiredAssetBundles and GetOffensiveTroops
 * read the same inputs to find which troops were deployed.
 */
using System;
using UnityEngine;
using com.torvinex.wolf.model;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.photon;
using com.torvinex.wolf.utils;
using com.torvinex.wolf.rpc;
using System.Linq;
using com.torvinex.wolf.serialization;
using ICSharpCode.SharpZipLib.GZip;

public class ReplayWorldSetup : WorldSetup
{
    /// <summary>
    /// Makes GetLoadingString pick the defensive loading text instead of the offensive one.
    /// </summary>
    public bool IsUserAttackedReplay = false;
    /// <summary>
    /// CopyTo carries both override callbacks over to another ReplayWorldSetup.
    /// </summary>
    public Action CancelledReplayOverride;
    public Action EndedReplayOverride;
    public BattleReplayId ReplayId;
    public readonly BattleResultTO resultTo;
    /// <summary>
    /// Holds the defender's honour change from the result, stored as the Honour resource.
    /// </summary>
    public StoredResources DefenceRewards;

    public bool ImmediateReplay = false;

    /// <summary>
    /// Passing null to the base constructor makes it create a default layout and two default
    /// players, and both may be replaced below.
    /// </summary>
    public ReplayWorldSetup(VillageLayout layout, BattleResultTO resultTo, TroopLevelsTO troops) : base(null, null)
    {
        if (resultTo != null)
        {
            // This runs only when the result carries no faction for either side. The user's own
            // faction is then set on whichever side has the user's Clide, so a user who attacked
            // gets attackerFaction filled in.
            if (string.IsNullOrEmpty(resultTo.attackerFaction) && string.IsNullOrEmpty(resultTo.defenderFaction) && Session.HasProfile)
            {
                var profile = Session.Instance.Profile;
                var hasUserFaction = profile.Faction != null && profile.Faction.Faction != null;
                if (resultTo.attackerClide == profile.Clide)
                {
                    if (hasUserFaction)
                        resultTo.attackerFaction = profile.Faction.Faction.id;
                }
                else if (resultTo.defenderClide == profile.Clide)
                {
                    if (hasUserFaction)
                        resultTo.defenderFaction = profile.Faction.Faction.id;
                }
            }

            // With at least one faction known, the default players are replaced by two new players
            // in index order, so Players[0] is the defender and Players[1] the attacker. A side
            // whose faction id is empty still has that id passed to GetFactionConfigById.
            if (!string.IsNullOrEmpty(resultTo.attackerFaction) || !string.IsNullOrEmpty(resultTo.defenderFaction))
            {
                Players.Clear();
                for (int i = 0; i < 2; ++i)
                {
                    var faction = new PlayerFaction();
                    faction.SetFaction(Config.Shared.GetFactionConfigById(i == DEFENDER_IDX ? resultTo.defenderFaction : resultTo.attackerFaction));
                    var player = new WorldPlayerInfo(i, null, faction);
                    player.Color = i == DEFENDER_IDX ? new Color(0.8f, 0.33f, 0.33f) : new Color(0.33f, 0.33f, 0.8f);
                    player.Clide = i == DEFENDER_IDX ? resultTo.defenderClide : resultTo.attackerClide;
                    Players.Add(player);
                }
            }
        }

        // Overwrites the layout the base constructor created with the value passed in.
        Layout = layout;
        WorldSession = typeof(ReplayWorldSession);
        this.resultTo = resultTo;
        
        this.DefenceRewards = new StoredResources();
        // A result tied to a contest node turns off CanHaveUpgradingState.
        if (!string.IsNullOrEmpty(resultTo.contestNodeId))
        {
            CanHaveUpgradingState = false;
        }

        var attacker = Attacker;
        var defender = Defender;
        
        attacker.Perks = new PerksCollection(resultTo.attackerPerkIds);
        defender.Perks = new PerksCollection(resultTo.defenderPerkIds);
        
        attacker.Clide = resultTo.attackerClide;
        defender.Clide = resultTo.defenderClide;
        
        // Each name is overwritten only when the result's name is non-empty, so an empty name
        // keeps the player's existing name.
        if (!string.IsNullOrEmpty(resultTo.attackerName))
            attacker.Name = resultTo.attackerName;
        if (!string.IsNullOrEmpty(resultTo.defenderName))
            defender.Name = resultTo.defenderName;
            
        if (Session.Exists)
        {
            // Alliances go through the session's alliance registry with addIfNotExist, so an
            // alliance not yet known is added there as well. Without a session, both alliances
            // stay unset.
            if (resultTo.attackerAlliance != null)
                attacker.Alliance = Session.Instance.Alliances.PopulateFromTO(resultTo.attackerAlliance, addIfNotExist: true);
            if (resultTo.defenderAlliance != null)
                defender.Alliance = Session.Instance.Alliances.PopulateFromTO(resultTo.defenderAlliance, addIfNotExist: true);
        }

        DefenceRewards.Add(ResourceType.Honour, resultTo.defenderHonourChange);
        Factory = typeof(BattleEntityFactory);

        Raidable = resultTo.raidable;
        // The start time is the result timestamp minus the battle's duration in milliseconds. For
        // example, a timestamp of 1,000,000 with 90 seconds taken gives 910,000.
        StartingServerTimeStamp = (long)(resultTo.timestamp - ConfigUtils.GetTimeTaken(resultTo, false).TotalMilliseconds);
        
        // A defender profile is created when none exists, so the troop levels passed in have a
        // place to load into.
        if (defender.Profile == null) defender.Profile = new PlayerProfile();
        defender.Profile.Troops.PopulateFromTroopsTO(troops);

        var replayTo = resultTo.replay;
        if (replayTo != null && replayTo.troops != null)
        {
            // Creates one TroopShuttle per distinct known shuttle template, numbered in first-seen
            // order. Troops with shuttle ids A, B, A give shuttle A at 0 and B at 1. Ids with no
            // template are skipped and use no index, and without replay troops the base list is
            // kept.
            var index = 0;
            var shuttlesUsed = new List<ShuttleTemplate>();
            Shuttles = new List<TroopShuttle>();
            foreach (var t in replayTo.troops)
            {
                var templ = Config.Shared.GetShuttleTemplateById(t.shuttleId);
                if (templ != null)
                {
                    if (!shuttlesUsed.Contains(templ))
                    {
                        shuttlesUsed.Add(templ);
                        Shuttles.Add(new TroopShuttle(templ, index));
                        index++;
                    }
                }
            }
        }
    }

    public override WorldType GetWorldType()
    {
        return WorldType.ReplayWorldType;
    }

    public override void AttachWorldComponents(TileWorld world)
    {
        // Base components are added first. The replay then adds attacker state from the recorded
        // setup, a BattleDirector, the input provider that plays back the recorded inputs, and an
        // InputRecorder.
        base.AttachWorldComponents(world);

        var attacker = new WorldAttackerState();
        world.Add(attacker);
        
        if (resultTo != null)
        {
            attacker.PopulateFromSetupTo(resultTo.replay);
        }

        
        world.Add(new BattleDirector());
        var inp = new ReplayInputProvider();
        inp.PopulateFromTO(resultTo.replay.inputs);
        world.Add(inp);

        world.Add(new InputRecorder());
    }

    public override void GetRequiredAssetBundles(List<string> assetBundleNames)
    {
        base.GetRequiredAssetBundles(assetBundleNames);

        {
            Action<FactionConfig,TroopTemplate> funcAddTroopCanvasAssetBundle = (faction,troopTemplate) =>
            {
                if (troopTemplate != null)
                    TroopUtils.GetCanvasAssetBundles(troopTemplate, faction, assetBundleNames);
            };

            // The faction of Players[1], the attacker slot, is used for every troop bundle. It
            // stays null when there are fewer than two players or that player has no faction.
            FactionConfig defaultFaction = null; 
            if (Players.Count > 1 && Players[1] != null && Players[1].Faction != null)
            {
                defaultFaction = Players[1].Faction.Faction;
            }
            // Bundles are gathered from shuttle troops, from available troops and from every troop
            // deployed in the recorded inputs, skipping null or unknown troops.
            foreach (var shuttle in this.Shuttles)
            {
                if (shuttle != null)
                    TroopUtils.GetCanvasAssetBundles(shuttle.GetTroops(), defaultFaction, assetBundleNames);
            }

            foreach (var t in this.TroopsAvailable)
                funcAddTroopCanvasAssetBundle(defaultFaction, t);

            if (resultTo != null && resultTo.replay != null)
            {
                var replay = resultTo.replay;
                foreach (var i in replay.inputs)
                {
                    if (i.type == PlayerInputTO.Type.DeployTroop && i.deployTroop != null)
                    {
                        var troop = Config.Shared.GetTroopById(i.deployTroop.troopId);
                        if (troop != null)
                            funcAddTroopCanvasAssetBundle(defaultFaction, troop);
                    }
                }
            }
        }
    }

    public override void CopyTo(WorldSetup target)
    {
        base.CopyTo(target);
        // The callbacks carry over only when the target is also a replay setup; any other target
        // gets just the base fields.
        if (target is ReplayWorldSetup)
        {
            var othersetup = target as ReplayWorldSetup;
            othersetup.CancelledReplayOverride = this.CancelledReplayOverride;
            othersetup.EndedReplayOverride = this.EndedReplayOverride;
        }
    }
    
    public override TroopTemplate[] GetOffensiveTroops()
    {
        // Yields one entry per recorded deploy input, so a troop deployed three times appears
        // three times. The base version reads the shuttles instead.
        var inputs = resultTo.replay.inputs;
        return inputs.Where(i => i.deployTroop != null).Select(i => Config.Shared.GetTroopById(i.deployTroop.troopId)).ToArray();
    }

    public override TroopSubViewComponent.AnimatorControllerType GetTroopsAnimatorControllerType()
    {
        return TroopSubViewComponent.AnimatorControllerType.Battle;
    }

    public override string GetLoadingString()
    {
        return IsUserAttackedReplay
            ? Lang.Tran("loading-replay-defensive","Replaying historical defense archive")
            : Lang.Tran("loading-replay-offensive","Replaying historical archive");
    }

    public override bool IsOriginalBattleOrReplay()
    {
        return true;
    }
    
    static private int ValidatorRequestNumber = 0;
}

/// <summary>
/// Identifies one stored replay by the attacking Clide, the replay id and the battle type.
/// </summary>
public class BattleReplayId
{
    public string AttackClide;
    public string ReplayId;
    public BattleType battleType;
}
