// Stand-in for the game's server (outside code): answers each request of a batch with a response of its type.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

namespace GameServerStandIn
{
    /// <summary>
    /// Answers one request with a response of its type, carrying an empty payload of that type
    /// where the type has one. A request that leaves its type unset is typed by the payload it
    /// carries. The first sync of an account makes its player: a new profile in the config's first
    /// faction, with the troops it seeds, whose home base has the first level of each building the
    /// game config's default layout places. Entering a contest puts it in the contest's first
    /// stage, where it stays unless ContestStageSeconds gives each stage an end time: then a stage
    /// that has run out moves on to the template's next one when the contests are asked for, and
    /// past the last the contest is over. Paying to skip ends it. Alliance requests go to the
    /// AllianceService, the alliance wars to the WarService, the kingdom leagues to the LeagueService, raids and replays to the BattleService. The stand-in validates no store receipt (its store never takes money) and knows no promo code, and it says so in its answers.
    /// It lets every store purchase start, and draws a chest's prize from a table of its own: a bought
    /// chest's in the answer, a stored chest's as a live notification with the answer to its use.
    /// </summary>
    public class WolfService
    {
        private readonly AllianceService alliances = new AllianceService();
        private readonly BattleService battles = new BattleService();
        private readonly WarService wars;
        private readonly LeagueService leagues;
        private int nextRewardId;
        private readonly Random random = new Random();

        /// <summary>
        /// How long each contest stage lasts; 0 for stages with no end.
        /// </summary>
        public long ContestStageSeconds;

        /// <summary>
        /// The news feed config that each sync hands over; none when null.
        /// </summary>
        public com.torvinex.wolf.newsconfig.NewsConfig News;

        /// <summary>
        /// Each account that has called, by clide, for the visits of other players.
        /// </summary>
        private readonly Dictionary<string, ServerAccount> accountsByClide = new Dictionary<string, ServerAccount>();

        public WolfService()
        {
            wars = new WarService(alliances, clide => { ServerAccount a; return accountsByClide.TryGetValue(clide, out a) ? a : null; }, StageEnd);
            leagues = new LeagueService(alliances, clide => { ServerAccount a; return accountsByClide.TryGetValue(clide, out a) ? a : null; });
        }

