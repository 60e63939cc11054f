using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Request</b> Payload of a ConfirmFaction request */
public class ReqConfirmFaction : ValvivexItem {

    /** True moves the player to the rival faction */
    // Field number:   1
    [DefaultValue(false)]
    public bool swap;


    /** Construct empty instance*/
    public ReqConfirmFaction() : base(null) {}

    /** Construct instance with root pointer */
    public ReqConfirmFaction(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          swap = _input.ReadBool();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(swap) {
        _output.Write(1u, swap);
      }
    }
  }
}
