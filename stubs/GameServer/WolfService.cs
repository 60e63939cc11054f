// Stand-in for the game's server (outside code): answers each request of a batch with a response of its type.
using System;
using System.Collections.Generic;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

namespace GameServerStandIn
{
    /// <summary>
    /// Answers one request. A request that leaves its type unset is typed by the payload it
    /// carries. The first sync of an account makes its player: a new profile whose home base has
    /// the first level of each building the game config's default layout places. Alliance requests go to the AllianceService. The stand-in runs no wars, validates no store receipt (its store never takes
    /// money) and knows no promo code, and it says so in its answers.
    /// </summary>
    public class WolfService
    {
        private readonly AllianceService alliances = new AllianceService();

        public WolfServiceResp Handle(ServerAccount account, WolfServiceReq req)
        {
            ReqRepType type = req.type != ReqRepType.Unknown ? req.type : TypeOfPayload(req);
            var resp = new WolfServiceResp { id = req.id, type = type, status = RespStatus.OK };

            if (alliances.Handle(account, type, req, resp))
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
                    alliances.FillPlayer(account, account.Player);
                    resp.respSync = new RespSync { player = account.Player, serverTime = Now() };
                    break;
                case ReqRepType.AttackContestNode:
                    resp.attackContestNode = new RespAttackContestNode
                    {
                        status = RespAttackContestNode.AttackContestNodeStatus.NoWarInProgressAttackContestNodeStatus
                    };
                    break;
                case ReqRepType.ConsumePurchase:
                    resp.consumePurchase = new RespConsumePurchase
                    {
                        result = RespConsumePurchase.Result.Failed,
                        showError = true
                    };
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
            if (req.requestMembership != null) return ReqRepType.RequestMembership;
            if (req.leaveAlliance != null) return ReqRepType.LeaveAlliance;
            if (req.kickMember != null) return ReqRepType.KickMember;
            if (req.findAlliance != null) return ReqRepType.FindAlliance;
            if (req.getAllianceRecommendations != null) return ReqRepType.GetAllianceRecommendations;
            if (req.getAllianceProjects != null) return ReqRepType.GetAllianceProjects;
            if (req.getAllianceMembers != null) return ReqRepType.GetAllianceMembers;
            if (req.setAllianceFlag != null) return ReqRepType.SetAllianceFlag;
            if (req.setPersonalFlag != null) return ReqRepType.SetPersonalFlag;
            if (req.updateAllianceSettings != null) return ReqRepType.UpdateAllianceSettings;
            if (req.payToSkipAllianceProjectCooldown != null) return ReqRepType.PayToSkipAllianceProjectCooldown;
            if (req.leaderboard != null) return ReqRepType.Leaderboard;
            return ReqRepType.Unknown;
        }
    }
}
