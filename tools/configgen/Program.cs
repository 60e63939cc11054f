using System;
using System.IO;
using com.torvinex.wolf.config;
using valvivex;

/// <summary>
/// Writes the baked game config that Config.SharedBaked loads: two factions, a few troops and
/// buildings, a campaign level with its layout, the globals, one device profile, the uiConfig, the
/// shop and the alliances.
/// Run from the repository root: dotnet run --project tools/configgen [output path]
/// </summary>
static class Program
{
    static int Main(string[] args)
    {
        string path = args.Length > 0 ? args[0] : "Resources/config/gameconfig.bytes";
        byte[] bytes = Build().ToBytes(4096);
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
        File.WriteAllBytes(path, bytes);
        Console.WriteLine("Wrote " + bytes.Length + " bytes to " + path);
        return 0;
    }

    static UnityAsset Asset(string id) { return new UnityAsset { id = id, path = id }; }

    static Resource Cost(ResourceType type, int amount) { return new Resource { type = type, amount = amount }; }

    static TroopTemplate Troop(string path, int level, int hp, int xpRequired, int gold, params BaseReward[] upgradeRewards)
    {
        return new TroopTemplate
        {
            id = path + "-" + level, troopUpgradePath_id = path, level = level, hp = hp, xpRequired = xpRequired,
            offensivePower = hp / 10, returnTimeSeconds = 60, costs = new[] { Cost(ResourceType.Gold, gold) }, upgradeRewards = upgradeRewards,
        };
    }

    static BuildingTemplate Building(string path, BuildingType type, int level, int hp, int width, int gold)
    {
        return new BuildingTemplate
        {
            id = path + "-" + level, buildingUpgradePath_id = path, type = type, level = level, hp = hp, width = width,
            upgradeSecs = 60 * level, costs = new[] { Cost(ResourceType.Gold, gold) },
        };
    }

    static LayoutEntity Placed(uint id, string templateId, LayoutEntityType type, float x, float y)
    {
        return new LayoutEntity { id = id, entityId = templateId, type = type, x = x, y = y, building = type == LayoutEntityType.Building ? new BuildingState() : null };
    }

    static GameConfig Build()
    {
        GameConfig config = new GameConfig { version = "1" };

        config.unityAssets = new[]
        {
            Asset("ui/canvas_hud"), Asset("ui/hub_dialog"), Asset("ui/speech_bubble"), Asset("ui/reward_dialog"),
            Asset("ui/tooltip"), Asset("canvas/home"), Asset("icons/faction_red"), Asset("icons/faction_blue"),
        };
        config.factionConfigs = new[]
        {
            new FactionConfig { id = "red", name = "Red", nameSingular = "Red", primaryColour = "#cc5555", icon_id = "icons/faction_red", rivalFaction_id = "blue", seededTroops_id = new[] { "trooper-1", "ranger-1" } },
            new FactionConfig { id = "blue", name = "Blue", nameSingular = "Blue", primaryColour = "#5555cc", icon_id = "icons/faction_blue", rivalFaction_id = "red", seededTroops_id = new[] { "gunner-1" } },
        };
        config.resourceTemplates = new[]
        {
            new ResourceTemplate { id = "gold", type = ResourceType.Gold, capped = true, raidable = true },
            new ResourceTemplate { id = "stones", type = ResourceType.Stones, capped = true },
            new ResourceTemplate { id = "premium", type = ResourceType.Premium },
        };

        config.troopClasses = new[] { new TroopClass { id = "warrior", name = "Warrior" }, new TroopClass { id = "gunner", name = "Gunner" } };
        config.troopIdentities = new[]
        {
            new TroopIdentityTemplate { id = "trooper", name = "Trooper", description = "A steady fighter who holds the front line.", faction_id = "red", troopClass_id = "warrior", sortOrder = 1 },
            new TroopIdentityTemplate { id = "gunner", name = "Gunner", description = "Fires on the enemy from behind the front line.", faction_id = "blue", troopClass_id = "gunner", sortOrder = 2 },
            new TroopIdentityTemplate { id = "ranger", name = "Ranger", description = "A marksman whose long rifle outranges the defences.", faction_id = "red", troopClass_id = "gunner", sortOrder = 4 },
        };
        config.troopUpgradePaths = new[]
        {
            new TroopUpgradePath { id = "trooper", name = "Trooper", troopIdentity_id = "trooper", troopStars = 1, rivalUpgradePath_id = "gunner" },
            new TroopUpgradePath { id = "gunner", name = "Gunner", troopIdentity_id = "gunner", troopStars = 1, rivalUpgradePath_id = "trooper" },
            new TroopUpgradePath { id = "ranger", name = "Ranger", troopIdentity_id = "ranger", troopStars = 1 },
        };
        config.troops = new[]
        {
            Troop("trooper", 1, 100, 0, 50),
            Troop("trooper", 2, 150, 100, 120, new CurrencyReward { resource = Cost(ResourceType.Gold, 25) }, new PlayerXPReward { xp = 10 }),
            Troop("gunner", 1, 80, 0, 60),
            Troop("ranger", 1, 80, 0, 60),
        };

        config.buildingUpgradePaths = new[]
        {
            new BuildingUpgradePath { id = "castle", name = "Castle" },
            new BuildingUpgradePath { id = "goldmine", name = "Gold Mine" },
            new BuildingUpgradePath { id = "storage", name = "Storage" },
        };
        BuildingTemplate castle2 = Building("castle", BuildingType.Castle, 2, 2500, 4, 1000);
        castle2.requirement_id = "castle2-cost";
        BuildingTemplate mine = Building("goldmine", BuildingType.Mine, 1, 400, 2, 100);
        mine.productionResourcePerSec = 0.5f;
        BuildingTemplate storage = Building("storage", BuildingType.Storage, 1, 600, 2, 150);
        storage.resourceStorageType = ResourceType.Gold;
        storage.resourceStorageAmount = 5000;
        config.buildings = new[] { Building("castle", BuildingType.Castle, 1, 2000, 4, 0), castle2, mine, storage };

        config.requirements = new RequirementTemplate[]
        {
            new ResourceRequirement { id = "castle2-cost", resource = Cost(ResourceType.Gold, 1000) },
            new BuildingRequirement { id = "has-goldmine", selector = new BuildingSelector { upgradePath_id = "goldmine" }, quantityRequired = new IntRange { min = 1, max = 99 } },
        };

        // Battles on another base (pvp) and campaign battles without a canvas of their own (pve-snow) are fought on the same ground.
        config.canvases = new[] { new CanvasConfig { id = "home", prefab_id = "canvas/home" }, new CanvasConfig { id = "pvp", prefab_id = "canvas/home" }, new CanvasConfig { id = "pve-snow", prefab_id = "canvas/home" } };
        config.campaignGroups = new[] { new CampaignGroup { id = "campaign-1", name = "First Landing", sortOrder = 1, battleCost = Cost(ResourceType.Stones, 1) } };
        config.campaignLevels = new[]
        {
            new CampaignLevel
            {
                id = "campaign-1-1", name = "Outpost", canvas_id = "home", loot = new[] { Cost(ResourceType.Gold, 200) },
                layout = new VillageLayout
                {
                    entities = new[]
                    {
                        Placed(1, "castle-1", LayoutEntityType.Building, 22, 22),
                        Placed(2, "goldmine-1", LayoutEntityType.Building, 16, 24),
                        Placed(3, "storage-1", LayoutEntityType.Building, 28, 24),
                        Placed(4, "trooper-1", LayoutEntityType.Troop, 20, 30),
                    },
                },
            },
        };

        config.globals = new GlobalsConfig
        {
            defaultCanvasLayout = new CanvasLayoutConfig
            {
                width = 48, height = 48, walkableTop = true, walkableBottom = true, walkableLeft = true, walkableRight = true,
                setBuildingPositions = new[] { new SetBuildingPosition { upgradePath_id = "castle", x = 22, y = 22 } },
            },
            allianceCreateCost = Cost(ResourceType.Gold, 1000),
            maxPlayerName = 16, maxAllianceName = 20, minAllianceName = 3, maxAllianceComment = 200,
            networkBatchSize = 10, networkFlushInterval = 200, networkConnectInterval = 3000, minSendDelayAfterResponseMs = 50,
            stoneRechargeTimeSeconds = 600, rateGameBattleCount = 5, rateGameCastleLevel = 3, minDiamondConfirmation = 100,
            lowMemoryThresholdMb = 1024, lodLowAndroidGraphicsMemory = 512, vfxDamageHealthThresholds = new[] { 0.5f, 0.25f },
        };
        config.battleConfig = new BattleConfig { battleConfigVersion = 1, battleSecondsGiven = 180, battleCost = Cost(ResourceType.Stones, 1), strongholdDamageRatio = 0.5f };
        config.deviceProfiles = new[] { new DeviceProfileTemplate { id = "default", models = "*", priority = 0, graphicsQualityLevel = 2, maxCanvasTroops = 20 } };
        config.feature = new FeatureConfig();
        config.uiConfig = new UIConfig
        {
            canvasHud_id = "ui/canvas_hud", hubDialog_id = "ui/hub_dialog", speechBubblePrefab_id = "ui/speech_bubble",
            rewardDialog_id = "ui/reward_dialog", defaultTooltipPrefab_id = "ui/tooltip", speechBubbleMax = 3, speechBubbleDuration = 4f,
        };
        AddShop(config);
        AddBattle(config);
        AddTroops(config);
        AddSupplyDrops(config);
        AddContests(config);
        AddNotifications(config);
        AddScreens(config);
        AddAlliance(config);
        AddPvP(config);
        AddPostBattleXP(config);
        AddMultiCost(config);
        AddTroopFormChange(config); // troop details' model changes form
        AddTroopWorldModels(config);
        AddScreenGaps(config); // stat tooltip, project donation reward (vd)
        AddWarInstructions(config); // first-visit war and raid instructions (vc)
        AddTroopJobViews(config); // troop jobs' views
        AddHomeBase(config); // home base's caps and upgrade-complete dialogs
        AddDronesAndCharges(config); // builder drones, the space bridge's charges (hb)
        AddFirstSession(config); // the first session's tutorial
        AddFirstBattle(config); // a new player's first battle
        return config;
    }

