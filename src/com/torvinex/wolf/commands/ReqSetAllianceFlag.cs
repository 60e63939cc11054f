using JsonFx.Json;
using valvivex;
using System.ComponentModel;
using com.torvinex.wolf.config;

namespace com.torvinex.wolf.commands {
/** <b>Request</b> Payload of a SetAllianceFlag request: the player's alliance takes a new flag */
public class ReqSetAllianceFlag : ValvivexItem {

    // Field number:   1
    public AllianceFlag flag;


    /** Construct empty instance*/
    public ReqSetAllianceFlag() : base(null) {}

    /** Construct instance with root pointer */
    public ReqSetAllianceFlag(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          flag = (AllianceFlag)_input.ReadObject(typeof(AllianceFlag));
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(flag != null) {
        _output.Write(1u, flag);
      }
    }
  }
}