        public WolfServiceResp Handle(ServerAccount account, WolfServiceReq req)
        {
            ReqRepType type = req.type != ReqRepType.Unknown ? req.type : TypeOfPayload(req);
            var resp = new WolfServiceResp { id = req.id, type = type, status = RespStatus.OK };
            SetEmptyPayload(resp, type);
            accountsByClide[account.Clide] = account;
            resp.notifications = alliances.TakeLive(account.Clide);

            if (alliances.Handle(account, type, req, resp))
            {
                GameServer.Log(account.Clide + " " + type + " #" + req.id + ": " + resp.status);
                return resp;
            }

            if (battles.Handle(account, type, req, resp, accountsByClide.Values))
            {
                GameServer.Log(account.Clide + " " + type + " #" + req.id + ": " + resp.status);
                return resp;
            }

            switch (type)
            {
                case ReqRepType.Unknown:
                    resp.status = RespStatus.ERROR;
                    resp.errorMessage = "The request carries no payload";
                    break;
                case ReqRepType.PreSync:
                    resp.preSync.faction = account.Player.profile.faction;
                    break;
                case ReqRepType.Sync:
                    if (account.Player == null)
                    {
                        account.Player = NewPlayer(account);
                    }
                    if (req.sync.overrideTutorialGroup != 0)
                    {
                        account.Player.profile.tutorialGroup = req.sync.overrideTutorialGroup;
                    }
                    resp.respSync.player = account.Player;
                    resp.respSync.missedNotifications = account.MissedNotifications.ToArray();
                    // A reward handed over as missed is the player's to claim.
                    account.MissedNotifications.FindAll(n => n.reward != null).ForEach(n => account.PendingRewards[n.reward.id] = n.reward);
                    account.MissedNotifications.Clear();
                    resp.respSync.newsConfig = News;
                    resp.respSync.serverTime = Now();
                    alliances.FillSync(account, resp.respSync);
                    battles.FillSync(account, resp.respSync);
                    break;
                case ReqRepType.AttackContestNode:
                    wars.Attack(account, req.attackContestNode, resp.attackContestNode);
                    battles.KeepWarBattle(account, resp.attackContestNode.playerToAttack);
                    break;
                case ReqRepType.FinishBattle:
                    wars.Finished(account, req.finishBattle.result);
                    break;
                case ReqRepType.ConsumePurchase:
                    resp.consumePurchase.result = RespConsumePurchase.Result.Failed;
                    resp.consumePurchase.showError = true;
                    break;
                case ReqRepType.StartPurchase:
                    resp.startPurchase.result = RespStartPurchase.Result.Ok;
                    break;
                case ReqRepType.BuyChest:
                    resp.buyChest = BuyChest(account, req.buyChest);
                    if (resp.buyChest == null)
                    {
                        resp.status = RespStatus.ERROR;
                        resp.errorMessage = "No such chest: " + (req.buyChest == null ? "" : req.buyChest.shopChestId);
                    }
                    break;
                case ReqRepType.ConsumeInventory:
                    if (req.consumeInventory != null && req.consumeInventory.reward is ChestReward)
                    {
                        OpenStoredChest(account, (ChestReward)req.consumeInventory.reward, resp);
                    }
                    break;
                case ReqRepType.ClaimReward:
                case ReqRepType.StashReward:
                    string rewardId = type == ReqRepType.ClaimReward ? req.claimReward.rewardId : req.stashReward.rewardId;
                    RewardTO pending;
                    if (!string.IsNullOrEmpty(rewardId) && account.PendingRewards.TryGetValue(rewardId, out pending))
                    {
                        pending.claimed = true;
                        account.PendingRewards.Remove(rewardId);
                        if (type == ReqRepType.ClaimReward && pending.rewardTemplate is TroopUnlockReward)
                        {
                            UnlockTroop(account, (TroopUnlockReward)pending.rewardTemplate);
                        }
                        if (type == ReqRepType.ClaimReward && pending.rewardTemplate is PlayerXPReward)
                        {
                            AddXp(account.Player.profile, ((PlayerXPReward)pending.rewardTemplate).xp);
                        }
                    }
                    break;
                case ReqRepType.RedeemPromoCode:
                    resp.redeemPromoCode.result = RespRedeemPromoCode.RedeemPromoCodeResult.InvalidCode;
                    break;
                case ReqRepType.EnrollContest:
                    EnrollContest(account, req.enrollContest.contestId, resp.enrollContest);
                    break;
                case ReqRepType.GetContests:
                    account.Contests.ForEach(c => leagues.MoveOn(c, MoveOnIfRunOut));
                    resp.getContests.contests = account.Contests.ToArray();
                    break;
                case ReqRepType.PayToSkipContest:
                    PayToSkipContest(account, req.payToSkipContest.contestId, resp.payToSkipContest);
                    break;
                case ReqRepType.SetSnsPreference:
                    if (account.Player != null)
                    {
                        account.Player.snsPreference = req.setSnsPreference.preference;
                    }
                    break;
                case ReqRepType.SaveTimelines:
                    if (account.Player != null)
                    {
                        account.Player.timelines = req.saveTimelines.timelines;
                    }
                    break;
                case ReqRepType.NamePlayer:
                    if (account.Player != null)
                    {
                        account.Player.profile.name = req.namePlayer.name;
                        ProfileExtraTO extra = account.Player.profileExtra;
                        if (!req.namePlayer.isDefault && extra != null && extra.nameChangesAvailable > 0)
                        {
                            extra.nameChangesAvailable--;
                        }
                    }
                    break;
                case ReqRepType.SetSwitch:
                    // The player's switches come back with the profile at the next sync.
                    ProfileTO profile = account.Player.profile;
                    profile.switches = profile.switches.Where(id => id != req.setSwitch.switchId).Concat(req.setSwitch.value ? new[] { req.setSwitch.switchId } : new string[0]).ToArray();
                    break;
                case ReqRepType.ReportOffence:
                    GameServer.Log(account.Clide + " reports " + req.reportOffence.targetId + ": " + req.reportOffence.reason);
                    break;
                case ReqRepType.SendChat:
                    GameServer.Log(account.Clide + " says in " + req.sendChat.scope + " chat " + req.sendChat.channelId + ": " + req.sendChat.text
                        + (req.sendChat.sharedBattle != null ? " (shares battle " + req.sendChat.sharedBattle.battleId + ")" : string.Empty));
                    break;
                case ReqRepType.Leaderboard:
                    resp.leaderboard = PlayerLeaderboard(req.leaderboard);
                    break;
                case ReqRepType.VisitPlayer:
                    ServerAccount visited;
                    if (accountsByClide.TryGetValue(req.visitPlayer.clide, out visited) && visited.Player != null)
                    {
                        resp.visitPlayer.player = visited.Player;
                    }
                    else
                    {
                        resp.status = RespStatus.ERROR;
                        resp.errorMessage = "No player " + req.visitPlayer.clide;
                    }
                    break;
            }

            GameServer.Log(account.Clide + " " + type + " #" + req.id + ": " + resp.status);
            return resp;
        }