    /// <summary>
    /// Post-battle XP: the troops' XP gain is played over the troop selection's 3D
    /// background, each troop shown by its UI model (a blank one that idles).
    /// </summary>
    static void AddPostBattleXP(GameConfig config)
    {
        config.unityAssets = Append(config.unityAssets, Asset("ui/troops/troop_ui_model"));
        config.uiConfig.postBattleTroopView_id = "ui/troop_select_view";
        foreach (TroopUpgradePath path in config.troopUpgradePaths)
        {
            path.uiPrefab_id = "ui/troops/troop_ui_model";
        }
    }

    // --- Troop details' 3D model: the trooper's technique changes its form, so a tap on
    // its UI model (views/troops/TroopUiModel, set as uiPrefab above) plays the model's "uiTap"
    // transition into its spaceship form and back. ---
    static void AddTroopFormChange(GameConfig config)
    {
        config.formChanges = Append(config.formChanges, new FormChangeTemplate { id = "trooper-vehicle" });
        foreach (TechniqueTemplate technique in config.techniques)
        {
            if (technique.id == "trooper-charge")
            {
                technique.changeForm_id = "trooper-vehicle";
            }
        }
    }
    // --- end of troop details' 3D model ---

    // --- Multi-cost buttons: the outpost's second level costs gold and spark, so its
    // panel's upgrade button shows two costs. It takes 60 s, so the tests that pick a building
    // whose upgrade takes longer (and costs one resource) still pick the castle. ---
    static void AddMultiCost(GameConfig config)
    {
        BuildingTemplate outpost2 = Building("outpost", BuildingType.TroopOutpost, 2, 500, 2, 250);
        outpost2.height = 2;
        outpost2.upgradeSecs = 60;
        outpost2.costs = new[] { Cost(ResourceType.Gold, 250), Cost(ResourceType.Spark, 3) };
        config.buildings = Append(config.buildings, outpost2);
    }
    // --- end of multi-cost buttons ---

    static EntityStat Stat(string name, float value) { return new EntityStat { name = name, value = value, type = EntityStatType.Number }; }

    /// <summary>
    /// Troops: the trooper held in stasis (level 0) before its unlock, a third level reached
    /// through an hour in the workshop, shown stats per level, two workshop slots (the second for
    /// premium), the price of skipping time and the spaceship rooms the roster shows.
    /// </summary>
    static void AddTroops(GameConfig config)
    {
        TroopTemplate stasis = Troop("trooper", 0, 100, 0, 0);
        stasis.costs = new Resource[0];
        TroopTemplate third = Troop("trooper", 3, 200, 200, 300);
        third.troopStage = new TroopStageTemplate { upgradeTimeSeconds = 3600 };
        config.troops = Append(config.troops, stasis, third);
        foreach (TroopTemplate troop in config.troops)
        {
            if (troop.troopUpgradePath_id == "trooper" || troop.troopUpgradePath_id == "gunner")
            {
                troop.stats = new[] { Stat("stats-att-dps", troop.hp / 5f), Stat("stats-att-range", troop.troopUpgradePath_id == "gunner" ? 4f : 0.6f), Stat("stat-speed", 1.5f) };
            }
        }

        config.globals.workshopSlots = new[] { Cost(ResourceType.Gold, 0), Cost(ResourceType.Premium, 50) };
        config.resourceTemplates = Append(config.resourceTemplates,
            new ResourceTemplate { id = "timer", type = ResourceType.Timer, costLookups = new[] { new ResourceCostLookup { fromAmount = 0, currencyPerDiamond = 60 } } },
            new ResourceTemplate { id = "spark", type = ResourceType.Spark });

        config.spaceshipRooms = new[]
        {
            new SpaceshipRoom { id = "red-barracks", name = "Barracks", faction_id = "red", sortOrder = 1 },
            new SpaceshipRoom { id = "blue-barracks", name = "Barracks", faction_id = "blue", sortOrder = 1 },
        };
        foreach (TroopIdentityTemplate identity in config.troopIdentities)
        {
            identity.troopSpaceshipRoom_id = identity.faction_id + "-barracks";
        }

        // --- Troop screens: the blacksmith, whose context menu opens the armoury or the
        // workshop, and the troop screens' views. ---
        config.unityAssets = Append(config.unityAssets, Asset("ui/troops/workshop_dialog"));
        config.uiConfig.workshopDialog_id = "ui/troops/workshop_dialog";
        config.buildingUpgradePaths = Append(config.buildingUpgradePaths, new BuildingUpgradePath { id = "blacksmith", name = "Blacksmith" });
        BuildingTemplate blacksmith = Building("blacksmith", BuildingType.TroopUpgrade, 1, 500, 2, 200);
        blacksmith.height = 2;
        config.buildings = Append(config.buildings, blacksmith);
        config.globals.defaultCanvasLayout.setBuildingPositions = Append(config.globals.defaultCanvasLayout.setBuildingPositions,
            new SetBuildingPosition { upgradePath_id = "blacksmith", x = 8, y = 36 });
        config.unityAssets = Append(config.unityAssets, Asset("ui/troops/spaceship_dialog"), Asset("ui/troops/spaceship_background"));
        config.uiConfig.spaceshipDialog_id = "ui/troops/spaceship_dialog";
        config.unityAssets = Append(config.unityAssets, Asset("ui/troops/armoury_dialog"));
        config.uiConfig.armouryDialog_id = "ui/troops/armoury_dialog";
        config.unityAssets = Append(config.unityAssets, Asset("ui/troops/technique_upgrade_dialog"));
        config.uiConfig.techniqueUpgradeDialog_id = "ui/troops/technique_upgrade_dialog";
        config.unityAssets = Append(config.unityAssets, Asset("ui/troops/character_detail_dialog"));
        config.uiConfig.troopDetailDialogPrefab_id = "ui/troops/character_detail_dialog";
        config.uiConfig.teamScreenBackground_id = "ui/troops/spaceship_background";
        // A second red troop, stronger than the trooper, so the roster has an order to keep.
        config.troopIdentities = Append(config.troopIdentities,
            new TroopIdentityTemplate { id = "scout", name = "Scout", description = "A strong fighter who strikes up close.", faction_id = "red", troopClass_id = "warrior", sortOrder = 3, troopSpaceshipRoom_id = "red-barracks" });
        config.troopUpgradePaths = Append(config.troopUpgradePaths, new TroopUpgradePath { id = "scout", name = "Scout", troopIdentity_id = "scout", troopStars = 1 });
        TroopTemplate scout = Troop("scout", 1, 300, 0, 80);
        scout.speed = 1.5f;
        scout.physicalRadius = 0.3f;
        scout.tags = new[] { "troop" };
        scout.abilities_id = new[] { "melee" };
        config.troops = Append(config.troops, scout);
        // The troop grid ("team screen"): shown before the spaceship's roster, and by a shuttle
        // slot's troop tapped in the troop selection (with its remove item).
        config.unityAssets = Append(config.unityAssets, Asset("ui/troops/troop_grid_dialog"), Asset("ui/troops/troop_grid_remove_item"));
        config.uiConfig.troopGridDialog_id = "ui/troops/troop_grid_dialog";
        config.uiConfig.troopGridRemoveItem_id = "ui/troops/troop_grid_remove_item";
        // --- end of troop screens ---
    }

