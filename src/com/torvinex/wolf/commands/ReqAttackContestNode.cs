/*
 * Holds the contest node id of an attack request and moves it to and from the wire as field 1.
 */
using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Request</b> Payload of a AttackContestNode request */
public class ReqAttackContestNode : ValvivexItem {

    // Field number:   1
    [DefaultValue("")]
    public string contestNodeId = string.Empty;


    /** Construct empty instance*/
    public ReqAttackContestNode() : base(null) {}

    /** Construct instance with root pointer */
    public ReqAttackContestNode(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          contestNodeId = _input.ReadString();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      // An empty id is not written. A reader then keeps its string.Empty default, so an empty id
      // and an absent field decode the same way.
      if(!string.IsNullOrEmpty(contestNodeId)) {
        _output.Write(1u, contestNodeId);
      }
    }
  }
}