        /// <summary>
        /// Puts the account in the contest, at the contest's first stage past None; one contest of
        /// each kind at a time.
        /// </summary>
        private void EnrollContest(ServerAccount account, string contestId, RespEnrollContest resp)
        {
            ContestTemplate template = Config.Shared.GetContestById(contestId);
            if (template == null)
            {
                resp.status = RespEnrollContest.EnrollContestStatus.NotAvailableEnrollContestStatus;
                return;
            }
            if (template.type == ContestType.War)
            {
                wars.Declare(account, template, resp);
                return;
            }
            ContestTO current = account.Contests.Find(c => c.type == template.type);
            if (current != null && current.stage != ContestStageType.ContestStageNone && !string.IsNullOrEmpty(current.contestId))
            {
                resp.status = RespEnrollContest.EnrollContestStatus.AlreadyEnrolledEnrollContestStatus;
                return;
            }
            ContestStage first = Array.Find(template.stages, s => s.type != ContestStageType.ContestStageNone && s.type != ContestStageType.ContestStageUnknown);
            var contest = new ContestTO
            {
                contestId = template.id,
                type = template.type,
                stage = first == null ? ContestStageType.ContestStageWaiting : first.type,
                stageStartTime = Now(),
                round = template.type == ContestType.EliteMode ? 1 : 0,
                stageEndTime = StageEnd()
            };
            // The longest elite service outlasts the service.
            contest.bestStreak = current == null ? 0 : current.bestStreak;
            if (template.type == ContestType.KingdomLeague)
            {
                // The player's alliance joins the league that waits for alliances, or starts one.
                contest = leagues.Enrol(account, contest);
            }
            if (template.type == ContestType.PersonalTournament && template.contestConfig is PersonalTournamentConfig)
            {
                // The standings start with the player alone, with every scoring fight to go.
                contest.ptProgress = new[] { new PTProgressItemTO { player = account.Player, fightsRemaining = ((PersonalTournamentConfig)template.contestConfig).fightsForScoring } };
            }
            account.Contests.Remove(current);
            account.Contests.Add(contest);
            resp.status = RespEnrollContest.EnrollContestStatus.OkEnrollContestStatus;
            resp.contest = contest;
        }

        private long StageEnd()
        {
            return ContestStageSeconds > 0 ? Now() + ContestStageSeconds * 1000 : 0;
        }

        /// <summary>
        /// Moves a contest whose stage has run out to its template's next stage (elite mode counts
        /// its days in round), or over when it was the last.
        /// </summary>
        private void MoveOnIfRunOut(ContestTO contest)
        {
            ContestTemplate template = Config.Shared.GetContestById(contest.contestId);
            if (template == null || contest.stageEndTime == 0 || contest.stageEndTime > Now())
            {
                return;
            }
            int index = template.type == ContestType.EliteMode && contest.stage == ContestStageType.ContestStageInProgress
                ? contest.round - 1 : Array.FindIndex(template.stages, s => s.type == contest.stage);
            ContestStage next = index + 1 < template.stages.Length ? template.stages[index + 1] : null;
            contest.stageStartTime = Now();
            if (next == null)
            {
                contest.contestId = string.Empty;
                contest.stage = ContestStageType.ContestStageNone;
                contest.stageEndTime = 0;
                return;
            }
            contest.stage = next.type;
            contest.round = template.type == ContestType.EliteMode ? index + 2 : contest.round;
            // A day of elite service served may make the longest service.
            contest.bestStreak = template.type == ContestType.EliteMode ? Math.Max(contest.bestStreak, contest.round - 1) : contest.bestStreak;
            contest.stageEndTime = StageEnd();
        }