    static AbilityTemplate Ability(string id, float minRange, float maxRange, float damage, float castTime)
    {
        return new AbilityTemplate
        {
            id = id, range = new FloatRange { min = minRange, max = maxRange }, damage = new FloatRange { min = damage, max = damage },
            castTime = castTime, postCastTimes = new[] { castTime }, soundKey = id,
        };
    }

    /// <summary>
    /// PvP and the battle log: the battle menu.
    /// </summary>
    static void AddPvP(GameConfig config)
    {
        config.unityAssets = Append(config.unityAssets, Asset("ui/battle_select_dialog"));
        config.uiConfig.battleSelectDialog_id = "ui/battle_select_dialog";
    }

    /// <summary>
    /// Battle: what troops and defences fight with (speed, size, abilities, tags, mana), a cannon
    /// tower and walls, a troop outpost, a hangar whose shuttles carry the troops (the second brings
    /// reinforcements), the trooper's charge technique, a battle zone, the campaign's battle with a
    /// defended layout, the battle rules, and the battle HUDs.
    /// </summary>
    static void AddBattle(GameConfig config)
    {
        config.unityAssets = Append(config.unityAssets, Asset("ui/battle_hud"), Asset("ui/replay_hud"), Asset("ui/visit_hud"));
        config.uiConfig.battleHud_id = "ui/battle_hud";
        config.uiConfig.replayHud_id = "ui/replay_hud";
        config.uiConfig.replayAttackedHud_id = "ui/replay_hud";
        config.uiConfig.visitHud_id = "ui/visit_hud";

        config.abilities = Append(config.abilities,
            Ability("melee", 0f, 0.6f, 20f, 0.5f), Ability("rifle", 0f, 4f, 12f, 0.6f), Ability("cannon", 0f, 7f, 40f, 1.2f),
            Ability("charge-hit", 0f, 1.5f, 60f, 0.3f), Ability("rage-blast", 0f, 3f, 80f, 0.1f));
        foreach (TroopTemplate troop in config.troops)
        {
            troop.speed = 1.5f;
            troop.physicalRadius = 0.3f;
            troop.tags = new[] { "troop" };
            troop.abilities_id = new[] { troop.troopUpgradePath_id == "gunner" ? "rifle" : "melee" };
        }
        config.troops = Append(config.troops, new TroopTemplate { id = "dropship-1", level = 1, hp = 1000, speed = 6f, physicalRadius = 1f, flightHeight = 4f });

        foreach (TroopUpgradePath path in config.troopUpgradePaths)
        {
            if (path.id == "trooper")
            {
                path.technique_id = "trooper-charge";
            }
        }
        config.techniques = new TechniqueTemplate[]
        {
            new TechniqueWarrior
            {
                id = "trooper-charge", name = "Charge", manaCost = 10, techniqueRange = 8f, abilityToCast_id = "charge-hit",
                numHits = 2, moveSpeed = 4f, finalWait = 0.5f, pierceWallMultiplier = 0.5f, pierceBuildingMultiplier = 0.25f,
                levels = new[] { new TechniqueLevelTemplate { level = 1, stepsToReach = 0 }, new TechniqueLevelTemplate { level = 2, stepsToReach = 3, costsPerStep = new[] { Cost(ResourceType.Gold, 50) } } },
            },
        };

        foreach (BuildingTemplate building in config.buildings)
        {
            building.height = building.width;
            switch (building.type)
            {
                case BuildingType.Castle: building.tags = new[] { "castle" }; building.mana = 10; building.defensiveValue = 0; break;
                case BuildingType.Mine: building.tags = new[] { "resource" }; building.mana = 5; building.defensiveValue = 1; break;
                case BuildingType.Storage: building.tags = new[] { "resource" }; building.mana = 5; building.defensiveValue = 1; break;
            }
        }
        config.buildingUpgradePaths = Append(config.buildingUpgradePaths,
            new BuildingUpgradePath { id = "cannon", name = "Cannon" }, new BuildingUpgradePath { id = "wall", name = "Wall" },
            new BuildingUpgradePath { id = "hangar", name = "Hangar" }, new BuildingUpgradePath { id = "outpost", name = "Outpost" });
        BuildingTemplate cannon = Building("cannon", BuildingType.UnknownBuildingType, 1, 800, 2, 300);
        cannon.height = 2;
        cannon.tags = new[] { "defence" };
        cannon.abilities_id = new[] { "cannon" };
        cannon.mana = 10;
        cannon.defensiveValue = 5;
        cannon.turningSpeed = 90f;
        BuildingTemplate wall = Building("wall", BuildingType.UnknownBuildingType, 1, 300, 1, 10);
        wall.height = 1;
        wall.tags = new[] { "wall" };
        BuildingTemplate hangar = Building("hangar", BuildingType.Shuttle, 1, 500, 3, 200);
        hangar.height = 3;
        hangar.providesShuttles_id = new[] { "shuttle-1", "shuttle-2" };
        BuildingTemplate outpost = Building("outpost", BuildingType.TroopOutpost, 1, 400, 2, 150);
        outpost.height = 2;
        config.buildings = Append(config.buildings, cannon, wall, hangar, outpost);
        config.shuttleTemplates = new[]
        {
            new ShuttleTemplate { id = "shuttle-1", name = "Dropship", numSlots = 2, index = 0, shuttleTemplate_id = "dropship-1" },
            new ShuttleTemplate { id = "shuttle-2", name = "Reinforcements", numSlots = 2, index = 1, shuttleTemplate_id = "dropship-1" },
        };
        config.globals.defaultCanvasLayout.setBuildingPositions = Append(config.globals.defaultCanvasLayout.setBuildingPositions,
            new SetBuildingPosition { upgradePath_id = "hangar", x = 8, y = 8 }, new SetBuildingPosition { upgradePath_id = "outpost", x = 36, y = 8 });
        config.globals.defaultCanvasLayout.initialApproachDuration = 2f;

        foreach (BattleBoost boost in config.boosts)
        {
            if (boost.id == "boost-rage")
            {
                boost.ability_id = "rage-blast";
            }
        }

        config.canvases = Append(config.canvases, new CanvasConfig { id = "pvp", prefab_id = "canvas/home" }, new CanvasConfig { id = "pve-snow", prefab_id = "canvas/home" });

        config.battleConfig.stagedDestructionInterval = 0.2f;
        config.battleConfig.reinforcementDestructionRequired = 50f;
        config.battleConfig.strongholdDamageMinThreshold = 0.1f;
        config.battleConfig.collidableRadiusRanges = new[] { 0f, 1f };
        config.battleConfig.destructionXp = 100;
        config.battleConfig.difficulties = new[]
        {
            new BattleDifficultyTemplate { id = "easy", name = "Easy", colour = "#55cc55", minPowerRatio = 0f },
            new BattleDifficultyTemplate { id = "medium", name = "Medium", colour = "#cccc55", minPowerRatio = 0.8f },
            new BattleDifficultyTemplate { id = "hard", name = "Hard", colour = "#cc5555", minPowerRatio = 1.2f },
        };
        config.battleZoneConfig = Append(config.battleZoneConfig, new BattleZoneTemplate
        {
            id = "zone-1", name = "Frontier", battleCost = Cost(ResourceType.Stones, 1), recommendedPower = 20, xpMultiplier = 1.25f, honorCap = 100,
        });

        CampaignLevel level = config.campaignLevels[0];
        level.layout.entities = Append(level.layout.entities,
            Placed(5, "cannon-1", LayoutEntityType.Building, 22, 27),
            Placed(6, "wall-1", LayoutEntityType.Building, 20, 26), Placed(7, "wall-1", LayoutEntityType.Building, 21, 26),
            Placed(8, "wall-1", LayoutEntityType.Building, 23, 26), Placed(9, "wall-1", LayoutEntityType.Building, 24, 26));
        config.campaignGroups[0].campaignNodes = new[] { new CampaignNode { id = "campaign-1-1", name = "Outpost", campaignLevel_id = level.id } };
    }

