/*
 * Holds a search status and an optional PlayerToAttackTO as fields 1 and 2. Both are left out of
 * the output at their defaults.
 */
using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Response</b> Payload of a FindPlayerToAttack response */
public class RespFindPlayerToAttack : ValvivexItem {

    /// <summary>
    /// Only Ok comes with a player to attack.
    /// </summary>
    public enum FindPlayerToAttackStatus : int {
      /// <summary>
      /// Zero is the unknown status. It is also the field's initial value, and Write never sends
      /// it.
      /// </summary>
      UnknownFindPlayerToAttackStatus = 0,
      OkFindPlayerToAttackStatus = 1,
      NoPlayerFoundFindPlayerToAttackStatus = 2,
    }


    // Field number:   1
    [DefaultValue(FindPlayerToAttackStatus.UnknownFindPlayerToAttackStatus)]
    public FindPlayerToAttackStatus status = FindPlayerToAttackStatus.UnknownFindPlayerToAttackStatus;

    // Field number:   2
    [DefaultValue(null)]
    public PlayerToAttackTO playerToAttack;


    /** Construct empty instance*/
    public RespFindPlayerToAttack() : base(null) {}

    /** Construct instance with root pointer */
    public RespFindPlayerToAttack(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          // The number is cast to the enum unchecked, so a status above 2 is kept as an unnamed
          // value. Tests for Ok or NoPlayerFound match neither.
          status = (FindPlayerToAttackStatus)_input.ReadUint();
          break;
        case 2:
          playerToAttack = (PlayerToAttackTO)_input.ReadObject(typeof(PlayerToAttackTO));
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(status != FindPlayerToAttackStatus.UnknownFindPlayerToAttackStatus) {
        _output.Write(1u, (uint)status);
      }

      // playerToAttack is written whenever it is set, whatever status holds. Nothing in this class
      // ties the two fields together.
      if(playerToAttack != null) {
        _output.Write(2u, playerToAttack);
      }

    }
  }
}