        /// <summary>
        /// Ends the wait of the account's contest at once: the contest is over and another may be
        /// entered.
        /// </summary>
        private static void PayToSkipContest(ServerAccount account, string contestId, RespPayToSkipContest resp)
        {
            ContestTO current = account.Contests.Find(c => c.contestId == contestId);
            if (current == null || current.stage == ContestStageType.ContestStageNone)
            {
                resp.status = RespPayToSkipContest.PayToSkipContestStatus.NothingToSkipPayToSkipContestStatus;
                return;
            }
            var ended = new ContestTO { type = current.type, stage = ContestStageType.ContestStageNone, stageStartTime = Now(), bestStreak = current.bestStreak };
            account.Contests.Remove(current);
            account.Contests.Add(ended);
            resp.status = RespPayToSkipContest.PayToSkipContestStatus.OkPayToSkipContestStatus;
            resp.contest = ended;
        }

        /// <summary>
        /// A bought chest's prize, drawn by DrawChestPrize. Null for a chest the shop does not sell.
        /// </summary>
        private RespBuyChest BuyChest(ServerAccount account, ReqBuyChest req)
        {
            ShopChestItem chest = req == null ? null : Config.Shared.GetShopChestById(req.shopChestId);
            if (chest == null)
            {
                return null;
            }
            // A scheduled shop item's purchase time goes with the player to the next sync.
            if (!string.IsNullOrEmpty(req.itemId) && account.Player != null)
            {
                account.Player.scheduledItems = account.Player.scheduledItems.Where(s => s.id != req.itemId)
                    .Append(new PlayerStatTO { id = req.itemId, value = Now() }).ToArray();
            }
            string sourceId = chest.chestIds.Length > 0 ? chest.chestIds[0] : chest.id;
            RewardTO reward = DrawChestPrize(account, sourceId, chest.cost == null ? 1 : chest.cost.amount);
            return reward == null ? null : new RespBuyChest { reward = reward };
        }

        /// <summary>
        /// A chest opened from the inventory: its prize is drawn and handed over as a live reward
        /// notification with the answer. The price that sizes the prize is that of a shop chest
        /// holding it, or 1.
        /// </summary>
        private void OpenStoredChest(ServerAccount account, ChestReward chest, WolfServiceResp resp)
        {
            int price = 1;
            foreach (ShopChestItem shopChest in Config.Shared.shopChests)
            {
                if (shopChest.cost != null && Array.IndexOf(shopChest.chestIds, chest.chestId_id) >= 0)
                {
                    price = shopChest.cost.amount;
                    break;
                }
            }
            RewardTO reward = DrawChestPrize(account, chest.chestId_id, price);
            if (reward != null)
            {
                resp.notifications = resp.notifications.Concat(new[] { new NotificationTO { id = reward.id, type = NotificationTO.NotificationType.Reward, timestamp = Now(), reward = reward } }).ToArray();
            }
        }

        /// <summary>
        /// The stand-in's chests: each could hold an amount of any resource but premium (50 for
        /// each unit of the chest's price) or any boost of the config; the prize is drawn at
        /// random and kept until the player claims or stashes it. Null when there is nothing to
        /// draw.
        /// </summary>
        private RewardTO DrawChestPrize(ServerAccount account, string sourceId, int price)
        {
            GameConfig config = Config.Shared;
            int amount = 50 * Math.Max(1, price);
            var possible = new List<BaseReward>();
            ClientChestTemplate clientChest = config.GetClientChestById(sourceId);
            if (clientChest != null && clientChest.supplyDrop)
            {
                return SupplyDropPrize(account, sourceId);
            }
            foreach (ResourceTemplate resource in config.resourceTemplates)
            {
                if (resource.type != ResourceType.Premium && resource.type != ResourceType.NA)
                {
                    possible.Add(new CurrencyReward
                    {
                        resource = new Resource { type = resource.type, amount = amount },
                        sourceType = RewardSourceType.Chest,
                        sourceId = sourceId
                    });
                }
            }
            foreach (BattleBoost boost in config.boosts)
            {
                possible.Add(new BattleBoosterReward { boost_id = boost.id, sourceType = RewardSourceType.Chest, sourceId = sourceId });
            }
            if (possible.Count == 0)
            {
                return null;
            }

            BaseReward prize;
            lock (random)
            {
                prize = possible[random.Next(possible.Count)];
            }
            var reward = new RewardTO
            {
                id = "reward-" + Interlocked.Increment(ref nextRewardId),
                rewardTemplate = prize,
                possibleRewards = possible.ToArray()
            };
            account.PendingRewards[reward.id] = reward;
            return reward;
        }