    static T[] Append<T>(T[] items, params T[] more)
    {
        T[] all = new T[items.Length + more.Length];
        items.CopyTo(all, 0);
        more.CopyTo(all, items.Length);
        return all;
    }

    static EnvironmentBool[] On() { return new[] { new EnvironmentBool { value = true, platform = DevicePlatform.DontCare } }; }

    /// <summary>
    /// The shop: premium buys gold, a chest (also offered once a day), a real-money bundle sold
    /// alone and on a timeline, a building; a boost and a supply-drop chest for the inventory; the
    /// dialogs these open and the space bridge's reveal.
    /// </summary>
    static void AddShop(GameConfig config)
    {
        config.unityAssets = Append(config.unityAssets,
            Asset("ui/shop/chest_dialog"), Asset("ui/shop/chest_contents"), Asset("ui/shop/boost_content"),
            Asset("ui/shop/inventory_dialog"), Asset("ui/shop/consolidated_reward_dialog"), Asset("ui/shop/bundle_dialog"),
            Asset("ui/shop/spacebridge_dialog"), Asset("ui/shop/spacebridge_background"), Asset("icons/boost_rage"));
        foreach (ResourceTemplate resource in config.resourceTemplates)
        {
            if (resource.type == ResourceType.Gold || resource.type == ResourceType.Stones)
            {
                resource.canBeTransferedFromPremium = true;
                resource.costLookups = new[] { new ResourceCostLookup { fromAmount = 0, currencyPerDiamond = resource.type == ResourceType.Gold ? 100u : 1u } };
            }
        }
        foreach (BuildingUpgradePath path in config.buildingUpgradePaths)
        {
            path.maximumPerCastleLevel = path.id == "castle" ? new[] { 1 } : new[] { 0, 2, 3 };
        }

        config.boosts = Append(config.boosts, new BattleBoost { id = "boost-rage", name = "Rage", rarity = 2, image_id = "icons/boost_rage" });
        config.resourceBundles = Append(config.resourceBundles,
            new ResourceBundle { id = "gold-1000", name = "Bag of Gold", type = ResourceType.Gold, absoluteAmount = 1000, cost = Cost(ResourceType.Premium, 10) });
        config.clientChests = Append(config.clientChests,
            new ClientChestTemplate { id = "chest-common", name = "Common Chest", chestFrequency = ChestFrequency.Common },
            new ClientChestTemplate { id = "drop-supply", name = "Supply Drop", chestFrequency = ChestFrequency.Uncommon, supplyDrop = true });
        config.shopChests = Append(config.shopChests,
            new ShopChestItem { id = "shop-chest-common", name = "Common Chest", cost = Cost(ResourceType.Premium, 20), chestIds = new[] { "chest-common" } });

        config.inAppPurchaseSkus = Append(config.inAppPurchaseSkus, new InAppPurchaseSku
        {
            id = "sku-499", name = "Starter Pack", nominalUsdCentsValue = 499,
            googlePlaySku = new[] { new EnvironmentString { platform = DevicePlatform.DontCare, value = "pack_499" } },
        });
        config.inAppPurchaseBundles = Append(config.inAppPurchaseBundles, new InAppPurchaseBundle
        {
            id = "bundle-starter", sku_id = "sku-499", bundleName = "Starter Bundle", description = "Gems and a chest", calloutText = "Best value",
            items = new[]
            {
                new InAppPurchaseBundleItem { reward = new CurrencyReward { resource = Cost(ResourceType.Premium, 500), sourceType = RewardSourceType.IAP } },
                new InAppPurchaseBundleItem { reward = new ChestReward { chestId_id = "chest-common", sourceType = RewardSourceType.IAP } },
            },
        });
        config.inAppPurchaseBundleTimelines = Append(config.inAppPurchaseBundleTimelines, new InAppPurchaseTimeline
        {
            id = "timeline-starter",
            steps = new InAppPurchaseTimelineStep[]
            {
                new InAppPurchaseTimelineStepBundle { id = "starter-1", bundle_id = "bundle-starter", inProgressDialog_id = "ui/shop/bundle_dialog", duration = 86400, cooldownAfter = 3600 },
            },
        });

        config.shopCategories = Append(config.shopCategories,
            new ShopCategory { id = "resources", name = "Resources", items = new[] { new ShopCategoryItem { resourceBundle_id = "gold-1000" } } },
            new ShopCategory
            {
                id = "chests", name = "Chests", items = new[]
                {
                    new ShopCategoryItem { chest_id = "shop-chest-common" },
                    new ShopCategoryItem { chest_id = "shop-chest-common", itemId = "daily-chest", scheduledCoolDownInHours = 24 },
                },
            },
            new ShopCategory
            {
                id = "offers", name = "Offers", items = new[]
                {
                    new ShopCategoryItem { inAppPurchaseBundle_id = "bundle-starter" },
                    new ShopCategoryItem { inAppPurchaseTimeline_id = "timeline-starter" },
                },
            },
            new ShopCategory { id = "buildings", name = "Buildings", items = new[] { new ShopCategoryItem { building_id = "goldmine-1" } } });

        config.feature.bundleTimelines = On();
        config.uiConfig.chestDialog_id = "ui/shop/chest_dialog";
        config.uiConfig.boostAsset_id = "ui/shop/boost_content";
        config.uiConfig.inventoryDialog_id = "ui/shop/inventory_dialog";
        config.uiConfig.consolidatedRewardDialogPrefab_id = "ui/shop/consolidated_reward_dialog";
        config.uiConfig.spaceBridgeDialog_id = "ui/shop/spacebridge_dialog";
        config.uiConfig.spaceBridgeBackground_id = "ui/shop/spacebridge_background";
        config.spaceBridge = new SpaceBridgeTemplate
        {
            cameraResetSpeed = 2f,
            sequences = new[]
            {
                new SpaceBridgeSequenceTemplate
                {
                    maxStarsRequired = 5,
                    keyframes = new[]
                    {
                        new SpaceBridgeSequenceKeyframeTemplate { startTime = 0f, endTime = 0.5f, moveCamera = new MoveCameraSpaceBridgeAction { position = 1f, speed = 2f } },
                        new SpaceBridgeSequenceKeyframeTemplate { startTime = 0.5f, endTime = 1f, showReward = true, highlightReward = true },
                    },
                },
            },
        };
    }

