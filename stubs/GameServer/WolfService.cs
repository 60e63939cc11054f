// Stand-in for the game's server (outside code): answers each request of a batch with a response of its type.
using System.Threading;
using com.torvinex.wolf.commands;

namespace GameServerStandIn
{
    /// <summary>
    /// Answers one request. A request that leaves its type unset is typed by the payload it
    /// carries. The stand-in runs no wars, validates no store receipt (its store never takes
    /// money) and knows no promo code, and it says so in its answers.
    /// </summary>
    public class WolfService
    {
        private int nextAllianceId;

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

        private static ReqRepType TypeOfPayload(WolfServiceReq req)
        {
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
            return ReqRepType.Unknown;
        }
    }
}
