/*
 * Carries attackerClide, replayId and a BattleType as fields 1 to 3, each written only when it is
 * not its default.
 */
using JsonFx.Json;
using valvivex;
using System.ComponentModel;
using com.torvinex.wolf.config;

namespace com.torvinex.wolf.commands {
/** <b>Request</b> Payload of a ReplayAttack request: the recorded battle to fetch */
public class ReqReplayAttack : ValvivexItem {

    // Field number:   1
    [DefaultValue("")]
    public string attackerClide = string.Empty;

    // Field number:   2
    [DefaultValue("")]
    public string replayId = string.Empty;

    // Field number:   3
    [DefaultValue(BattleType.BTUnknown)]
    public BattleType battleType = BattleType.BTUnknown;


    /** Construct empty instance*/
    public ReqReplayAttack() : base(null) {}

    /** Construct instance with root pointer */
    public ReqReplayAttack(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          // attackerClide and replayId are both plain strings. If keys 1 and 2 were swapped here
          // or in Write, the two values would be exchanged with no error, since nothing else tells
          // them apart.
          attackerClide = _input.ReadString();
          break;
        case 2:
          replayId = _input.ReadString();
          break;
        case 3:
          battleType = (BattleType)_input.ReadUint();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(!string.IsNullOrEmpty(attackerClide)) {
        _output.Write(1u, attackerClide);
      }

      if(!string.IsNullOrEmpty(replayId)) {
        _output.Write(2u, replayId);
      }

      // As in the other battle requests, BTUnknown is never sent, and it is also the value a
      // reader falls back to.
      if(battleType != BattleType.BTUnknown) {
        _output.Write(3u, (uint)battleType);
      }

    }
  }
}