    // ---- supply drops and the space bridge (begin) ----
    /// <summary>
    /// The space bridge, a building of the home base; supply drops, sold in a category of their own
    /// ahead of the other chests and opened in the space bridge: each holds a troop of the player's
    /// faction (the server's draw), the scout (held in stasis until then) new to the player or else
    /// a trooper, whose duplicate turns into sparks.
    /// </summary>
    static void AddSupplyDrops(GameConfig config)
    {
        foreach (TroopUpgradePath path in config.troopUpgradePaths)
        {
            if (path.id == "trooper" || path.id == "scout")
            {
                path.sparkOnDuplicateUnlock = 10;
            }
        }
        TroopTemplate scoutStasis = Troop("scout", 0, 300, 0, 0);
        scoutStasis.costs = new Resource[0];
        config.troops = Append(config.troops, scoutStasis);
        config.buildingUpgradePaths = Append(config.buildingUpgradePaths, new BuildingUpgradePath { id = "spacebridge", name = "Space Bridge" });
        BuildingTemplate spaceBridge = Building("spacebridge", BuildingType.SpaceBridge, 1, 500, 3, 0);
        spaceBridge.height = 3;
        config.buildings = Append(config.buildings, spaceBridge);
        config.globals.defaultCanvasLayout.setBuildingPositions = Append(config.globals.defaultCanvasLayout.setBuildingPositions,
            new SetBuildingPosition { upgradePath_id = "spacebridge", x = 36, y = 36 });
        config.shopChests = Append(config.shopChests,
            new ShopChestItem { id = "shop-drop-supply", name = "Supply Drop", cost = Cost(ResourceType.Premium, 30), chestIds = new[] { "drop-supply" } });
        config.shopCategories = Append(new[] { new ShopCategory { id = "supply", name = "Supply Drops", items = new[] { new ShopCategoryItem { chest_id = "shop-drop-supply" } } } },
            config.shopCategories);
    }
    // ---- supply drops and the space bridge (end) ----

    static CurrencyReward RankReward(ResourceType type, int amount, int minRank, int maxRank, RewardSourceType source)
    {
        return new CurrencyReward { resource = Cost(type, amount), minRank = minRank, maxRank = maxRank, sourceType = source, message = "reward-currency" };
    }

    /// <summary>
    /// The contests: an alliance war, a kingdom league, a personal tournament and elite mode, each
    /// with its stages and the rewards of its standings by rank; skipping a wait is priced by the
    /// minute (two minutes a unit past an hour); elite mode opens at 1,000 honour.
    /// </summary>
    static void AddContests(GameConfig config)
    {
        config.resourceTemplates = Append(config.resourceTemplates, new ResourceTemplate
        {
            id = "timer", type = ResourceType.Timer,
            costLookups = new[] { new ResourceCostLookup { fromAmount = 0, currencyPerDiamond = 60 }, new ResourceCostLookup { fromAmount = 3600, currencyPerDiamond = 120 } },
        });
        config.globals.eliteModeHonourThreshold = 1000;
        config.feature.eliteMode = On();

        config.contests = Append(config.contests,
            new ContestTemplate
            {
                id = "war-1", type = ContestType.War, name = "contest-war", currency = ResourceType.ContestPoints,
                contestConfig = new AllianceWarConfig { id = "war-1", initialMorale = 5 },
                stages = new[]
                {
                    new ContestStage { type = ContestStageType.ContestStageWaiting, id = "waiting" },
                    new ContestStage { type = ContestStageType.ContestStagePre, id = "pre" },
                    new ContestStage { type = ContestStageType.ContestStageInProgress, id = "inprogress" },
                    new ContestStage
                    {
                        type = ContestStageType.ContestStagePost, id = "post",
                        stageSuccessfulRewards = new BaseReward[] { RankReward(ResourceType.Premium, 50, 1, 1, RewardSourceType.AllianceWarReward) },
                    },
                    new ContestStage { type = ContestStageType.ContestStageFinished, id = "finished" },
                },
            },
            new ContestTemplate
            {
                id = "league-1", type = ContestType.KingdomLeague, name = "contest-league", currency = ResourceType.ContestPoints, minScoreRequired = 1,
                contestConfig = new KingdomLeagueConfig { id = "league-1" },
                stages = new[]
                {
                    new ContestStage { type = ContestStageType.ContestStageWaiting, id = "waiting" },
                    new ContestStage { type = ContestStageType.ContestStageInProgress, id = "inprogress" },
                    new ContestStage
                    {
                        type = ContestStageType.ContestStagePost, id = "post",
                        stageSuccessfulRewards = new BaseReward[]
                        {
                            new AllianceLeagueLevelReward { level = 1, minRank = 1, maxRank = 1, sourceType = RewardSourceType.KingdomLeagueReward },
                            RankReward(ResourceType.Premium, 100, 1, 1, RewardSourceType.KingdomLeagueReward),
                            RankReward(ResourceType.Premium, 40, 2, 3, RewardSourceType.KingdomLeagueReward),
                        },
                    },
                },
            },
            new ContestTemplate
            {
                id = "tournament-1", type = ContestType.PersonalTournament, name = "contest-tournament", currency = ResourceType.ContestPoints, minScoreRequired = 10,
                contestConfig = new PersonalTournamentConfig { id = "tournament-1", fightsForScoring = 5 },
                stages = new[]
                {
                    new ContestStage { type = ContestStageType.ContestStageInProgress, id = "inprogress" },
                    new ContestStage
                    {
                        type = ContestStageType.ContestStagePost, id = "post",
                        stageSuccessfulRewards = new BaseReward[]
                        {
                            RankReward(ResourceType.Premium, 100, 1, 1, RewardSourceType.PersonalTournamentReward),
                            RankReward(ResourceType.Premium, 50, 2, 5, RewardSourceType.PersonalTournamentReward),
                            RankReward(ResourceType.Gold, 500, 6, 20, RewardSourceType.PersonalTournamentReward),
                        },
                    },
                },
            },
            new ContestTemplate
            {
                id = "elite-1", type = ContestType.EliteMode, name = "contest-elite", currency = ResourceType.Honour,
                contestConfig = new EliteModeConfig { id = "elite-1" },
                stages = new[]
                {
                    new ContestStage { type = ContestStageType.ContestStageInProgress, id = "day-1", postHonourAdjust = 100, stageSuccessfulRewards = new BaseReward[] { RankReward(ResourceType.Platinum, 10, 0, 0, RewardSourceType.EliteModeReward) } },
                    new ContestStage { type = ContestStageType.ContestStageInProgress, id = "day-2", postHonourAdjust = 150, stageSuccessfulRewards = new BaseReward[] { RankReward(ResourceType.Platinum, 20, 0, 0, RewardSourceType.EliteModeReward) } },
                    new ContestStage { type = ContestStageType.ContestStageInProgress, id = "day-3", postHonourAdjust = 200, stageSuccessfulRewards = new BaseReward[] { RankReward(ResourceType.Platinum, 30, 0, 0, RewardSourceType.EliteModeReward) } },
                    new ContestStage { type = ContestStageType.ContestStagePost, id = "post" },
                },
            });

        // League levels: the kingdom league's post stage also names the level its winner
        // reaches as a LeagueLevelReward, the reward LeagueLevelsDialog counts: levels 0 and 1.
        ContestStage leaguePost = Array.Find(Array.Find(config.contests, c => c.id == "league-1").stages, s => s.type == ContestStageType.ContestStagePost);
        leaguePost.stageSuccessfulRewards = Append(leaguePost.stageSuccessfulRewards,
            new LeagueLevelReward { level = 1, minRank = 1, maxRank = 1, sourceType = RewardSourceType.KingdomLeagueReward });
        // End of league levels.

        // War attacks: the war map and its players' standings, and the troop selection's 3D background.
        config.unityAssets = Append(config.unityAssets, Asset("ui/war/map"), Asset("ui/war/leaderboard"), Asset("ui/troop_select_view"));
        config.uiConfig.warMapPrefab_id = "ui/war/map";
        config.uiConfig.warLeaderboard_id = "ui/war/leaderboard";
        config.uiConfig.TroopSelectViewPrefab_id = "ui/troop_select_view";
    }