        /// <summary>
        /// A supply drop holds a troop of the player's faction: the first of the config's troop
        /// paths the player has not unlocked, or, once it has them all, the first (a duplicate, which
        /// the game turns into sparks). Null when the faction has no troop path.
        /// </summary>
        private RewardTO SupplyDropPrize(ServerAccount account, string sourceId)
        {
            var possible = new List<BaseReward>();
            TroopUpgradePath pick = null;
            foreach (TroopUpgradePath path in Config.Shared.troopUpgradePaths)
            {
                if (path.troopIdentity == null || account.Player == null || path.troopIdentity.faction_id != account.Player.profile.faction)
                {
                    continue;
                }
                possible.Add(new TroopUnlockReward { troopUpgradePath_id = path.id, sourceType = RewardSourceType.Chest, sourceId = sourceId });
                if (pick == null || (HasTroop(account, pick.id) && !HasTroop(account, path.id)))
                {
                    pick = path;
                }
            }
            if (pick == null)
            {
                return null;
            }
            var reward = new RewardTO
            {
                id = "reward-" + Interlocked.Increment(ref nextRewardId),
                rewardTemplate = possible.Find(r => ((TroopUnlockReward)r).troopUpgradePath_id == pick.id),
                possibleRewards = possible.ToArray()
            };
            account.PendingRewards[reward.id] = reward;
            return reward;
        }

