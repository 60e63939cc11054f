/*
 * Holds the server's answer to one request and moves it to and from the binary protocol stream.
 * Every field has a fixed key number. ReadKey is handed one key at a time and stores the matching
 * value. Write emits the BaseResp part first and then every field that is set. Apart from id, type
 * and notifications, each field is a slot for one kind of answer and stays null unless its key was
 * read or it was assigned. Keys this class does not know go to BaseResp rather than being skipped.
 */
using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Response</b> The answer to one WolfServiceReq, with the same id and type */
public class WolfServiceResp : BaseResp {

    /** The id of the request answered */
    // Field number:   4
    [DefaultValue(0)]
    public int id;

    // Field number:   5
    [DefaultValue(ReqRepType.Unknown)]
    public ReqRepType type;

    /** Notifications for the player that came about since the last answer: the live ones */
    // Field number:   6
    public NotificationTO[] notifications = new NotificationTO[0];

    // Field number:  11
    [DefaultValue((object)null)]
    public RespPreSync preSync;

    // Field number:  12
    [DefaultValue((object)null)]
    public RespSync respSync;

    // Field number:  13
    [DefaultValue((object)null)]
    public RespAbdicate abdicate;

    // Field number:  16
    [DefaultValue((object)null)]
    public RespAttackContestNode attackContestNode;

    // Field number:  19
    [DefaultValue((object)null)]
    public RespChangeRole changeRole;

    // Field number:  21
    [DefaultValue((object)null)]
    public RespClaimMembership claimMembership;

    // Field number:  26
    [DefaultValue((object)null)]
    public RespConsumePurchase consumePurchase;

    // Field number:  28
    [DefaultValue((object)null)]
    public RespCreateAlliance createAlliance;

    // Field number:  30
    [DefaultValue((object)null)]
    public RespRedeemPromoCode redeemPromoCode;

    // Field number:  40
    [DefaultValue((object)null)]
    public RespFindPlayerToAttack findPlayerToAttack;

    // Field number:  47
    [DefaultValue((object)null)]
    public RespReplayAttack replayAttack;

    // Field number:  70
    [DefaultValue((object)null)]
    public RespEnrollContest enrollContest;

    // Field number:  71
    [DefaultValue((object)null)]
    public RespGetContests getContests;

    // Field number:  72
    [DefaultValue((object)null)]
    public RespPayToSkipContest payToSkipContest;

    // Field number: 142
    [DefaultValue((object)null)]
    public RespVisitPlayer visitPlayer;
    // Field number:  80
    [DefaultValue((object)null)]
    public RespRequestMembership requestMembership;

    // Field number:  83
    [DefaultValue((object)null)]
    public RespFindAlliance findAlliance;

    // Field number:  84
    [DefaultValue((object)null)]
    public RespGetAllianceRecommendations getAllianceRecommendations;

    // Field number:  85
    [DefaultValue((object)null)]
    public RespGetAllianceProjects getAllianceProjects;

    // Field number:  86
    [DefaultValue((object)null)]
    public RespGetAllianceMembers getAllianceMembers;

    // Field number:  91
    [DefaultValue((object)null)]
    public RespLeaderboard leaderboard;

    // Field number:  100
    [DefaultValue((object)null)]
    public RespStartPurchase startPurchase;

    // Field number:  101
    [DefaultValue((object)null)]
    public RespBuyChest buyChest;


    /** Construct empty instance*/
    public WolfServiceResp() : base(null) {}

    /** Construct instance with root pointer */
    public WolfServiceResp(ValvivexRoot root) : base(root) {}


