/*
 * Wraps one request with an id, a ReqRepType and one nested payload field for each request kind,
 * each under its own field number. ReadKey dispatches on the field number, builds the matching
 * payload with ReadObject and stores it. Write emits id and type when they are non-zero, then
 * every payload reference that is not null. A payload's number in ReadKey must equal its number in
 * Write; otherwise a written message is read into the wrong field or skipped. The numbers leave
 * gaps, and the 80 to 104 payloads are declared, read and written after field 150.
 */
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

    // Field number: 110
    [DefaultValue((object)null)]
    public ReqUpgradeTroopInstant upgradeTroopInstant;

    // Field number: 111
    [DefaultValue((object)null)]
    public ReqStartUpgradeTroopStage startUpgradeTroopStage;

    // Field number: 112
    [DefaultValue((object)null)]
    public ReqPayToSkipUpgradeTroopStage payToSkipUpgradeTroopStage;

    // Field number: 113
    [DefaultValue((object)null)]
    public ReqFinishUpgradeTroopStage finishUpgradeTroopStage;

    // Field number: 114
    [DefaultValue((object)null)]
    public ReqUnlockWorkshopSlot unlockWorkshopSlot;

    // Field number: 115
    [DefaultValue((object)null)]
    public ReqUpgradeTechnique upgradeTechnique;

    // Field number: 120
    [DefaultValue((object)null)]
    public ReqHarvestStones harvestStones;

    // Field number: 130
    [DefaultValue((object)null)]
    public ReqStartUpgradeBuilding startUpgradeBuilding;

    // Field number: 131
    [DefaultValue((object)null)]
    public ReqFinishBuildingWork finishBuildingWork;

    // Field number: 132
    [DefaultValue((object)null)]
    public ReqPayToSkipBuildingWork payToSkipBuildingWork;

    // Field number: 133
    [DefaultValue((object)null)]
    public ReqSetBuildingVariant setBuildingVariant;

    // Field number: 134
    [DefaultValue((object)null)]
    public ReqPlaceBuilding placeBuilding;

    // Field number: 140
    [DefaultValue((object)null)]
    public ReqNamePlayer namePlayer;

    // Field number: 141
    [DefaultValue((object)null)]
    public ReqReportOffence reportOffence;

    // Field number: 142
    [DefaultValue((object)null)]
    public ReqVisitPlayer visitPlayer;

    // Field number: 143
    [DefaultValue((object)null)]
    public ReqSetSwitch setSwitch;

    // Field number: 150
    [DefaultValue((object)null)]
    public ReqSendChat sendChat;
    // Field number:  80
    [DefaultValue((object)null)]
    public ReqRequestMembership requestMembership;

    // Field number:  81
    [DefaultValue((object)null)]
    public ReqLeaveAlliance leaveAlliance;

    // Field number:  82
    [DefaultValue((object)null)]
    public ReqKickMember kickMember;

    // Field number:  83
    [DefaultValue((object)null)]
    public ReqFindAlliance findAlliance;

    // Field number:  84
    [DefaultValue((object)null)]
    public ReqGetAllianceRecommendations getAllianceRecommendations;

    // Field number:  85
    [DefaultValue((object)null)]
    public ReqGetAllianceProjects getAllianceProjects;

    // Field number:  86
    [DefaultValue((object)null)]
    public ReqGetAllianceMembers getAllianceMembers;

    // Field number:  87
    [DefaultValue((object)null)]
    public ReqSetAllianceFlag setAllianceFlag;

    // Field number:  88
    [DefaultValue((object)null)]
    public ReqSetPersonalFlag setPersonalFlag;

    // Field number:  89
    [DefaultValue((object)null)]
    public ReqUpdateAllianceSettings updateAllianceSettings;

    // Field number:  90
    [DefaultValue((object)null)]
    public ReqPayToSkipAllianceProjectCooldown payToSkipAllianceProjectCooldown;

    // Field number:  91
    [DefaultValue((object)null)]
    public ReqLeaderboard leaderboard;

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

    // Field number:  104
    [DefaultValue((object)null)]
    public ReqSaveTimelines saveTimelines;


    /** Construct empty instance*/
    public WolfServiceReq() : base(null) {}

    /** Construct instance with root pointer */
    public WolfServiceReq(ValvivexRoot root) : base(root) {}


    /// <summary>
    /// Each case assigns exactly one field and returns. If the same key is passed again, the later
    /// value replaces the earlier one, and all other fields are left as they were.
    /// </summary>
    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          // id goes through ReadIntZ and must stay paired with the WriteZ call for field 1. Zero
          // is the unset value on both sides, so an id of 0 cannot be told apart from a missing
          // one.
          id = _input.ReadIntZ();
          break;
        case 2:
          // type is cast from an unsigned number without checking that ReqRepType names it. An
          // unknown request type therefore still decodes, as a bare number.
          type = (ReqRepType)_input.ReadUint();
          break;
        case 11:
          // From here on, each case reads one nested payload. ReadObject is given the Type to
          // build, and the result is cast back to that type, so the typeof and the cast must name
          // the same class or the cast throws.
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
          // Field 16 holds a ReqAttackContestNode, whose own ReadKey fills contestNodeId.
          attackContestNode = (ReqAttackContestNode)_input.ReadObject(typeof(ReqAttackContestNode));
          break;
        case 17:
          // Field 17 builds a ReqBuyResource, which in turn reads its two nested Resource objects.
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
          // Field 22 holds a ReqClaimTutorialGift carrying one tutorialGiftId string.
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
          // Field 26 holds a ReqConsumePurchase with its receiptJson string and StoreType.
          consumePurchase = (ReqConsumePurchase)_input.ReadObject(typeof(ReqConsumePurchase));
          break;
        case 27:
          // Field 27 holds a ReqContributeToAllianceProject, whose numbers use their own
          // Z-suffixed reads.
          contributeToAllianceProject = (ReqContributeToAllianceProject)_input.ReadObject(typeof(ReqContributeToAllianceProject));
          break;
        case 28:
          createAlliance = (ReqCreateAlliance)_input.ReadObject(typeof(ReqCreateAlliance));
          break;
        case 29:
          // Field 29 brings in a ReqEditVillage and its array of MoveBuildingTO entries.
          editVillage = (ReqEditVillage)_input.ReadObject(typeof(ReqEditVillage));
          break;
        case 30:
          // Field 30 closes the first block. No case covers 31 to 39, so such keys fall through to
          // Skip.
          redeemPromoCode = (ReqRedeemPromoCode)_input.ReadObject(typeof(ReqRedeemPromoCode));
          break;
        case 40:
          // Keys 40 to 47 form the next block and are read the same way, one nested object per
          // key.
          findPlayerToAttack = (ReqFindPlayerToAttack)_input.ReadObject(typeof(ReqFindPlayerToAttack));
          break;
        case 41:
          startCampaign = (ReqStartCampaign)_input.ReadObject(typeof(ReqStartCampaign));
          break;
        case 42:
          payForBattle = (ReqPayForBattle)_input.ReadObject(typeof(ReqPayForBattle));
          break;
        case 43:
          // Field 43 builds a ReqSaveCampaign, which itself reads a nested BattleResultTO and an
          // array of Resource.
          saveCampaign = (ReqSaveCampaign)_input.ReadObject(typeof(ReqSaveCampaign));
          break;
        case 44:
          finishBattle = (ReqFinishBattle)_input.ReadObject(typeof(ReqFinishBattle));
          break;
        case 45:
          // Fields 45 and 46 hold the start and input records. Each carries its own battleId and
          // BattleType, so the wrapper does not link them.
          recordOngoingBattleStart = (ReqRecordOngoingBattleStart)_input.ReadObject(typeof(ReqRecordOngoingBattleStart));
          break;
        case 46:
          recordOngoingBattleInput = (ReqRecordOngoingBattleInput)_input.ReadObject(typeof(ReqRecordOngoingBattleInput));
          break;
        case 47:
          // Field 47 is followed by a gap up to 70, and keys 48 to 69 reach the default case.
          replayAttack = (ReqReplayAttack)_input.ReadObject(typeof(ReqReplayAttack));
          break;
        case 70:
          // Keys 70 to 73 form one block; after it no case is handled until 80.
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
        case 110:
          // The payloads at 110 to 115 form one block, and 116 to 119 have no case.
          upgradeTroopInstant = (ReqUpgradeTroopInstant)_input.ReadObject(typeof(ReqUpgradeTroopInstant));
          break;
        case 111:
          startUpgradeTroopStage = (ReqStartUpgradeTroopStage)_input.ReadObject(typeof(ReqStartUpgradeTroopStage));
          break;
        case 112:
          payToSkipUpgradeTroopStage = (ReqPayToSkipUpgradeTroopStage)_input.ReadObject(typeof(ReqPayToSkipUpgradeTroopStage));
          break;
        case 113:
          finishUpgradeTroopStage = (ReqFinishUpgradeTroopStage)_input.ReadObject(typeof(ReqFinishUpgradeTroopStage));
          break;
        case 114:
          unlockWorkshopSlot = (ReqUnlockWorkshopSlot)_input.ReadObject(typeof(ReqUnlockWorkshopSlot));
          break;
        case 115:
          upgradeTechnique = (ReqUpgradeTechnique)_input.ReadObject(typeof(ReqUpgradeTechnique));
          break;
        case 120:
          // harvestStones is the only key handled in the 120s.
          harvestStones = (ReqHarvestStones)_input.ReadObject(typeof(ReqHarvestStones));
          break;
        case 130:
          // Keys 130 to 134 form one block, and 135 to 139 have no case.
          startUpgradeBuilding = (ReqStartUpgradeBuilding)_input.ReadObject(typeof(ReqStartUpgradeBuilding));
          break;
        case 131:
          finishBuildingWork = (ReqFinishBuildingWork)_input.ReadObject(typeof(ReqFinishBuildingWork));
          break;
        case 132:
          payToSkipBuildingWork = (ReqPayToSkipBuildingWork)_input.ReadObject(typeof(ReqPayToSkipBuildingWork));
          break;
        case 133:
          setBuildingVariant = (ReqSetBuildingVariant)_input.ReadObject(typeof(ReqSetBuildingVariant));
          break;
        case 134:
          placeBuilding = (ReqPlaceBuilding)_input.ReadObject(typeof(ReqPlaceBuilding));
          break;
        case 140:
          // Keys 140 to 143 form one block, followed by a gap up to 150.
          namePlayer = (ReqNamePlayer)_input.ReadObject(typeof(ReqNamePlayer));
          break;
        case 141:
          reportOffence = (ReqReportOffence)_input.ReadObject(typeof(ReqReportOffence));
          break;
        case 142:
          visitPlayer = (ReqVisitPlayer)_input.ReadObject(typeof(ReqVisitPlayer));
          break;
        case 143:
          setSwitch = (ReqSetSwitch)_input.ReadObject(typeof(ReqSetSwitch));
          break;
        case 150:
          // sendChat at 150 is the highest key handled here, so any larger number goes to Skip.
          sendChat = (ReqSendChat)_input.ReadObject(typeof(ReqSendChat));
          break;
        case 80:
          // The 80 to 91 cases come after 150 in the switch. A switch matches by value, so their
          // place in the list has no effect on which field is filled.
          requestMembership = (ReqRequestMembership)_input.ReadObject(typeof(ReqRequestMembership));
          break;
        case 81:
          leaveAlliance = (ReqLeaveAlliance)_input.ReadObject(typeof(ReqLeaveAlliance));
          break;
        case 82:
          kickMember = (ReqKickMember)_input.ReadObject(typeof(ReqKickMember));
          break;
        case 83:
          findAlliance = (ReqFindAlliance)_input.ReadObject(typeof(ReqFindAlliance));
          break;
        case 84:
          getAllianceRecommendations = (ReqGetAllianceRecommendations)_input.ReadObject(typeof(ReqGetAllianceRecommendations));
          break;
        case 85:
          getAllianceProjects = (ReqGetAllianceProjects)_input.ReadObject(typeof(ReqGetAllianceProjects));
          break;
        case 86:
          getAllianceMembers = (ReqGetAllianceMembers)_input.ReadObject(typeof(ReqGetAllianceMembers));
          break;
        case 87:
          setAllianceFlag = (ReqSetAllianceFlag)_input.ReadObject(typeof(ReqSetAllianceFlag));
          break;
        case 88:
          setPersonalFlag = (ReqSetPersonalFlag)_input.ReadObject(typeof(ReqSetPersonalFlag));
          break;
        case 89:
          updateAllianceSettings = (ReqUpdateAllianceSettings)_input.ReadObject(typeof(ReqUpdateAllianceSettings));
          break;
        case 90:
          payToSkipAllianceProjectCooldown = (ReqPayToSkipAllianceProjectCooldown)_input.ReadObject(typeof(ReqPayToSkipAllianceProjectCooldown));
          break;
        case 91:
          // leaderboard at 91 closes this block, and 92 to 99 have no case.
          leaderboard = (ReqLeaderboard)_input.ReadObject(typeof(ReqLeaderboard));
          break;
        case 100:
          // Keys 100 to 104 form the last block handled.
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
        case 104:
          saveTimelines = (ReqSaveTimelines)_input.ReadObject(typeof(ReqSaveTimelines));
          break;
        default:
          // Keys with no case, including every gap in the numbering, are passed to Skip and leave
          // all fields untouched.
          _input.Skip();
          break;
      }
    }

    /// <summary>
    /// Writes each field only when it differs from its initial value: id and type when non-zero,
    /// payloads when not null. Nothing here checks that type agrees with the payload that is set,
    /// or that only one payload is set; every non-null reference is written.
    /// </summary>
    public override void Write(ProtoOutput _output) {
      if(id != 0) {
        // WriteZ must match the ReadIntZ used for key 1 in ReadKey.
        _output.WriteZ(1u, id);
      }

      // type is compared through its int value. Whichever ReqRepType member is zero is therefore
      // never sent, and a reader keeps the enum's zero value because the field has no initializer.
      if((int)type != 0) {
        _output.Write(2u, (uint)type);
      }

      // Payloads are written in declaration order, which runs from 11 to 150 and then from 80 to
      // 104. The output is therefore not sorted by field number.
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

      // A ReqAttackContestNode with an empty id is still written here, because only the reference
      // is tested. Whether its inner field 1 appears is decided by that class.
      if(attackContestNode != null) {
        _output.Write(16u, attackContestNode);
      }

      // Only the ReqBuyResource reference is tested here; either of its Resource fields may still
      // be null inside it.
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

      // Field 26 uses the same number as its ReadKey case. The nested purchase object is passed
      // whole, and the wrapper does not inspect its fields.
      if(consumePurchase != null) {
        _output.Write(26u, consumePurchase);
      }

      if(contributeToAllianceProject != null) {
        _output.Write(27u, contributeToAllianceProject);
      }

      if(createAlliance != null) {
        _output.Write(28u, createAlliance);
      }

      // editVillage is written even when its moveBuildings array is empty, since only the
      // reference is tested here.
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

      // Field 43 must stay the number that ReadKey maps to ReqSaveCampaign. Changing only one side
      // would route the object into the wrong field or into Skip.
      if(saveCampaign != null) {
        _output.Write(43u, saveCampaign);
      }

      if(finishBattle != null) {
        _output.Write(44u, finishBattle);
      }

      // Fields 45 and 46 are written independently, so a request can carry both the start and the
      // input records at once.
      if(recordOngoingBattleStart != null) {
        _output.Write(45u, recordOngoingBattleStart);
      }

      if(recordOngoingBattleInput != null) {
        _output.Write(46u, recordOngoingBattleInput);
      }

      if(replayAttack != null) {
        _output.Write(47u, replayAttack);
      }

      // The block from 70 to 73 follows 47 directly here, matching the gap in ReadKey.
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

      // The 110 to 115 payloads follow the same pattern: each is written under its number only
      // when set.
      if(upgradeTroopInstant != null) {
        _output.Write(110u, upgradeTroopInstant);
      }

      if(startUpgradeTroopStage != null) {
        _output.Write(111u, startUpgradeTroopStage);
      }

      if(payToSkipUpgradeTroopStage != null) {
        _output.Write(112u, payToSkipUpgradeTroopStage);
      }

      if(finishUpgradeTroopStage != null) {
        _output.Write(113u, finishUpgradeTroopStage);
      }

      if(unlockWorkshopSlot != null) {
        _output.Write(114u, unlockWorkshopSlot);
      }

      if(upgradeTechnique != null) {
        _output.Write(115u, upgradeTechnique);
      }

      if(harvestStones != null) {
        _output.Write(120u, harvestStones);
      }

      if(startUpgradeBuilding != null) {
        _output.Write(130u, startUpgradeBuilding);
      }

      if(finishBuildingWork != null) {
        _output.Write(131u, finishBuildingWork);
      }

      if(payToSkipBuildingWork != null) {
        _output.Write(132u, payToSkipBuildingWork);
      }

      if(setBuildingVariant != null) {
        _output.Write(133u, setBuildingVariant);
      }

      if(placeBuilding != null) {
        _output.Write(134u, placeBuilding);
      }

      if(namePlayer != null) {
        _output.Write(140u, namePlayer);
      }

      if(reportOffence != null) {
        _output.Write(141u, reportOffence);
      }

      if(visitPlayer != null) {
        _output.Write(142u, visitPlayer);
      }

      if(setSwitch != null) {
        _output.Write(143u, setSwitch);
      }

      // sendChat at 150 is written before the lower-numbered 80 to 104 payloads that follow it.
      if(sendChat != null) {
        _output.Write(150u, sendChat);
      }
      if(requestMembership != null) {
        // From field 80 on, each payload keeps the same number as its ReadKey case, even though it
        // is written after 150.
        _output.Write(80u, requestMembership);
      }

      if(leaveAlliance != null) {
        _output.Write(81u, leaveAlliance);
      }

      if(kickMember != null) {
        _output.Write(82u, kickMember);
      }

      if(findAlliance != null) {
        _output.Write(83u, findAlliance);
      }

      if(getAllianceRecommendations != null) {
        _output.Write(84u, getAllianceRecommendations);
      }

      if(getAllianceProjects != null) {
        _output.Write(85u, getAllianceProjects);
      }

      if(getAllianceMembers != null) {
        _output.Write(86u, getAllianceMembers);
      }

      if(setAllianceFlag != null) {
        _output.Write(87u, setAllianceFlag);
      }

      if(setPersonalFlag != null) {
        _output.Write(88u, setPersonalFlag);
      }

      if(updateAllianceSettings != null) {
        _output.Write(89u, updateAllianceSettings);
      }

      if(payToSkipAllianceProjectCooldown != null) {
        _output.Write(90u, payToSkipAllianceProjectCooldown);
      }

      if(leaderboard != null) {
        // leaderboard at 91 is the last of the block that starts at 80.
        _output.Write(91u, leaderboard);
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

      if(saveTimelines != null) {
        // saveTimelines at 104 is the last field written. A new payload needs a declaration, a
        // ReadKey case and a check here, all using one number not yet taken.
        _output.Write(104u, saveTimelines);
      }
    }
  }
}
