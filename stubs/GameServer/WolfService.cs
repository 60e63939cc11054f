// Stand-in for the game's server (outside code): answers each request of a batch with a response of its type.
using System;
using System.Collections.Generic;
using System.Threading;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

namespace GameServerStandIn
{
    /// <summary>
    /// Answers one request. A request that leaves its type unset is typed by the payload it
    /// carries. The first sync of an account makes its player: a new profile whose home base has
    /// the first level of each building the game config's default layout places. The stand-in runs no wars, validates no store receipt (its store never takes
    /// money) and knows no promo code, and it says so in its answers. It lets every store purchase
    /// start, and draws a chest's prize from a table of its own.
    /// </summary>
    public class WolfService
    {
        private int nextAllianceId;
        private int nextRewardId;
        private readonly Random random = new Random();

        public WolfServiceResp Handle(ServerAccount account, WolfServiceReq req)
        {
            ReqRepType type = req.type != ReqRepType.Unknown ? req.type : TypeOfPayload(req);
            var resp = new WolfServiceResp { id = req.id, type = type, status = RespStatus.OK };

            switch (type)
            {
                case ReqRepType.Unknown:
                    resp.status = RespStatus.ERROR;
                    resp.errorMessage = "The request carries no payload";
                    break;
                case ReqRepType.PreSync:
                    resp.preSync = new RespPreSync { faction = account.Player.profile.faction };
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
                    resp.respSync = new RespSync { player = account.Player, serverTime = Now() };
                    break;
                case ReqRepType.Abdicate:
                    resp.abdicate = new RespAbdicate { status = AbdicateStatus.OkAbdicateStatus };
                    break;
                case ReqRepType.ChangeRole:
                    resp.changeRole = new RespChangeRole { status = RespChangeRole.ChangeRoleStatus.Ok };
                    break;
                case ReqRepType.AttackContestNode:
                    resp.attackContestNode = new RespAttackContestNode
                    {
                        status = RespAttackContestNode.AttackContestNodeStatus.NoWarInProgressAttackContestNodeStatus
                    };
                    break;
                case ReqRepType.ClaimMembership:
                    resp.claimMembership = new RespClaimMembership();
                    break;
                case ReqRepType.ConsumePurchase:
                    resp.consumePurchase = new RespConsumePurchase
                    {
                        result = RespConsumePurchase.Result.Failed,
                        showError = true
                    };
                    break;
                case ReqRepType.CreateAlliance:
                    resp.createAlliance = new RespCreateAlliance
                    {
                        allianceId = "alliance-" + Interlocked.Increment(ref nextAllianceId)
                    };
                    break;
                case ReqRepType.StartPurchase:
                    resp.startPurchase = new RespStartPurchase { result = RespStartPurchase.Result.Ok };
                    break;
                case ReqRepType.BuyChest:
                    resp.buyChest = BuyChest(account, req.buyChest);
                    if (resp.buyChest == null)
                    {
                        resp.status = RespStatus.ERROR;
                        resp.errorMessage = "No such chest: " + req.buyChest.shopChestId;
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
                    }
                    break;
                case ReqRepType.RedeemPromoCode:
                    resp.redeemPromoCode = new RespRedeemPromoCode
                    {
                        result = RespRedeemPromoCode.RedeemPromoCodeResult.InvalidCode
                    };
                    break;
            }

            GameServer.Log(account.Clide + " " + type + " #" + req.id + ": " + resp.status);
            return resp;
        }

        /// <summary>
        /// The stand-in's chests: each could hold an amount of any resource but premium (50 for
        /// each unit of the chest's price) or any boost of the config; the prize is drawn at
        /// random and kept until the player claims or stashes it. Null for a chest the shop does
        /// not sell.
        /// </summary>
        private RespBuyChest BuyChest(ServerAccount account, ReqBuyChest req)
        {
            GameConfig config = Config.Shared;
            ShopChestItem chest = req == null ? null : config.GetShopChestById(req.shopChestId);
            if (chest == null)
            {
                return null;
            }
            string sourceId = chest.chestIds.Length > 0 ? chest.chestIds[0] : chest.id;
            int amount = 50 * Math.Max(1, chest.cost == null ? 1 : chest.cost.amount);
            var possible = new List<BaseReward>();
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
            return new RespBuyChest { reward = reward };
        }

        private static long Now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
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

            GameServer.Log("new player " + account.Clide + " with " + entities.Count + " buildings");
            return new PlayerTO
            {
                profile = new ProfileTO
                {
                    clide = account.Clide,
                    level = 1,
                    registrationTimestamp = Now()
                },
                villageLayout = new VillageLayout(Config.Root) { entities = entities.ToArray() },
                troopLevels = new TroopLevelsTO(),
                inventory = new InventoryCollectionTO(),
                profileExtra = new ProfileExtraTO()
            };
        }

        private static ReqRepType TypeOfPayload(WolfServiceReq req)
        {
            if (req.preSync != null) return ReqRepType.PreSync;
            if (req.sync != null) return ReqRepType.Sync;
            if (req.abdicate != null) return ReqRepType.Abdicate;
            if (req.approveMembership != null) return ReqRepType.ApproveMembership;
            if (req.assignTroopToBuilding != null) return ReqRepType.AssignTroopToBuilding;
            if (req.attackContestNode != null) return ReqRepType.AttackContestNode;
            if (req.buyResource != null) return ReqRepType.BuyResource;
            if (req.cancelMembership != null) return ReqRepType.CancelMembership;
            if (req.changeRole != null) return ReqRepType.ChangeRole;
            if (req.chargeBuilding != null) return ReqRepType.ChargeBuilding;
            if (req.claimMembership != null) return ReqRepType.ClaimMembership;
            if (req.claimTutorialGift != null) return ReqRepType.ClaimTutorialGift;
            if (req.completeQuest != null) return ReqRepType.CompleteQuest;
            if (req.confirmFaction != null) return ReqRepType.ConfirmFaction;
            if (req.consumeInventory != null) return ReqRepType.ConsumeInventory;
            if (req.consumePurchase != null) return ReqRepType.ConsumePurchase;
            if (req.contributeToAllianceProject != null) return ReqRepType.ContributeToAllianceProject;
            if (req.createAlliance != null) return ReqRepType.CreateAlliance;
            if (req.editVillage != null) return ReqRepType.EditVillage;
            if (req.redeemPromoCode != null) return ReqRepType.RedeemPromoCode;
            if (req.startPurchase != null) return ReqRepType.StartPurchase;
            if (req.buyChest != null) return ReqRepType.BuyChest;
            if (req.claimReward != null) return ReqRepType.ClaimReward;
            if (req.stashReward != null) return ReqRepType.StashReward;
            return ReqRepType.Unknown;
        }
    }
}
