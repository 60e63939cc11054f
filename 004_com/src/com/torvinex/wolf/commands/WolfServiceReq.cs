using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Request</b> One request of a batch: its id, its type and the one payload it carries */
public class WolfServiceReq : ValvivexItem {

    /** Matches the request to its response */
    // Field number:   1
    [DefaultValue(0)]
    public int id;

    // Field number:   2
    [DefaultValue(ReqRepType.Unknown)]
    public ReqRepType type;

    // Field number:  11
    [DefaultValue((object)null)]
    public ReqPreSync preSync;

    // Field number:  12
    [DefaultValue((object)null)]
    public ReqSync sync;

    // Field number:  13
    [DefaultValue((object)null)]
    public ReqAbdicate abdicate;

    // Field number:  14
    [DefaultValue((object)null)]
    public ReqApproveMembership approveMembership;

    // Field number:  15
    [DefaultValue((object)null)]
    public ReqAssignTroopToBuilding assignTroopToBuilding;

    // Field number:  16
    [DefaultValue((object)null)]
    public ReqAttackContestNode attackContestNode;

    // Field number:  17
    [DefaultValue((object)null)]
    public ReqBuyResource buyResource;

    // Field number:  18
    [DefaultValue((object)null)]
    public ReqCancelMembership cancelMembership;

    // Field number:  19
    [DefaultValue((object)null)]
    public ReqChangeRole changeRole;

    // Field number:  20
    [DefaultValue((object)null)]
    public ReqChargeBuilding chargeBuilding;

    // Field number:  21
    [DefaultValue((object)null)]
    public ReqClaimMembership claimMembership;

    // Field number:  22
    [DefaultValue((object)null)]
    public ReqClaimTutorialGift claimTutorialGift;

    // Field number:  23
    [DefaultValue((object)null)]
    public ReqCompleteQuest completeQuest;

    // Field number:  24
    [DefaultValue((object)null)]
    public ReqConfirmFaction confirmFaction;

    // Field number:  25
    [DefaultValue((object)null)]
    public ReqConsumeInventory consumeInventory;

    // Field number:  26
    [DefaultValue((object)null)]
    public ReqConsumePurchase consumePurchase;

    // Field number:  27
    [DefaultValue((object)null)]
    public ReqContributeToAllianceProject contributeToAllianceProject;

    // Field number:  28
    [DefaultValue((object)null)]
    public ReqCreateAlliance createAlliance;

    // Field number:  29
    [DefaultValue((object)null)]
    public ReqEditVillage editVillage;

    // Field number:  30
    [DefaultValue((object)null)]
    public ReqRedeemPromoCode redeemPromoCode;

    // Field number:  40
    [DefaultValue((object)null)]
    public ReqFindPlayerToAttack findPlayerToAttack;

    // Field number:  41
    [DefaultValue((object)null)]
    public ReqStartCampaign startCampaign;

    // Field number:  42
    [DefaultValue((object)null)]
    public ReqPayForBattle payForBattle;

    // Field number:  43
    [DefaultValue((object)null)]
    public ReqSaveCampaign saveCampaign;

    // Field number:  44
    [DefaultValue((object)null)]
    public ReqFinishBattle finishBattle;

    // Field number:  45
    [DefaultValue((object)null)]
    public ReqRecordOngoingBattleStart recordOngoingBattleStart;

    // Field number:  46
    [DefaultValue((object)null)]
    public ReqRecordOngoingBattleInput recordOngoingBattleInput;

    // Field number:  47
    [DefaultValue((object)null)]
    public ReqReplayAttack replayAttack;
    // Field number:  70
    [DefaultValue((object)null)]
    public ReqEnrollContest enrollContest;

    // Field number:  71
    [DefaultValue((object)null)]
    public ReqGetContests getContests;

    // Field number:  72
    [DefaultValue((object)null)]
    public ReqPayToSkipContest payToSkipContest;

    // Field number:  73
    [DefaultValue((object)null)]
    public ReqSetSnsPreference setSnsPreference;

    // Field number:  100
    [DefaultValue((object)null)]
    public ReqStartPurchase startPurchase;

    // Field number:  101
    [DefaultValue((object)null)]
    public ReqBuyChest buyChest;

    // Field number:  102
    [DefaultValue((object)null)]
    public ReqClaimReward claimReward;