    /// <summary>
    /// Local reminders: a building finished, an upgrade finished and stones full, each in the
    /// category the player may turn off; turning categories off is offered. Also the news feed and
    /// the music of the home, the team screen, the battle menu and the battle.
    /// </summary>
    static void AddNotifications(GameConfig config)
    {
        config.notifications = Append(config.notifications,
            new NotificationTemplate { id = "remind-built", type = NotificationGroup.LocalBuildingComplete, title = "remind-built-title", subtitle = "remind-built", tickerText = "remind-built", preference = NotificationPref.BuildingNotification },
            new NotificationTemplate { id = "remind-upgraded", type = NotificationGroup.LocalUpgradeComplete, title = "remind-upgraded-title", subtitle = "remind-upgraded", tickerText = "remind-upgraded", preference = NotificationPref.BuildingNotification },
            new NotificationTemplate { id = "remind-stones", type = NotificationGroup.LocalStonesFull, title = "remind-stones-title", subtitle = "remind-stones", tickerText = "remind-stones", preference = NotificationPref.StonesNotification });
        config.feature.notificationPrefs = On();

        // The notification categories' dialog, the news feed and its popup, the music tracks.
        config.unityAssets = Append(config.unityAssets, Asset("ui/notifications_dialog"), Asset("ui/news_feed"), Asset("ui/news_alert"),
            Asset("audio/music/canvas"), Asset("audio/music/battle"), Asset("audio/music/spaceship"), Asset("audio/music/battleselect"));
        config.uiConfig.notificationsDialog_id = "ui/notifications_dialog";
        config.newsFeed = new NewsFeedTemplate { id = "news", feedPrefab_id = "ui/news_feed", alertPrefab_id = "ui/news_alert" };
        config.audioConfig = new AudioConfig { Music = new[] { new StringKeyUnityAssetValuePair { key = "Canvas", value_id = "audio/music/canvas" },
            new StringKeyUnityAssetValuePair { key = "Battle", value_id = "audio/music/battle" }, new StringKeyUnityAssetValuePair { key = "Spaceship", value_id = "audio/music/spaceship" },
            new StringKeyUnityAssetValuePair { key = "BattleSelect", value_id = "audio/music/battleselect" } } };
    }

    /// <summary>
    /// General screens: the dialogs opened through uiConfig (renaming, promo codes, reports,
    /// profile conflicts, the tooltip overlay, troop upgrade and level up), each building's
    /// upgrade-complete dialog, the player levels, the gold tooltip and the help topics.
    /// </summary>
    static void AddScreens(GameConfig config)
    {
        config.unityAssets = Append(config.unityAssets, Asset("ui/change_name_dialog"), Asset("ui/promo_code_dialog"), Asset("ui/report_offence_dialog"),
            Asset("ui/profile_conflict_dialog"), Asset("ui/profile_conflict_confirm_dialog"), Asset("ui/tooltip_overlay"),
            Asset("ui/troop_upgraded_dialog"), Asset("ui/player_level_up_dialog"), Asset("ui/upgraded/building"), Asset("ui/upgraded/castle"),
            Asset("ui/upgraded/production"), Asset("ui/upgraded/storage"));
        UIConfig ui = config.uiConfig;
        ui.changeNameDialog_id = "ui/change_name_dialog";
        ui.redeemPromoCodeDialog_id = "ui/promo_code_dialog";
        ui.reportOffenceDialog_id = "ui/report_offence_dialog";
        ui.profileConflictDialog_id = "ui/profile_conflict_dialog";
        ui.profileConflictConfirmDialog_id = "ui/profile_conflict_confirm_dialog";
        ui.tooltipOverlayPrefab_id = "ui/tooltip_overlay";
        ui.troopUpgradedDialog_id = "ui/troop_upgraded_dialog";
        ui.playerLevelUpDialog_id = "ui/player_level_up_dialog";

        config.buildingInfos = Append(config.buildingInfos,
            new BuildingInfoTemplate { id = "castle-info", buildingUpgradePath_id = "castle", upgradedPrefab_id = "ui/upgraded/castle" },
            new BuildingInfoTemplate { id = "goldmine-info", buildingUpgradePath_id = "goldmine", upgradedPrefab_id = "ui/upgraded/production" },
            new BuildingInfoTemplate { id = "storage-info", buildingUpgradePath_id = "storage", upgradedPrefab_id = "ui/upgraded/storage" },
            new BuildingInfoTemplate { id = "cannon-info", buildingUpgradePath_id = "cannon", upgradedPrefab_id = "ui/upgraded/building" },
            new BuildingInfoTemplate { id = "wall-info", buildingUpgradePath_id = "wall", upgradedPrefab_id = "ui/upgraded/building" },
            new BuildingInfoTemplate { id = "hangar-info", buildingUpgradePath_id = "hangar", upgradedPrefab_id = "ui/upgraded/building" });
        config.playerLevels = Append(config.playerLevels,
            new PlayerLevel { id = "player-1", level = 1, xpRequired = 0 },
            new PlayerLevel { id = "player-2", level = 2, xpRequired = 10, levelupRewards = new BaseReward[] { new CurrencyReward { resource = Cost(ResourceType.Premium, 20) } } },
            new PlayerLevel { id = "player-3", level = 3, xpRequired = 100 });
        config.tooltipConfigs = Append(config.tooltipConfigs,
            new TooltipConfig { id = "resource-gold", title = "Gold", description = "Gold builds and upgrades your base and your troops." });
        config.faqCategories = Append(config.faqCategories,
            new FaqCategory { id = "faq-account", title = "My account", body = "Your progress is kept with your player ID.", order = 1 },
            new FaqCategory { id = "faq-purchases", title = "Purchases", body = "Restore a purchase by contacting us with your player ID.", order = 2 });
    }
    /// <summary>
    /// Alliances: paid for in diamonds; three roles (the creator's, a lord, the default member),
    /// each changing the roles below it (the king its own too, handing its seat on); two projects
    /// whose perks add member and lord seats; the flag colours and emblems; the alliance dialogs.
    /// </summary>
    static void AddAlliance(GameConfig config)
    {
        config.unityAssets = Append(config.unityAssets,
            Asset("ui/alliance/info_dialog"), Asset("ui/alliance/find_dialog"), Asset("ui/alliance/flag_creator"),
            Asset("ui/alliance/diamond_confirm"), Asset("ui/alliance/map"), Asset("ui/alliance/league_changed"), Asset("icons/role_king"), Asset("icons/role_lord"), Asset("icons/role_member"),
            Asset("icons/emblem_lion"), Asset("icons/emblem_tower"), Asset("icons/emblem_star"));
        config.globals.allianceCreateCost = Cost(ResourceType.Premium, 100);
        config.globals.allianceCreatorRole_id = "King";
        config.globals.allianceDefaultRole_id = "Member";
        config.globals.memberLastActivityThresholdsMins = new[] { 5f, 60f, 1440f };

        config.allianceRoleConfigs = Append(config.allianceRoleConfigs,
            new AllianceRole
            {
                id = "King", icon_id = "icons/role_king", maxLimit = 1, changeRoles_id = new[] { "King", "Lord", "Member" },
                approveJoiner = true, inviteJoiner = true, canChangeFlag = true, canChangeSettings = true, canChangeName = true, color = "d4af37", warRelevance = 3,
            },
            new AllianceRole
            {
                id = "Lord", icon_id = "icons/role_lord", maxLimit = 1, changeRoles_id = new[] { "Member" },
                perkModifierType = PerkModifierType.AllianceLordCapAdd, approveJoiner = true, inviteJoiner = true, color = "8c8cd9", warRelevance = 2,
            },
            new AllianceRole
            {
                id = "Member", icon_id = "icons/role_member", maxLimit = 10, changeRoles_id = new string[0],
                perkModifierType = PerkModifierType.AllianceMemberCapAdd, warRelevance = 1,
            });

        config.perks = Append(config.perks,
            new ValueModifierPerk { id = "perk-members-10", perkType = PerkModifierType.AllianceMemberCapAdd, value = 10 },
            new ValueModifierPerk { id = "perk-members-20", perkType = PerkModifierType.AllianceMemberCapAdd, value = 20 },
            new ValueModifierPerk { id = "perk-lords-2", perkType = PerkModifierType.AllianceLordCapAdd, value = 2 });
        config.buildingUpgradePaths = Append(config.buildingUpgradePaths,
            new BuildingUpgradePath { id = "project-hall", name = "Great Hall", description = "More members" },
            new BuildingUpgradePath { id = "project-keep", name = "Keep", description = "Seats for lords" },
            new BuildingUpgradePath { id = "project-banner", name = "Banner", description = "Raised by the founding" });
        config.allianceProjects = Append(config.allianceProjects,
            new AllianceProjectTemplate
            {
                id = "hall-1", name = "Great Hall", level = 1, upgradePath_id = "project-hall", mainProject = true, perks_id = new[] { "perk-members-10" },
                resourceRequired = Cost(ResourceType.Gold, 5000), donationChunks = 10, cooldownSeconds = 3600, famePoints = 10,
            },
            new AllianceProjectTemplate
            {
                id = "hall-2", name = "Great Hall", level = 2, upgradePath_id = "project-hall", mainProject = true, perks_id = new[] { "perk-members-20" },
                resourceRequired = Cost(ResourceType.Gold, 10000), donationChunks = 10, cooldownSeconds = 3600, famePoints = 20,
            },
            new AllianceProjectTemplate
            {
                id = "keep-1", name = "Keep", level = 1, upgradePath_id = "project-keep", perks_id = new[] { "perk-lords-2" },
                resourceRequired = Cost(ResourceType.Gold, 4000), donationChunks = 8, cooldownSeconds = 3600, famePoints = 10,
                requirement_id = "keep-needs",
            },
            // A level that requires no resource: the workshop completes it with a donation of nothing.
            new AllianceProjectTemplate { id = "banner-1", name = "Banner", level = 1, upgradePath_id = "project-banner", famePoints = 5 });
        // The keep is built by an alliance of two members or more that has built its great hall.
        config.requirements = Append(config.requirements,
            new RequirementCombinator { id = "keep-needs", Operator = RequirementOperator.And, requirements_id = new[] { "alliance-2-members", "alliance-hall-1" } },
            new AllianceMembersRequirement { id = "alliance-2-members", membersRange = new IntRange { min = 2, max = 50 } },
            new AllianceProjectRequirement { id = "alliance-hall-1", project_id = "hall-1" });

        config.flagColours = Append(config.flagColours,
            new FlagColour { id = "flag-red", colour = "cc3333" }, new FlagColour { id = "flag-blue", colour = "3355cc" },
            new FlagColour { id = "flag-gold", colour = "d4af37" }, new FlagColour { id = "flag-white", colour = "f0f0f0" });
        config.emblems = Append(config.emblems,
            new EmblemLayer { id = "emblem-lion", image_id = "icons/emblem_lion" }, new EmblemLayer { id = "emblem-tower", image_id = "icons/emblem_tower" },
            new EmblemLayer { id = "emblem-star", image_id = "icons/emblem_star" });

        config.uiConfig.allianceInfoDialog_id = "ui/alliance/info_dialog";
        config.uiConfig.findAllianceDialog_id = "ui/alliance/find_dialog";
        config.uiConfig.flagSelectorUI_id = "ui/alliance/flag_creator";
        config.uiConfig.diamondConfirmDialog_id = "ui/alliance/diamond_confirm";
        config.uiConfig.allianceMapPrefab_id = "ui/alliance/map";
        config.uiConfig.leagueChangedDialog_id = "ui/alliance/league_changed";
        // The dialog of a project level completed.
        config.unityAssets = Append(config.unityAssets, Asset("ui/alliance/project_complete_dialog"));
        config.uiConfig.allianceProjectCompleteDialog_id = "ui/alliance/project_complete_dialog";
    }

