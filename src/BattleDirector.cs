/*
 * Runs one battle in a tile world. Owner events tally the mana and hit points of defensive
 * buildings that were added and destroyed, record deployed attacker troops and collect stolen
 * resources. A stage machine moves from NotStarted through Started to Finished. Each Tick spawns
 * the first deploy shuttle. While Started, it accumulates time, counts down an end delay while a
 * finish condition holds, spawns reinforcement shuttles once enough destruction is done, and plays
 * a staged destruction after the castle falls. Endings are queued as an end input on the
 * InputProvider, and OnEndedInput then finishes the stage and pauses the world.
 */
using UnityEngine;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public class BattleDirector : TileWorldComponent
{
    /// <summary>
    /// Starts at NotStarted and is changed only through SetStage, which also updates the context
    /// and raises StageChanged.
    /// </summary>
    public BattleDirectorStage Stage { get; private set; }
    public float TimeSinceStart { get; private set; }
    public float TimeGiven { get; private set; }
    /// <summary>
    /// Sum of the mana of every defensive building added; GetDestructionDonePercent divides
    /// DestructionDone by it.
    /// </summary>
    public int DestructionAvaviable { get; private set; }
    public int DestructionDone { get; private set; }
    /// <summary>
    /// Seconds that some finish condition has held without a break; reset to 0 when none holds, and
    /// reaching GameFeatures Battle_EndDelay ends the battle.
    /// </summary>
    public float TimeSincePotentialFinish { get; private set; }
    public bool IsRestoring;
    public bool AttackerWon;
    public bool UserRetreated;
    public BattleSaveState SaveState;
    /// <summary>
    /// Set by RecalculateLoseIfNoTroops once every troop in the counted shuttles has a deployed
    /// entity; only then does an empty offensive side start the finish countdown.
    /// </summary>
    public bool LoseIfNoTroops = false;
    public List<string> DeployableClassIds { get; private set; }


    public readonly StoredResources StolenResources = new StoredResources();

    private WorldAttackerState attackerState;
    /// <summary>
    /// True when the defender is the setup's user player, or when a profile exists and the
    /// defender's Clide matches it while the attacker's does not, which excludes a battle where
    /// both sides carry the user's Clide.
    /// </summary>
    public bool UserOnDefense
    {
        get
        {
            return Setup.Defender == Setup.UserPlayer ||
                    (UserProfile.Current != null && Setup.Defender.Clide == UserProfile.Current.Clide &&
                        (Setup.Attacker.Clide != UserProfile.Current.Clide));
        }
    }
    /// <summary>
    /// Mirror of UserOnDefense: the attacker must carry the profile's Clide and the defender must
    /// not.
    /// </summary>
    public bool UserOnAttack
    {
        get
        {
            return Setup.Attacker == Setup.UserPlayer ||
                (UserProfile.Current != null && Setup.Defender.Clide != UserProfile.Current.Clide && Setup.Attacker.Clide == UserProfile.Current.Clide);
        }
    }
    /// <summary>
    /// Returns null until the battle is finished. Owner 0 is returned when the attacker won and
    /// owner 1 otherwise.
    /// </summary>
    public EntityOwner GetLoserEntityOwner()
    {
        EntityOwner user = null;

        if (this.Stage == BattleDirectorStage.Finished)
        {
            if (this.AttackerWon)
            {
                user = Owners.GetOwner(0);
            }
            else
            {
                user = Owners.GetOwner(1);
            }
        }
        return user;
    }

    /// <summary>
    /// Returns null until the battle is finished. This maps AttackerWon to owner 1 and a defender
    /// win to owner 0.
    /// </summary>
    public EntityOwner GetWinnerEntityOwner()
    {
        EntityOwner user = null;

        if (this.Stage == BattleDirectorStage.Finished)
        {
            if (this.AttackerWon)
            {
                user = Owners.GetOwner(1);
            }
            else
            {
                user = Owners.GetOwner(0);
            }
        }
        return user;
    }
    /// <summary>
    /// Returns false until the battle is finished or when there is no profile. It checks the
    /// winner's Clide first, then the loser's Clide, and falls back to comparing the winner's
    /// faction with the profile's faction. For example, if neither side's player info matches and
    /// the winner's faction equals the profile faction, the result is true.
    /// </summary>
    public bool DidUserOrAllyWin()
    {
        bool usrWon = false;
        var winner = GetWinnerEntityOwner();
        if(winner != null && Session.HasProfile)
        {
            UserProfile profile = Session.Instance.Profile;
            if (winner.PlayerInfo != null && winner.PlayerInfo.Clide == profile.Clide)
            {
                usrWon = true;
            }
            else
            {
                var loser = GetLoserEntityOwner();
                if (loser != null && loser.PlayerInfo != null && loser.PlayerInfo.Clide == profile.Clide)
                {
                    usrWon = false;
                }
                else
                {
                    usrWon = winner.Faction == profile.Faction.Faction;
                }
            }
        }
        return usrWon;
    }
    /// <summary>
    /// Picks the winning side from AttackerWon and asks whether the user is on it; unlike
    /// DidUserOrAllyWin it does not check Stage.
    /// </summary>
    public bool UserWon { get { return AttackerWon ? UserOnAttack : UserOnDefense; } }

    public event System.Action<BattleDirectorStage> StageChanged;
    public event System.Action OnRetreat;
    public event System.Action OnCastleDestroyed;
    public event System.Action OnDeployableClassIdsSet;


    /// <summary>
    /// A secondsGiven of 0 or less falls back to Config.WorldConfig.battleSecondsGiven, so 0 uses
    /// the config value and 90 uses 90.
    /// </summary>
    public BattleDirector(float secondsGiven = 0)
    {
        Stage = BattleDirectorStage.NotStarted;
        this.TimeGiven = secondsGiven > 0 ? secondsGiven : Config.WorldConfig.battleSecondsGiven;
    }

    public override void SetWorld(TileWorld world)
    {
        base.SetWorld(world);

        // Cached for the reinforcement shuttle checks in TickStarted and HasReinforcements.
        this.attackerState = world.FindComponent<WorldAttackerState>();

        world.DefensiveOwner.OwnedEntityAdded += DefensiveEntityAdded;
        world.OffensiveOwner.OwnedEntityAdded += OffensiveEntityAdded;
        world.DefensiveOwner.OwnedEntityRemoved += DefensiveEntityRemoved;
        world.OffensiveOwner.ResourceGained += HandleResourceGained;

        world.InputProcessor.OnPreProcess += HandleOnInput;
    }

    /// <summary>
    /// Subscribed to the input processor's pre-process step, so an Ended input during NotStarted
    /// starts the battle before the input itself is processed.
    /// </summary>
    void HandleOnInput(PlayerInputTO input) {
        if (this.Stage == BattleDirectorStage.NotStarted && input.type == PlayerInputTO.Type.Ended) {
            //Try to start the battle on first play input
            SetStage(BattleDirectorStage.Started);
        }
    }

    public InBattleContext Context = null;
    public bool StartImmediately = false;

    /// <summary>
    /// Creates the context once, seeded with the current stage, and pushes it onto the session
    /// context stack; SetStage keeps its stage in sync afterwards.
    /// </summary>
    public override void OnPromotedToPrimaryWorld()
    {
        if (this.Context == null)
        {
            var newContext = new InBattleContext(Config.Root);
            newContext.inBattleStage = Stage;
            newContext.draggingDeploy = BattleDraggingState.NotDragging;
            this.Context = newContext;
        }
        Session.Instance.Context.PushContext(Context);
    }

    /// <summary>
    /// Re-pushes the same Context after changing its dragging state; false selects spaceship
    /// dragging.
    /// </summary>
    public void DraggingSpellChange(bool draggingSpell) {
        this.Context.draggingDeploy = (draggingSpell) ? BattleDraggingState.SpellDragging : BattleDraggingState.SpaceShipDragging;
        Session.Instance.Context.PushContext(Context);
    }

    /// <summary>
    /// The context is removed only while the Session still exists, but it is cleared either way, so
    /// the next promotion builds a fresh one seeded with the current stage.
    /// </summary>
    public override void OnDemotedFromPrimaryWorld()
    {
        if (this.Context != null && Session.Exists)
        {
            Session.Instance.Context.RemoveContext(Context);
        }
        this.Context = null;
    }

    /// <summary>
    /// Only buildings count. Hit points join the reinforcement total only before the start, so
    /// buildings added later do not raise that denominator.
    /// </summary>
    void DefensiveEntityAdded(TileEntity entity) {
        if (entity.Template is BuildingTemplate)
        {
            var teb = entity.TemplateAsBuilding;

            DestructionAvaviable += teb.mana;

            if (this.Stage == BattleDirectorStage.NotStarted)
            {
                reinforcementBuildingDestructionAvailable += teb.hp;
            }
        }
    }

    bool hasDeployedTroop;
    TileEntity initialShuttle = null;
    ShuttleNavigation initialShuttleNavigation = null;

    bool reinforcementsWereActive = false;

    /// <summary>
    /// Hit points of defensive buildings added before the start and of every destroyed building;
    /// their ratio is the destruction part of GetReinforcementHealthTakenProgress.
    /// </summary>
    float reinforcementBuildingDestructionAvailable = 0.0f;
    float reinforcementBuildingDestructionDone = 0.0f;

    /// <summary>
    /// Null until the first troop entity with a non-negative Id arrives; both recalculations treat
    /// null as nothing deployed.
    /// </summary>
    List<TileEntity> deployedTroops;
    private bool allTroopsDeployed;

    /// <summary>
    /// Troop entities with a negative Id are not recorded, but they still trigger both
    /// recalculations.
    /// </summary>
    void OffensiveEntityAdded(TileEntity entity) {
        if (entity.Template is TroopTemplate) {
            if (entity.Id >= 0) {
                if (deployedTroops == null) {
                    deployedTroops = new List<TileEntity>();
                }

                deployedTroops.Add(entity);
            }

            RecalculateLoseIfNoTroops();
            RecalculateHasDeployedAll();
        }
    }

    /// <summary>
    /// Leaves LoseIfNoTroops unchanged while nothing is deployed. Shuttles after the first count
    /// only once reinforcements are available. Troops are matched by template, so if shuttle 0
    /// holds A and B and only A is deployed, the result is false; once B is deployed it becomes
    /// true. TickStarted calls this again when reinforcements arrive, so their troops are then
    /// required.
    /// </summary>
    private void RecalculateLoseIfNoTroops()
    {
        if (this.deployedTroops != null)
        {
            LoseIfNoTroops = true;

            if (World != null && World.AttackerState != null && World.AttackerState.Shuttles != null)
            {
                for (int shuttleIdx = 0; shuttleIdx < World.AttackerState.Shuttles.Count; ++shuttleIdx)
                {
                    if (shuttleIdx > 0 && !AreReinforcementsAvailable())
                    {
                        continue;
                    }

                    var shuttle = World.AttackerState.Shuttles[shuttleIdx];

                    foreach (var troop in shuttle.GetTroops())
                    {
                        bool foundDeployedTroop = false;
                        foreach (var deployedTroop in this.deployedTroops)
                        {
                            if (deployedTroop.TemplateAsTroop == troop)
                            {
                                foundDeployedTroop = true;
                                break;
                            }
                        }
                        if (!foundDeployedTroop)
                        {
                            LoseIfNoTroops = false;
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Cached value, refreshed only when an offensive troop entity is added.
    /// </summary>
    public bool AreAllTroopsDeployed()
    {
        return this.allTroopsDeployed;
    }

    private void RecalculateHasDeployedAll()
    {
        allTroopsDeployed = CheckAreAllTroopsDeployed();
    }

    /// <summary>
    /// Uses the same template matching as RecalculateLoseIfNoTroops but counts every shuttle,
    /// reinforcements included, whether available or not. Returns false while nothing is deployed
    /// and true when there is no shuttle data.
    /// </summary>
    private bool CheckAreAllTroopsDeployed()
    {
        if (this.deployedTroops == null)
        {
            return false;
        }

        if (World != null && World.AttackerState != null && World.AttackerState.Shuttles != null)
        {
            for (int shuttleIdx = 0; shuttleIdx < World.AttackerState.Shuttles.Count; ++shuttleIdx)
            {
                var shuttle = World.AttackerState.Shuttles[shuttleIdx];

                foreach (var troop in shuttle.GetTroops())
                {
                    bool foundDeployedTroop = false;
                    foreach (var deployedTroop in this.deployedTroops)
                    {
                        if (deployedTroop.TemplateAsTroop == troop)
                        {
                            foundDeployedTroop = true;
                            break;
                        }
                    }
                    if (!foundDeployedTroop)
                    {
                        return false;
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Filled once when the castle falls and ordered farthest to nearest; TickStagedDestruction
    /// takes entries from the end.
    /// </summary>
    List<TileEntity> entitiesStagedForDestruction = new List<TileEntity>();
    /// <summary>
    /// MaxValue makes the first staged tick exceed the interval, so the first entity dies at once.
    /// </summary>
    float secondsSinceLastStagedDestruction = float.MaxValue;

    /// <summary>
    /// The castle is found by its "castle" tag. With WinFromCastleDestroy set, every entity gets a
    /// busy locker, the attacker wins and troops celebrate. Then alive, non-wall defensive troops
    /// and buildings are staged for destruction.
    /// </summary>
    void DefensiveEntityRemoved(TileEntity entity) {
        if (entity.Template is BuildingTemplate) {
            BuildingTemplate template = (BuildingTemplate)entity.Template;
            if (ArrayUtils.Contains(EntityTemplateCommonUtils.GetTags(template), "castle")) {
                if (WinFromCastleDestroy) {
                    World.Entities.ForEachEntity((e) => {
                        e.Status.AddBusyLocker(e.Status);
                        return true;
                    });

                    TileEntity castle = entity;

                    AttackerWon = true;
                    TriggerCelebrate();

                    playingStagedDestruction = true;
                    stagedDestructionInterval = Config.Shared.battleConfig.stagedDestructionInterval;
                    ForEachEntityEligibleForStagedDestruction((TileEntity a) =>
                    {
                        entitiesStagedForDestruction.Add(a);
                        return true;
                    });
                    // The comparator returns the squared distance of r minus that of l, truncated
                    // to int, so the order is descending. With l at squared distance 4 and r at 9
                    // it returns 5, placing l after r.
                    entitiesStagedForDestruction.Sort( (TileEntity l, TileEntity r) =>
                    {
                        var lhToCastle = (castle.ViewPosition - r.ViewPosition);
                        var rhToCastle = (castle.ViewPosition - l.ViewPosition);

                        return (int)(lhToCastle.sqrMagnitude - rhToCastle.sqrMagnitude);
                    });
                }

                if (this.OnCastleDestroyed != null)
                {
                    this.OnCastleDestroyed();
                }
            }
            // Only positive mana counts toward DestructionDone, while hit points always add to the
            // reinforcement progress.
            if (template.mana > 0) {
                DestructionDone += template.mana;
            }
            reinforcementBuildingDestructionDone += template.hp;
            // Only destroyed buildings with a positive threat are logged.
            if (entity.Status.Threat > 0)
            {
                World.WorldSession.RecordLog("BD {0}", template.id);
            }
        }
    }

    private void HandleResourceGained(ResourceType type, int amount) {
        StolenResources.Add(type, amount);
    }

    /// <summary>
    /// When false, losing the castle neither wins the battle nor lets zero building mana start the
    /// finish countdown.
    /// </summary>
    public bool WinFromCastleDestroy = true;

    public List<TroopLevelTO> PreBattleTroopLevels = new List<TroopLevelTO>();

    /// <summary>
    /// The initial shuttle comes from the first setup shuttle and is retried each tick until no
    /// dialog is open and the spawn succeeds. Its approach duration is overridden, and reaching
    /// HoldingPositionToLand starts the battle.
    /// </summary>
    public override void Tick(float deltaTime) {
        base.Tick(deltaTime);

        if (initialShuttle == null && !RootUI.Instance.HasDialog && World.Setup.Shuttles.Count > 0) {
            TroopShuttle shuttle = World.Setup.Shuttles[0];
            if (initialShuttle == null) {
                initialShuttle = SpawnDeployShuttle(shuttle);
                if (initialShuttle != null) {
                    initialShuttleNavigation = initialShuttle.FindComponent<ShuttleNavigation>();
                    initialShuttleNavigation.OverrideStateDuration(World.Setup.CanvasLayout.initialApproachDuration);
                    initialShuttleNavigation.StateChanged += HandleShuttleStateChange;
                }
            }
        }

        switch (Stage) {
            case BattleDirectorStage.NotStarted: TickNotStarted(); break;
            case BattleDirectorStage.Started: TickStarted(deltaTime); break;
            case BattleDirectorStage.Finished: break;
        }
    }

    bool playingStagedDestruction;
    int lastRecordedSeconds = 0;

    bool hasTriggeredCelebrate;

    /// <summary>
    /// Acts only after the attacker has won. It kills one staged entity per interval, taken from
    /// the end of the list so those nearest the castle go first. An entity already dead is just
    /// dropped but still uses up its interval.
    /// </summary>
    void TickStagedDestruction(float deltaTime)
    {
        if (AttackerWon)
        {
            secondsSinceLastStagedDestruction += deltaTime;
            if (secondsSinceLastStagedDestruction > stagedDestructionInterval)
            {
                if (entitiesStagedForDestruction.Count > 0)
                {
                    int idx = entitiesStagedForDestruction.Count - 1;
                    TileEntity e = entitiesStagedForDestruction[idx];
                    if (e.Status.Alive)
                    {
                        e.Status.SetHealth(0);
                    }

                    entitiesStagedForDestruction.RemoveAt(idx);
                }

                secondsSinceLastStagedDestruction = 0;
            }
        }
    }

    /// <summary>
    /// Passes troops and buildings that are defensive, alive and not walls to the callback and
    /// hands its result back to ForEachEntity; every other entity returns true.
    /// </summary>
    void ForEachEntityEligibleForStagedDestruction(System.Func<TileEntity, bool> callback)
    {
        World.Entities.ForEachEntity((TileEntity e) =>
        {
            if (e.TemplateAsTroop != null || e.TemplateAsBuilding != null)
            {
                if (e.Owner == World.DefensiveOwner && e.Status.Alive && (!e.IsWall()))
                {
                    return callback(e);
                }
            }
            return true;
        });
    }

    private void HandleShuttleStateChange(ShuttleNavigation.State shuttleState) {
        if (Stage == BattleDirectorStage.NotStarted && shuttleState == ShuttleNavigation.State.HoldingPositionToLand) {
            SetStage(BattleDirectorStage.Started);
        }
    }

    /// <summary>
    /// The flag is set before the end input is queued so that OnEndedInput raises OnRetreat.
    /// </summary>
    public void Retreat() {
        TileLogger.Log(()=> { return "Retreat"; });
        UserRetreated = true;
        AddEndInput();
    }

    /// <summary>
    /// Clamped at zero, so with TimeGiven 180 and TimeSinceStart 185 the result is 0.
    /// </summary>
    public float TimeRemaining { get { return Mathf.Max(0, TimeGiven - TimeSinceStart); } }

    /// <summary>
    /// The time limit counts only after the start and only when the setup shows a result screen.
    /// </summary>
    public bool ShouldCareAboutTime() { return Stage != BattleDirectorStage.NotStarted && World.Setup.ShowResultScreen; }

    /// <summary>
    /// Removes every offensive entity and returns to NotStarted. TimeSinceStart is kept, so the
    /// extra time is added on top of the elapsed time: with 150 seconds elapsed and 30 extra,
    /// TimeGiven becomes 180.
    /// </summary>
    public void ResetBattle(float extraTimeGiven)
    {
        EntityOwner ownerToRemove = World.OffensiveOwner;
        foreach (TileEntity entity in World.Entities.Entities)
        {
            if (entity.Owner == ownerToRemove)
            {
                entity.Remove();
            }
        }
        SetStage(BattleDirectorStage.NotStarted);
        this.TimeGiven = this.TimeSinceStart + extraTimeGiven;
    }


    void TickNotStarted() {
        return;
    }

    void TickStarted(float deltaTime) {
        TimeSinceStart += deltaTime;

        TickStagedDestruction(deltaTime);

        int newSeconds = Mathf.FloorToInt(TimeSinceStart);

        // Logs at 10, 15, 20 and so on; lastRecordedSeconds stops repeated logs when several
        // frames fall in the same second.
        if (newSeconds >= 10 && newSeconds % 5 == 0 && lastRecordedSeconds != newSeconds)
        {
            lastRecordedSeconds = newSeconds;
            World.WorldSession.RecordLog("T" + newSeconds);
        }

        int buildingMana = World.DefensiveOwner.BuildingsMana;

        // The finish countdown is frozen while staged destruction still has entities left, so the
        // battle cannot end in the middle of the sequence.
        if (!playingStagedDestruction || entitiesStagedForDestruction.Count == 0) {
            if (buildingMana <= 0 && WinFromCastleDestroy) {
                TimeSincePotentialFinish += deltaTime;
            }
            else if (World.OffensiveOwner.TroopCount <= 0 && LoseIfNoTroops) {
                TimeSincePotentialFinish += deltaTime;
            }
            else if (Setup.Defender == Setup.UserPlayer && World.OffensiveOwner.TroopCount == 0) {
                TimeSincePotentialFinish += deltaTime;
            }
            else {
                TimeSincePotentialFinish = 0;
            }
        }

        bool timesUp = ShouldCareAboutTime() && TimeRemaining <= 0;

        // Checked on every tick while Started; the stage changes only when OnEndedInput handles
        // the queued input.
        if (timesUp || TimeSincePotentialFinish >= GameFeatures.Instance.Battle_EndDelay) {
            TileLogger.Log(() =>{ return "Ended!"; });
            AddEndInput();
        }

        // Runs once per battle: reinforcement shuttles that still have troops are spawned, the
        // flag is set even if none spawn, and the lose rule is recalculated to include them.
        if (!reinforcementsWereActive && AreReinforcementsAvailable()) {
            if (attackerState.Shuttles != null && attackerState.Shuttles.Count > 1) {
                // First troop vessel is the one already approaching, its troops are already deployed. The rest is here only.
                foreach (TroopShuttle sle in attackerState.Shuttles) {
                    if (sle.IsReinforcements() && sle.GetTroopCount() > 0) {
                        SpawnDeployShuttle(sle);
                    }
                }
            }
            reinforcementsWereActive = true;
            RecalculateLoseIfNoTroops();
        }
    }

    /// <summary>
    /// True while any finish condition is counting toward the end delay.
    /// </summary>
    public bool FinishImminent { get { return this.TimeSincePotentialFinish > 0; } }

    bool HasManaToCastOnBuildings()
    {
        return false;
    }

    /// <summary>
    /// Guarded so that troops start celebrating only once; it calls CelebrateEndOfBattle and fires
    /// the Victory and Celebrate animation events on every offensive troop.
    /// </summary>
    void TriggerCelebrate()
    {
        if (hasTriggeredCelebrate)
        {
            return;
        }
        hasTriggeredCelebrate = true;

        EntityOwner owner = World.OffensiveOwner;
        World.Entities.ForEachEntity((TileEntity entity) =>
        {
            if (entity.TemplateAsTroop != null && entity.Owner == owner)
            {
                if (entity.Navigation != null)
                {
                    entity.Navigation.CelebrateEndOfBattle();
                }
                entity.TriggerAnimationEvent("Victory");
                entity.TriggerAnimationEvent("Celebrate");
            }
            return true;
        });
    }

    private void AddEndInput() {
        var provider = World.FindComponent<InputProvider>();
        provider.AddBattleEnded();
    }

    /// <summary>
    /// Ignored once finished, so repeated end inputs have no effect. OnRetreat fires before the
    /// stage change, and the world is paused after it.
    /// </summary>
    public void OnEndedInput() {
        if (Stage != BattleDirectorStage.Finished) {
            if (UserRetreated && this.OnRetreat != null) {
                this.OnRetreat();
            }
            SetStage(BattleDirectorStage.Finished);
            World.Paused = true;
        }
    }

    /// <summary>
    /// Truncates toward zero: 37 done out of 120 available gives 30.83, returned as 30.
    /// </summary>
    public int GetDestructionDonePercent() {
        return (int)(DestructionDone/(float)DestructionAvaviable*100.0f);
    }

    /// <summary>
    /// Does nothing when the stage is unchanged. On Started it appends each offensive troop's xp
    /// from the profile to PreBattleTroopLevels, which is never cleared, so a restart after
    /// ResetBattle appends again. On Finished it marks the session as returning from battle.
    /// StageChanged is raised last, after the world game event.
    /// </summary>
    private void SetStage(BattleDirectorStage targetStage) {
        if (Stage != targetStage) {
            TileLogger.Log(()=> { return "Battle stage " + Stage + " -> " + targetStage; });
            Stage = targetStage;
            if (Context != null)
            {
                this.Context.inBattleStage = targetStage;
                Session.Instance.Context.InvalidateContext();
            }

            if ( targetStage == BattleDirectorStage.Started )
            {
                TroopLevelTO tempLevel;

                foreach (var troopTemp in this.Setup.GetOffensiveTroops())
                {
                    TroopLevelTO troop = Session.Instance.Profile.Troops.GetTroopLevelByTroopId(troopTemp.id, true, true);
                    tempLevel = new TroopLevelTO() { troopId = troop.troopId, xp = troop.xp };
                    this.PreBattleTroopLevels.Add(tempLevel);
                }
                World.Triggers.TriggerGameEvent(WorldGameEventType.BattleInProgress);
            }
            else if (targetStage == BattleDirectorStage.Finished)
            {
                if(Session.HasProfile)
                {
                    Session.Instance.SetReturningFromBattleMap();
                }
                World.Triggers.TriggerGameEvent(WorldGameEventType.BattleFinished);
            }

            if (StageChanged != null) {
                StageChanged(targetStage);
            }
        }
    }

    /// <summary>
    /// Reuses an existing shuttle entity for the template without touching its state. Only a newly
    /// created one is sent toward the holding position. Returns null when the template is null and
    /// no shuttle is found.
    /// </summary>
    public TileEntity SpawnDeployShuttle(TroopShuttle shuttle) {
        TileEntity shuttleEntity = World.Entities.FindShuttle(shuttle.template);
        if (shuttleEntity == null && shuttle.template != null) {
            shuttleEntity = World.Entities.CreateShuttle(shuttle.template, World.OffensiveOwner);
            if (shuttleEntity != null) {
                var nav = shuttleEntity.FindComponent<ShuttleNavigation>();
                nav.SetState(ShuttleNavigation.State.EnteringToHoldingPosition);
            }
        }
        return shuttleEntity;
    }

    float stagedDestructionInterval;

    /// <summary>
    /// Uses health-taken progress when both damage coefficients are nonzero, otherwise the
    /// destruction percent relative to the required percent. A value of 1 or more matches the test
    /// in AreReinforcementsAvailable.
    /// </summary>
    public float GetReinforcementAvailableProgress() {
        if (Config.Shared.battleConfig.reinforcementAtkDmgCoef != 0.0f &&
                Config.Shared.battleConfig.reinforcementDefDmgCoef != 0.0f) {
            return GetReinforcementHealthTakenProgress() / ((float) 1);
        } else {
            return GetDestructionDonePercent() / Config.Shared.battleConfig.reinforcementDestructionRequired;
        }
    }

    public bool AreReinforcementsAvailable() {
        if (Config.Shared.battleConfig.reinforcementAtkDmgCoef != 0.0f &&
                Config.Shared.battleConfig.reinforcementDefDmgCoef != 0.0f) {
            return GetReinforcementHealthTakenProgress() >= 1;
        } else {
            return GetDestructionDonePercent() >= Config.Shared.battleConfig.reinforcementDestructionRequired;
        }
    }

    /// <summary>
    /// The destruction part is the ratio of destroyed to available building hit points; for
    /// example, 600 of 2000 gives 0.3.
    /// </summary>
    private float GetReinforcementHealthTakenProgress() {
        float destructionProgress = reinforcementBuildingDestructionDone / reinforcementBuildingDestructionAvailable;

        float attackerProgress = 0.0f;
        if (deployedTroops != null) {
            float attackerSumHp = 0.0f;
            float attackerHpMissing = 0.0f;
            if (attackerSumHp > 0) {
                attackerProgress = attackerHpMissing / attackerSumHp;
            }
        }
        return destructionProgress + attackerProgress;
    }

    /// <summary>
    /// True only when there are at least two shuttles and some reinforcement shuttle still carries
    /// troops.
    /// </summary>
    public bool HasReinforcements() {
        bool hasReinforcements = false;
        if (attackerState.Shuttles != null && attackerState.Shuttles.Count > 1) {
            // First troop vessel is the one already approaching, its troops are already deployed. The rest is here only.
            foreach (TroopShuttle sle in attackerState.Shuttles) {
                if (sle.IsReinforcements() && sle.GetTroopCount() > 0) {
                    hasReinforcements = true;
                }
            }
        }
        return hasReinforcements;
    }

    #region Debug

    public void DebugStart() {
        SetStage(BattleDirectorStage.Started);
    }

    #endregion

    /// <summary>
    /// A null list leaves the current ids untouched and raises no event. Otherwise the contents are
    /// replaced in place, so holders of the old list see the new ids.
    /// </summary>
    public void SetClassList(List<string> classIdList)
    {
        if (classIdList == null)
        {
            return;
        }

        if (this.DeployableClassIds != null)
        {
            this.DeployableClassIds.Clear();
        }
        else
        {
            this.DeployableClassIds = new List<string>();
        }

        this.DeployableClassIds.AddRange(classIdList);

        if (this.OnDeployableClassIdsSet != null)
        {
            this.OnDeployableClassIdsSet();
        }
    }
}
