using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Response</b> Payload of the answer to a AttackContestNode request */
public class RespAttackContestNode : ValvivexItem {

    /// <summary>
    /// Only Ok comes with a player to attack.
    /// </summary>
    public enum AttackContestNodeStatus : int {
      UnknownAttackContestNodeStatus = 0,
      OkAttackContestNodeStatus = 1,
      NodeUnderAttackAttackContestNodeStatus = 2,
      NoWarInProgressAttackContestNodeStatus = 3,
    }

    // Field number:   1
    [DefaultValue(AttackContestNodeStatus.UnknownAttackContestNodeStatus)]
    public AttackContestNodeStatus status;

    /** The defender, with Ok only */
    // Field number:   2
    [DefaultValue((object)null)]
    public PlayerToAttackTO playerToAttack;


    /** Construct empty instance*/
    public RespAttackContestNode() : base(null) {}

    /** Construct instance with root pointer */
    public RespAttackContestNode(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          status = (AttackContestNodeStatus)_input.ReadUint();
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
      if((int)status != 0) {
        _output.Write(1u, (uint)status);
      }

      if(playerToAttack != null) {
        _output.Write(2u, playerToAttack);
      }
    }
  }
}