    /// <summary>
    /// Called once for each key read from the stream. If a key appears twice, the later value
    /// overwrites the earlier one; this holds for the notifications array too, which is replaced
    /// rather than extended.
    /// </summary>
    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 4:
          // Read with ReadIntZ to pair with the WriteZ in Write; if key 4 is absent, id stays at
          // 0.
          id = _input.ReadIntZ();
          break;
        case 5:
          // The enum travels as an unsigned number and is cast straight back, with no check that
          // the number is a defined ReqRepType member.
          type = (ReqRepType)_input.ReadUint();
          break;
        case 6:
          notifications = (NotificationTO[])_input.ReadObjects(typeof(NotificationTO));
          break;
        case 11:
          // Every answer slot below is read the same way: ReadObject builds an instance of the
          // named type and the result is cast back to it.
          preSync = (RespPreSync)_input.ReadObject(typeof(RespPreSync));
          break;
        case 12:
          respSync = (RespSync)_input.ReadObject(typeof(RespSync));
          break;
        case 13:
          abdicate = (RespAbdicate)_input.ReadObject(typeof(RespAbdicate));
          break;
        case 16:
          attackContestNode = (RespAttackContestNode)_input.ReadObject(typeof(RespAttackContestNode));
          break;
        case 19:
          changeRole = (RespChangeRole)_input.ReadObject(typeof(RespChangeRole));
          break;
        case 21:
          claimMembership = (RespClaimMembership)_input.ReadObject(typeof(RespClaimMembership));
          break;
        case 26:
          consumePurchase = (RespConsumePurchase)_input.ReadObject(typeof(RespConsumePurchase));
          break;
        case 28:
          createAlliance = (RespCreateAlliance)_input.ReadObject(typeof(RespCreateAlliance));
          break;
        case 30:
          redeemPromoCode = (RespRedeemPromoCode)_input.ReadObject(typeof(RespRedeemPromoCode));
          break;
        case 40:
          findPlayerToAttack = (RespFindPlayerToAttack)_input.ReadObject(typeof(RespFindPlayerToAttack));
          break;
        case 47:
          replayAttack = (RespReplayAttack)_input.ReadObject(typeof(RespReplayAttack));
          break;
        case 70:
          enrollContest = (RespEnrollContest)_input.ReadObject(typeof(RespEnrollContest));
          break;
        case 71:
          getContests = (RespGetContests)_input.ReadObject(typeof(RespGetContests));
          break;
        case 72:
          payToSkipContest = (RespPayToSkipContest)_input.ReadObject(typeof(RespPayToSkipContest));
          break;
        // Key 142 sits between 72 and 80 here, but a switch matches by value, so its position
        // changes nothing when reading.
        case 142:
          visitPlayer = (RespVisitPlayer)_input.ReadObject(typeof(RespVisitPlayer));
          break;
        case 80:
          requestMembership = (RespRequestMembership)_input.ReadObject(typeof(RespRequestMembership));
          break;
        case 83:
          findAlliance = (RespFindAlliance)_input.ReadObject(typeof(RespFindAlliance));
          break;
        case 84:
          getAllianceRecommendations = (RespGetAllianceRecommendations)_input.ReadObject(typeof(RespGetAllianceRecommendations));
          break;
        case 85:
          getAllianceProjects = (RespGetAllianceProjects)_input.ReadObject(typeof(RespGetAllianceProjects));
          break;
        case 86:
          getAllianceMembers = (RespGetAllianceMembers)_input.ReadObject(typeof(RespGetAllianceMembers));
          break;
        case 91:
          leaderboard = (RespLeaderboard)_input.ReadObject(typeof(RespLeaderboard));
          break;
        case 100:
          startPurchase = (RespStartPurchase)_input.ReadObject(typeof(RespStartPurchase));
          break;
        case 101:
          buyChest = (RespBuyChest)_input.ReadObject(typeof(RespBuyChest));
          break;
        default:
          // Unknown keys, including any that BaseResp owns, are passed to the base class, which
          // decides whether they are stored or skipped; the config items instead call Skip
          // themselves.
          base.ReadKey(_key, _input);
          break;
      }
    }

    /// <summary>
    /// Writes the base part first, then each field in the order of the checks below. A field
    /// holding its zero or null value is left out, so the reader keeps its own default for it.
    /// </summary>
    public override void Write(ProtoOutput _output) {
      base.Write(_output);

      // An id of 0 is never written, and a reader that gets no key 4 keeps the 0 it starts with,
      // so the two cases look the same.
      if(id != 0) {
        _output.WriteZ(4u, id);
      }

      // Compared through its int value: only a nonzero type is written, and a missing key 5 leaves
      // the reader's field at the enum's zero value.
      if((int)type != 0) {
        _output.Write(5u, (uint)type);
      }

      // Only null is checked, so the empty array the field starts with is still passed to
      // _output.Write. If the field is set to null, key 6 is left out and the reader keeps its own
      // empty array.
      if(notifications != null) {
        _output.Write(6u, notifications);
      }

      // From here on, each answer slot is written only when it is set; nothing here stops more
      // than one slot from being set and written in the same response.
      if(preSync != null) {
        _output.Write(11u, preSync);
      }

      if(respSync != null) {
        _output.Write(12u, respSync);
      }

      if(abdicate != null) {
        _output.Write(13u, abdicate);
      }

      if(attackContestNode != null) {
        _output.Write(16u, attackContestNode);
      }

      if(changeRole != null) {
        _output.Write(19u, changeRole);
      }

      if(claimMembership != null) {
        _output.Write(21u, claimMembership);
      }

      if(consumePurchase != null) {
        _output.Write(26u, consumePurchase);
      }

      if(createAlliance != null) {
        _output.Write(28u, createAlliance);
      }

      if(redeemPromoCode != null) {
        _output.Write(30u, redeemPromoCode);
      }

      if(findPlayerToAttack != null) {
        _output.Write(40u, findPlayerToAttack);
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

      // This check comes before the one for key 80, so the output order does not follow the field
      // numbers.
      if(visitPlayer != null) {
        _output.Write(142u, visitPlayer);
      }
      if(requestMembership != null) {
        _output.Write(80u, requestMembership);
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

      if(leaderboard != null) {
        _output.Write(91u, leaderboard);
      }

      if(startPurchase != null) {
        _output.Write(100u, startPurchase);
      }

      if(buyChest != null) {
        _output.Write(101u, buyChest);
      }
    }
  }
}