        /// <summary>
        /// Whether the player has the path's troop at level 1 or above.
        /// </summary>
        private static bool HasTroop(ServerAccount account, string upgradePathId)
        {
            foreach (TroopLevelTO level in account.Player.troopLevels.levels)
            {
                TroopTemplate troop = Config.Shared.GetTroopById(level.troopId);
                if (troop != null && troop.troopUpgradePath_id == upgradePathId && troop.level >= 1)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A claimed troop prize: a troop new to the player joins it at level 1.
        /// </summary>
        private static void UnlockTroop(ServerAccount account, TroopUnlockReward reward)
        {
            TroopUpgradePath path = Config.Shared.GetTroopUpgradePathById(reward.troopUpgradePath_id);
            if (account.Player == null || path == null || HasTroop(account, path.id))
            {
                return;
            }
            foreach (TroopTemplate troop in Config.Shared.troops)
            {
                if (troop.troopUpgradePath_id == path.id && troop.level == 1)
                {
                    var levels = new List<TroopLevelTO>(account.Player.troopLevels.levels);
                    levels.Add(new TroopLevelTO { troopId = troop.id, techniqueLevel = 1, unlockedTime = Now() });
                    account.Player.troopLevels.levels = levels.ToArray();
                    return;
                }
            }
        }

        /// <summary>
        /// Claimed experience, as the game adds it: crossing a higher player level reaches the
        /// highest one crossed, and its level-up rewards in currency are added to the player's
        /// resources.
        /// </summary>
        private static void AddXp(ProfileTO profile, int xp)
        {
            profile.xp += xp;
            PlayerLevel reached = Config.Shared.playerLevels.Where(l => l.xpRequired <= profile.xp).OrderBy(l => l.level).LastOrDefault();
            if (reached == null || reached.level <= profile.level)
            {
                return;
            }
            profile.level = reached.level;
            foreach (CurrencyReward reward in reached.levelupRewards.OfType<CurrencyReward>())
            {
                Resource had = profile.resources.FirstOrDefault(r => r != null && r.type == reward.resource.type);
                if (had == null)
                {
                    had = new Resource { type = reward.resource.type };
                    profile.resources = profile.resources.Concat(new[] { had }).ToArray();
                }
                had.amount += reward.resource.amount;
            }
        }

        private static long Now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        /// <summary>
        /// A board of players (the alliance boards are answered by the alliances): every player
        /// the server keeps, by the honour in its profile (on elite mode's streak boards, by
        /// EliteStreak), most first, a page from the offset asked; a row carries the player's profile.
        /// </summary>
        private RespLeaderboard PlayerLeaderboard(ReqLeaderboard req)
        {
            var board = new LeaderboardTO { type = req.type, offset = req.offset };
            bool streak = req.type == LeaderboardType.EliteLeaderboardByStreak || req.type == LeaderboardType.EliteLeaderboardByStreakAllTime;
            board.playerItems = accountsByClide.Values.Where(a => a.Player != null)
                .OrderByDescending(a => streak ? EliteStreak(a, req.type == LeaderboardType.EliteLeaderboardByStreakAllTime) : Honour(a.Player.profile)).ThenBy(a => a.Clide, StringComparer.Ordinal)
                .Skip(Math.Max(0, req.offset)).Take(Math.Max(0, req.count))
                .Select(a => new PlayerLeaderBoardItemTO { player = new PlayerTO { profile = a.Player.profile } }).ToArray();
            return new RespLeaderboard { leaderboard = board };
        }

        /// <summary>
        /// The days of elite service: those served in the service now running, or the longest
        /// service ever (the elite contest's bestStreak).
        /// </summary>
        private static int EliteStreak(ServerAccount account, bool longest)
        {
            ContestTO elite = account.Contests.Find(c => c.type == ContestType.EliteMode);
            if (elite == null)
            {
                return 0;
            }
            if (longest)
            {
                return elite.bestStreak;
            }
            return elite.stage == ContestStageType.ContestStageInProgress ? elite.round - 1 : 0;
        }

        private static int Honour(ProfileTO profile)
        {
            Resource honour = profile.resources == null ? null : profile.resources.FirstOrDefault(r => r != null && r.type == ResourceType.Honour);
            return honour == null ? 0 : honour.amount;
        }

        private static PlayerTO NewPlayer(ServerAccount account)
        {
            GameConfig config = Config.Shared;
            var entities = new List<LayoutEntity>();
            CanvasLayoutConfig canvas = config.globals.defaultCanvasLayout;
            if (canvas != null)
            {
                uint nextId = 1;
                foreach (var position in canvas.setBuildingPositions)
                {
                    BuildingTemplate first = null;
                    foreach (BuildingTemplate building in config.buildings)
                    {
                        if (building != null && building.buildingUpgradePath_id == position.upgradePath_id
                            && (first == null || building.level < first.level))
                        {
                            first = building;
                        }
                    }
                    if (first == null)
                    {
                        continue;
                    }
                    entities.Add(new LayoutEntity(Config.Root)
                    {
                        id = nextId++,
                        entityId = first.id,
                        type = LayoutEntityType.Building,
                        x = position.x,
                        y = position.y
                    });
                }
            }

            // The player is put in the config's first faction, with the troops it seeds.
            FactionConfig faction = config.factionConfigs.Length > 0 ? config.factionConfigs[0] : null;
            var troops = new List<TroopLevelTO>();
            if (faction != null)
            {
                foreach (TroopTemplate troop in faction.seededTroops)
                {
                    if (troop != null)
                    {
                        troops.Add(new TroopLevelTO { troopId = troop.id, techniqueLevel = 1, unlockedTime = Now() });
                    }
                }
            }

            GameServer.Log("new player " + account.Clide + " with " + entities.Count + " buildings");
            return new PlayerTO
            {
                profile = new ProfileTO
                {
                    clide = account.Clide,
                    level = 1,
                    registrationTimestamp = Now(),
                    faction = faction == null ? string.Empty : faction.id
                },
                villageLayout = new VillageLayout(Config.Root) { entities = entities.ToArray() },
                troopLevels = new TroopLevelsTO { levels = troops.ToArray() },
                inventory = new InventoryCollectionTO(),
                // A new player has the one name change that asks for its name.
                profileExtra = new ProfileExtraTO { nameChangesAvailable = 1 }
            };
        }

        /// <summary>
        /// The payload field of a type is named after it (Abdicate: abdicate); the first one set
        /// names the request's type.
        /// </summary>
        private static ReqRepType TypeOfPayload(WolfServiceReq req)
        {
            foreach (ReqRepType type in Enum.GetValues(typeof(ReqRepType)))
            {
                FieldInfo field = PayloadField(typeof(WolfServiceReq), type);
                if (field != null && field.GetValue(req) != null)
                {
                    return type;
                }
            }
            return ReqRepType.Unknown;
        }

        /// <summary>
        /// Every answer of a type that has a response payload carries one; the cases in Handle
        /// fill in what the stand-in knows.
        /// </summary>
        private static void SetEmptyPayload(WolfServiceResp resp, ReqRepType type)
        {
            FieldInfo field = type == ReqRepType.Sync ? typeof(WolfServiceResp).GetField("respSync") : PayloadField(typeof(WolfServiceResp), type);
            if (field != null)
            {
                field.SetValue(resp, Activator.CreateInstance(field.FieldType));
            }
        }

        private static FieldInfo PayloadField(Type envelope, ReqRepType type)
        {
            if (type == ReqRepType.Unknown)
            {
                return null;
            }
            string name = type.ToString();
            return envelope.GetField(char.ToLowerInvariant(name[0]) + name.Substring(1), BindingFlags.Public | BindingFlags.Instance);
        }
    }
}