    // Field number:  103
    [DefaultValue((object)null)]
    public ReqStashReward stashReward;


    /** Construct empty instance*/
    public WolfServiceReq() : base(null) {}

    /** Construct instance with root pointer */
    public WolfServiceReq(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          id = _input.ReadIntZ();
          break;
        case 2:
          type = (ReqRepType)_input.ReadUint();
          break;
        case 11:
          preSync = (ReqPreSync)_input.ReadObject(typeof(ReqPreSync));
          break;
        case 12:
          sync = (ReqSync)_input.ReadObject(typeof(ReqSync));
          break;
        case 13:
          abdicate = (ReqAbdicate)_input.ReadObject(typeof(ReqAbdicate));
          break;
        case 14:
          approveMembership = (ReqApproveMembership)_input.ReadObject(typeof(ReqApproveMembership));
          break;
        case 15:
          assignTroopToBuilding = (ReqAssignTroopToBuilding)_input.ReadObject(typeof(ReqAssignTroopToBuilding));
          break;
        case 16:
          attackContestNode = (ReqAttackContestNode)_input.ReadObject(typeof(ReqAttackContestNode));
          break;
        case 17:
          buyResource = (ReqBuyResource)_input.ReadObject(typeof(ReqBuyResource));
          break;
        case 18:
          cancelMembership = (ReqCancelMembership)_input.ReadObject(typeof(ReqCancelMembership));
          break;
        case 19:
          changeRole = (ReqChangeRole)_input.ReadObject(typeof(ReqChangeRole));
          break;
        case 20:
          chargeBuilding = (ReqChargeBuilding)_input.ReadObject(typeof(ReqChargeBuilding));
          break;
        case 21:
          claimMembership = (ReqClaimMembership)_input.ReadObject(typeof(ReqClaimMembership));
          break;
        case 22:
          claimTutorialGift = (ReqClaimTutorialGift)_input.ReadObject(typeof(ReqClaimTutorialGift));
          break;
        case 23:
          completeQuest = (ReqCompleteQuest)_input.ReadObject(typeof(ReqCompleteQuest));
          break;
        case 24:
          confirmFaction = (ReqConfirmFaction)_input.ReadObject(typeof(ReqConfirmFaction));
          break;
        case 25:
          consumeInventory = (ReqConsumeInventory)_input.ReadObject(typeof(ReqConsumeInventory));
          break;
        case 26:
          consumePurchase = (ReqConsumePurchase)_input.ReadObject(typeof(ReqConsumePurchase));
          break;
        case 27:
          contributeToAllianceProject = (ReqContributeToAllianceProject)_input.ReadObject(typeof(ReqContributeToAllianceProject));
          break;
        case 28:
          createAlliance = (ReqCreateAlliance)_input.ReadObject(typeof(ReqCreateAlliance));
          break;
        case 29:
          editVillage = (ReqEditVillage)_input.ReadObject(typeof(ReqEditVillage));
          break;
        case 30:
          redeemPromoCode = (ReqRedeemPromoCode)_input.ReadObject(typeof(ReqRedeemPromoCode));
          break;
        case 40:
          findPlayerToAttack = (ReqFindPlayerToAttack)_input.ReadObject(typeof(ReqFindPlayerToAttack));
          break;
        case 41:
          startCampaign = (ReqStartCampaign)_input.ReadObject(typeof(ReqStartCampaign));
          break;
        case 42:
          payForBattle = (ReqPayForBattle)_input.ReadObject(typeof(ReqPayForBattle));
          break;
        case 43:
          saveCampaign = (ReqSaveCampaign)_input.ReadObject(typeof(ReqSaveCampaign));
          break;
        case 44:
          finishBattle = (ReqFinishBattle)_input.ReadObject(typeof(ReqFinishBattle));
          break;
        case 45:
          recordOngoingBattleStart = (ReqRecordOngoingBattleStart)_input.ReadObject(typeof(ReqRecordOngoingBattleStart));
          break;
        case 46:
          recordOngoingBattleInput = (ReqRecordOngoingBattleInput)_input.ReadObject(typeof(ReqRecordOngoingBattleInput));
          break;
        case 47:
          replayAttack = (ReqReplayAttack)_input.ReadObject(typeof(ReqReplayAttack));
          break;
        case 70:
          enrollContest = (ReqEnrollContest)_input.ReadObject(typeof(ReqEnrollContest));
          break;
        case 71:
          getContests = (ReqGetContests)_input.ReadObject(typeof(ReqGetContests));
          break;
        case 72:
          payToSkipContest = (ReqPayToSkipContest)_input.ReadObject(typeof(ReqPayToSkipContest));
          break;
        case 73:
          setSnsPreference = (ReqSetSnsPreference)_input.ReadObject(typeof(ReqSetSnsPreference));
          break;
        case 100:
          startPurchase = (ReqStartPurchase)_input.ReadObject(typeof(ReqStartPurchase));
          break;
        case 101:
          buyChest = (ReqBuyChest)_input.ReadObject(typeof(ReqBuyChest));
          break;
        case 102:
          claimReward = (ReqClaimReward)_input.ReadObject(typeof(ReqClaimReward));
          break;
        case 103:
          stashReward = (ReqStashReward)_input.ReadObject(typeof(ReqStashReward));
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(id != 0) {
        _output.WriteZ(1u, id);
      }

      if((int)type != 0) {
        _output.Write(2u, (uint)type);
      }

      if(preSync != null) {
        _output.Write(11u, preSync);
      }

      if(sync != null) {
        _output.Write(12u, sync);
      }

      if(abdicate != null) {
        _output.Write(13u, abdicate);
      }

      if(approveMembership != null) {
        _output.Write(14u, approveMembership);
      }

      if(assignTroopToBuilding != null) {
        _output.Write(15u, assignTroopToBuilding);
      }

      if(attackContestNode != null) {
        _output.Write(16u, attackContestNode);
      }

      if(buyResource != null) {
        _output.Write(17u, buyResource);
      }

      if(cancelMembership != null) {
        _output.Write(18u, cancelMembership);
      }

      if(changeRole != null) {
        _output.Write(19u, changeRole);
      }

      if(chargeBuilding != null) {
        _output.Write(20u, chargeBuilding);
      }

      if(claimMembership != null) {
        _output.Write(21u, claimMembership);
      }

      if(claimTutorialGift != null) {
        _output.Write(22u, claimTutorialGift);
      }

      if(completeQuest != null) {
        _output.Write(23u, completeQuest);
      }

      if(confirmFaction != null) {
        _output.Write(24u, confirmFaction);
      }

      if(consumeInventory != null) {
        _output.Write(25u, consumeInventory);
      }

      if(consumePurchase != null) {
        _output.Write(26u, consumePurchase);
      }

      if(contributeToAllianceProject != null) {
        _output.Write(27u, contributeToAllianceProject);
      }

      if(createAlliance != null) {
        _output.Write(28u, createAlliance);
      }

      if(editVillage != null) {
        _output.Write(29u, editVillage);
      }

      if(redeemPromoCode != null) {
        _output.Write(30u, redeemPromoCode);
      }

      if(findPlayerToAttack != null) {
        _output.Write(40u, findPlayerToAttack);
      }

      if(startCampaign != null) {
        _output.Write(41u, startCampaign);
      }

      if(payForBattle != null) {
        _output.Write(42u, payForBattle);
      }

      if(saveCampaign != null) {
        _output.Write(43u, saveCampaign);
      }

      if(finishBattle != null) {
        _output.Write(44u, finishBattle);
      }

      if(recordOngoingBattleStart != null) {
        _output.Write(45u, recordOngoingBattleStart);
      }

      if(recordOngoingBattleInput != null) {
        _output.Write(46u, recordOngoingBattleInput);
      }

      if(replayAttack != null) {
        _output.Write(47u, replayAttack);
      }

      if(enrollContest != null) {
        _output.Write(70u, enrollContest);
      }

      if(getContests != null) {
        _output.Write(71u, getContests);
      }

      if(payToSkipContest != null) {
        _output.Write(72u, payToSkipContest);
      }

      if(setSnsPreference != null) {
        _output.Write(73u, setSnsPreference);
      }

      if(startPurchase != null) {
        _output.Write(100u, startPurchase);
      }

      if(buyChest != null) {
        _output.Write(101u, buyChest);
      }

      if(claimReward != null) {
        _output.Write(102u, claimReward);
      }

      if(stashReward != null) {
        _output.Write(103u, stashReward);
      }
    }
  }
}
