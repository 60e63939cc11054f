using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Request</b> Payload of a LeaveAlliance request: the player leaves the alliance */
public class ReqLeaveAlliance : ValvivexItem {


    /** Construct empty instance*/
    public ReqLeaveAlliance() : base(null) {}

    /** Construct instance with root pointer */
    public ReqLeaveAlliance(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
    }
  }
}