    // ---- troops' world models and speech bubbles (begin) ----
    /// <summary>
    /// Each troop's model in the world (a blank one, for every faction), and the troops'
    /// personality: on the home base a troop now and then says a line in a speech bubble, one troop
    /// at a time.
    /// </summary>
    static void AddTroopWorldModels(GameConfig config)
    {
        config.unityAssets = Append(config.unityAssets, Asset("troops/world/troop_model"));
        foreach (TroopTemplate troop in config.troops)
        {
            if (!string.IsNullOrEmpty(troop.troopUpgradePath_id))
            {
                troop.factionPrefab = new[] { new FactionPrefab { prefab_id = "troops/world/troop_model" } };
            }
        }
        config.speechBubbleTriggers = Append(config.speechBubbleTriggers,
            new SpeechBubbleTriggerTemplate { id = "canvas-idle", events = new WorldEvent[] { new WorldTickEvent() }, max = 1, canvas = true });
        TroopPersonalityTemplate personality = new TroopPersonalityTemplate
        {
            speechBubbleGroups = new[]
            {
                new SpeechBubbleGroupTemplate { id = "idle-chatter", trigger_id = "canvas-idle", speechBubbles = new[] { new SpeechBubbleTemplate { chance = 1f, text = "Ready for orders!" } } },
            },
        };
        foreach (TroopIdentityTemplate identity in config.troopIdentities)
        {
            identity.personality = personality;
        }
        // The spaceship's spot on the home base's ground: a troop new to the player walks in from
        // its row.
        config.uiConfig.canvasHudConfig = new CanvasHudConfig { spaceshipButton = new Vector2f { x = 4, y = 24 } };
    }
    // ---- troops' world models and speech bubbles (end) ----

