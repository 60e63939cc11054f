/*
 * Configures a battle world from the signed-in user's profile. The constructor picks the battle
 * entity factory and session type, copies the user's unlocked troops, owned boosts and shuttles,
 * swaps out troops that are not available for battle and, when filling is allowed, tops each
 * shuttle up with the highest-level troop it can find. When the world is built,
 * AttachWorldComponents adds the attacker state, restored from PreviousProgress when set, plus the
 * battle director and input components. GetRequiredAssetBundles adds canvas bundles for shuttle
 * troops. SetPrototype replaces troops and shuttles with a prototype config, and
 * PopulateRewardsForBattleZone adds the battle zone's rewards to the winning rewards.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public class BattleWorldSetup : WorldSetup
{
    /// <summary>
    /// When non-null, AttachWorldComponents copies this into the new WorldAttackerState so the
    /// battle resumes from it.
    /// </summary>
    public BattleReplayTO PreviousProgress;
    public bool IsRestoredBattle;
    /// <summary>
    /// True by default; WorldSession's battle tasks show the pre-battle screen only when this is
    /// set, and pick the HUD and intro path by it.
    /// </summary>
    public bool BattleIntro = true;

    public BattleWorldSetup(VillageLayout layout, List<WorldPlayerInfo> players = null)
        :
            base(layout, players)
    {
        this.Factory = typeof(BattleEntityFactory);
        this.WorldSession = typeof(BattleWorldSession);

        this.CanUseBoosts = true;
        this.ShowManaTargetOverlays = true;
        this.GetTroopsFromUser = true;

        // Read from the Session singleton, so a profile must already be loaded before any battle
        // setup is constructed.
        UserProfile rootUp = Session.Instance.Profile;

        this.TroopsAvailable = rootUp.Troops.GetTroopsUnlocked();
        this.BoostsAvailable = rootUp.Boosts.GetOwnedBoosts();

        this.Shuttles = rootUp.Troops.GetShuttles();

        foreach (var shuttle in this.Shuttles)
        {
            var shuttleTroops                = shuttle.GetTroops();
            // Unavailable troops are gathered during the scan and swapped in a separate loop, so
            // no swap runs while shuttleTroops is being enumerated.
            var troopsToSwapOut = new List<TroopTemplate>();
            foreach (var troop in shuttleTroops)
            {
                if (!rootUp.Troops.IsAvailableForBattle(troop))
                {
                    troopsToSwapOut.Add(troop);
                }
            }
            
            foreach (var troop in troopsToSwapOut)
            {
                shuttle.SwapOutUnavailableTroop(troop, rootUp.Troops, this.Shuttles);
            }
            
            // Only fill if we should
            bool shouldFill = TroopShuttle.ShouldFillShuttles();
            if (shouldFill)
            {
                // While the shuttle is not full
                // And we can find a troop to put in
                // Put one in and keep going
                while (!shuttle.IsFull())
                {
                    // Ends when the shuttle is full or no candidate is left; with 4 slots and only
                    // 2 eligible troops, two are added and the null result hits the break.
                    var toSwapIn = shuttle.FindHighestLevelAvailableTroop(rootUp.Troops, this.Shuttles);
                    if (toSwapIn != null)
                    {
                        var techLvl = rootUp.Troops.GetTechniqueLevelForTemplate(toSwapIn);
                        shuttle.AddTroop(toSwapIn, techLvl);
                        
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }
    }

    public override WorldType GetWorldType()
    {
        return WorldType.BattleWorldType;
    }

    public void PopulateRewardsForBattleZone()
    {
        // The as-cast yields null for any profile that is not a UserProfile; Rewards is created
        // before that early return, so callers always get a non-null Rewards.
        UserProfile attackerProfile = Attacker.Profile as UserProfile;
        if (Rewards == null)
        {
            this.Rewards = new BattleSetupRewards();
        }

        if (attackerProfile == null)
        {
            return;
        }

        if (Rewards.WinningRewards == null)
        {
            Rewards.WinningRewards = new List<BaseReward>();
        }

        if (this.battleZone != null)
        {
            // Appends without clearing, so a second call adds the zone's rewards again.
            Rewards.WinningRewards.AddRange(this.battleZone.rewards);
        }
    }

    public override void AttachWorldComponents(TileWorld world)
    {
        base.AttachWorldComponents(world);

        WorldAttackerState state = new WorldAttackerState();
        world.Add(state);

        if (this.PreviousProgress != null)
        {
            // The state is added to the world first and filled afterwards.
            state.PopulateFromSetupTo(this.PreviousProgress);
        }

        world.Add(new BattleDirector());
        world.Add(new InputRecorder());
        world.Add(new UnityInputProvider());
    }

    public override void GetRequiredAssetBundles(List<string> assetBundleNames)
    {
        base.GetRequiredAssetBundles(assetBundleNames);

        foreach (TroopShuttle ts in Shuttles)
        {
            if (ts != null)
            {
                // Players[1] is taken as the enemy; if it has no faction, the rival of
                // Players[0]'s faction is used, so at least two players are needed here.
                WorldPlayerInfo enemyPlayer = Players[1];
                FactionConfig faction = enemyPlayer.Faction == null ? Players[0].Faction.Faction.rivalFaction : enemyPlayer.Faction.Faction;
                TroopUtils.GetCanvasAssetBundles(ts.GetTroops(), faction, assetBundleNames);
            }
        }
    }

    public void SetPrototype(PrototypeConfig proto)
    {
        Logger.InfoCh("config", "Using prototype config: ", proto);
        // With an empty troop list, the prototype leaves the current troops and shuttles
        // untouched.
        if (proto.troops.Length > 0)
        {
            this.TroopsAvailable = new List<TroopTemplate>();
            this.Shuttles = new List<TroopShuttle>();

            foreach (TroopTemplate template in proto.troops)
            {
                TroopsAvailable.Add(template);
            }

            // Pool of troops not yet placed; each template goes into at most one shuttle slot.
            List<TroopTemplate> unused = new List<TroopTemplate>();
            unused.AddRange(TroopsAvailable);

            int i = 0;
            foreach (ShuttleTemplate shuttle in proto.shuttles)
            {
                TroopShuttle v = new TroopShuttle(shuttle, i);
                i++;
                System.Random R = new System.Random();

                // Stops at the slot count or when the pool runs out; with 5 troops and two 3-slot
                // shuttles, the first gets 3 random troops and the second the remaining 2.
                for (int j = 0; j < v.template.numSlots && unused.Count > 0 ; ++j)
                {
                    int index = R.Next(0, unused.Count);

                    v.AddTroop(unused[index]);

                    unused.RemoveAt(index);
                }

                Shuttles.Add(v);
            }
        }
    }

    public override TroopSubViewComponent.AnimatorControllerType GetTroopsAnimatorControllerType()
    {
        return TroopSubViewComponent.AnimatorControllerType.Battle;
    }

    public override bool IsOriginalBattleOrReplay()
    {
        return true;
    }
}