    // ---- vd: stat tooltip, project donation rewards (begin) ----
    /// <summary>
    /// The building panels' stats tooltip uses the plain tooltip; reward dialogs by source type: the
    /// generic one first (the one used for any type not listed), then the alliance project
    /// donation's; each project level gives a member who donates a share of it (one
    /// donationChunks' worth of its resource) diamonds for each share.
    /// </summary>
    static void AddScreenGaps(GameConfig config)
    {
        config.uiConfig.statTooltipPrefab_id = "ui/tooltip";
        config.unityAssets = Append(config.unityAssets, Asset("ui/alliance/project_reward_dialog"));
        config.uiConfig.rewardDialogsByType = Append(config.uiConfig.rewardDialogsByType,
            new RewardDialogByType { type = RewardSourceType.UnknownRewardSourceType, rewardDialog_id = "ui/reward_dialog" },
            new RewardDialogByType { type = RewardSourceType.AllianceProjectDonation, rewardDialog_id = "ui/alliance/project_reward_dialog" });
        foreach (AllianceProjectTemplate project in config.allianceProjects)
        {
            if (project.resourceRequired != null && project.donationChunks > 0)
            {
                project.donationRewards = new[]
                {
                    new RewardsPerResource
                    {
                        donationFraction = Cost(project.resourceRequired.type, project.resourceRequired.amount / project.donationChunks),
                        rewardsPerFraction = new BaseReward[] { new CurrencyReward { resource = Cost(ResourceType.Premium, 1) } },
                    },
                };
            }
        }
    }
    // ---- vd: stat tooltip, project donation rewards (end) ----
    // ---- vc: first-visit war and raid instructions (begin) ----
    /// <summary>
    /// The tutorial slides shown on the first visit: "war-instruction" when the alliance map opens
    /// the war, "raid-instruction" when the war map first opens; each in the plain slide dialog,
    /// its items in the plain slide panel.
    /// </summary>
    static void AddWarInstructions(GameConfig config)
    {
        config.unityAssets = Append(config.unityAssets, Asset("ui/tutorial/slide_dialog"), Asset("ui/tutorial/slide_panel"));
        config.tutorialSlides = Append(config.tutorialSlides,
            new TutorialSlide
            {
                id = "war-instruction", dialogPrefab_id = "ui/tutorial/slide_dialog", panelPrefab_id = "ui/tutorial/slide_panel",
                title = "war-instruction-title", cta = "war-instruction-cta",
                items = new[]
                {
                    new TutorialSlideItem { title = "war-instruction-1-title", desc = "war-instruction-1" },
                    new TutorialSlideItem { title = "war-instruction-2-title", desc = "war-instruction-2" },
                },
            },
            new TutorialSlide
            {
                id = "raid-instruction", dialogPrefab_id = "ui/tutorial/slide_dialog", panelPrefab_id = "ui/tutorial/slide_panel",
                title = "raid-instruction-title", cta = "raid-instruction-cta",
                items = new[]
                {
                    new TutorialSlideItem { title = "raid-instruction-1-title", desc = "raid-instruction-1" },
                    new TutorialSlideItem { title = "raid-instruction-2-title", desc = "raid-instruction-2" },
                },
            });
    }
    // ---- vc: first-visit war and raid instructions (end) ----
    // ---- troop jobs' views (begin) ----
    /// <summary>
    /// The views of troop jobs: the workshop prompt after a battle that brought a troop to its
    /// stage upgrade, the armoury's 3D background, and the blacksmith's marker on the home base.
    /// </summary>
    static void AddTroopJobViews(GameConfig config)
    {
        config.unityAssets = Append(config.unityAssets, Asset("ui/troops/workshop_prompt"), Asset("ui/troops/armoury_background"), Asset("ui/troops/blacksmith_overlay"));
        config.uiConfig.WorkshopPromptPrefab_id = "ui/troops/workshop_prompt";
        config.uiConfig.armouryBackground_id = "ui/troops/armoury_background";
        config.uiConfig.blacksmithOverlay_id = "ui/troops/blacksmith_overlay";
    }
    // ---- troop jobs' views (end) ----
    // ---- the home base's caps and upgrade-complete dialogs (begin) ----
    /// <summary>
    /// The new player's base holds what the capped resources need: the castle keeps the battle
    /// stones (one more a level), a storage the gold. Each building of the base and of the shop has
    /// its upgrade-complete dialog.
    /// </summary>
    static void AddHomeBase(GameConfig config)
    {
        foreach (BuildingTemplate building in config.buildings)
        {
            if (building.type == BuildingType.Castle)
            {
                building.resourceStorageType = ResourceType.Stones;
                building.resourceStorageAmount = 4 + building.level;
            }
        }
        config.globals.defaultCanvasLayout.setBuildingPositions = Append(config.globals.defaultCanvasLayout.setBuildingPositions,
            new SetBuildingPosition { upgradePath_id = "storage", x = 28, y = 22 });
        config.buildingInfos = Append(config.buildingInfos,
            new BuildingInfoTemplate { id = "outpost-info", buildingUpgradePath_id = "outpost", upgradedPrefab_id = "ui/upgraded/building" },
            new BuildingInfoTemplate { id = "blacksmith-info", buildingUpgradePath_id = "blacksmith", upgradedPrefab_id = "ui/upgraded/building" },
            new BuildingInfoTemplate { id = "spacebridge-info", buildingUpgradePath_id = "spacebridge", upgradedPrefab_id = "ui/upgraded/building" });
    }
    // ---- the home base's caps and upgrade-complete dialogs (end) ----
    // ---- hb: builder drones and the space bridge's charges (begin) ----
    /// <summary>
    /// Builder drones: the castle provides one and every building's work needs one, so the drone
    /// (the default drone template, a troop of no upgrade path) flies from the castle to a building
    /// at work. The space bridge is charged in two steps, each paid in diamonds and lasting an hour.
    /// </summary>
    static void AddDronesAndCharges(GameConfig config)
    {
        config.troops = Append(config.troops, new TroopTemplate { id = "drone-1", level = 1, hp = 100, speed = 3f, physicalRadius = 0.3f });
        config.globals.defaultDroneTemplate_id = "drone-1";
        foreach (BuildingTemplate building in config.buildings)
        {
            building.requiresBuilder = 1;
            building.providesBuilder = building.type == BuildingType.Castle ? 1 : 0;
            if (building.type == BuildingType.SpaceBridge)
            {
                building.charges = new[]
                {
                    new BuildingCharge { costs = new[] { Cost(ResourceType.Premium, 10) }, durationSeconds = 3600 },
                    new BuildingCharge { costs = new[] { Cost(ResourceType.Premium, 20) }, durationSeconds = 3600 },
                };
            }
        }
    }
    // ---- hb: builder drones and the space bridge's charges (end) ----
    // ---- the first session's tutorial (begin) ----
    /// <summary>
    /// The tutorial of a new player's first session (tutorial group 0), at the home base: a prompt
    /// welcomes the player, a marker shows the castle with a second prompt, and the last tap sets
    /// the switch that keeps it from coming back.
    /// </summary>
    static void AddFirstSession(GameConfig config)
    {
        config.unityAssets = Append(config.unityAssets, Asset("ui/tutorial/prompt"));
        config.playerSwitches = Append(config.playerSwitches, new PlayerSwitch { id = "first-session-done" });
        config.requirements = Append(config.requirements,
            new SwitchRequirement { id = "first-session-undone", switchId_id = "first-session-done", value = false },
            new ContextRequirement { id = "at-home", context = new MyCanvasContext() });
        config.actionGroups = Append(config.actionGroups, new ActionGroup
        {
            id = "0-first-session",
            actionItems = new[]
            {
                new ActionItem
                {
                    requirementList_id = new[] { "first-session-undone", "at-home" },
                    actions = new BaseAction[]
                    {
                        new PromptAction { prefab_id = "ui/tutorial/prompt", strings = new[] { "Welcome to your base, commander!" }, tappable = true, pause = true },
                        new HighlightBuildingAction { selector = new BuildingSelector { upgradePath_id = "castle" } },
                        new PromptAction { prefab_id = "ui/tutorial/prompt", strings = new[] { "This is your castle: tap a building to see what it does." }, tappable = true, pause = true },
                        new SetSwitchAction { key_id = "first-session-done" },
                    },
                },
            },
        });
    }
    // ---- the first session's tutorial (end) ----

    // ---- a new player's first battle (begin) ----
    /// <summary>
    /// A new player's first battle: the red faction also seeds the ranger (a battle takes two
    /// troops), the first campaign is free (its group has no battle cost, so it spends none of the
    /// stones the castle holds), and the seeded squad can win its first node: the ranger outranges
    /// the cannon (12 tiles to its 7), whose fall gives the mana of the trooper's charge.
    /// </summary>
    static void AddFirstBattle(GameConfig config)
    {
        AbilityTemplate longRifle = Ability("long-rifle", 0f, 12f, 30f, 0.5f);
        config.abilities = Append(config.abilities, longRifle);
        foreach (TroopTemplate troop in config.troops)
        {
            if (troop.troopUpgradePath_id == "ranger")
            {
                troop.abilities_id = new[] { longRifle.id };
            }
        }
        config.campaignGroups[0].battleCost = null;
    }
    // ---- a new player's first battle (end) ----
}
