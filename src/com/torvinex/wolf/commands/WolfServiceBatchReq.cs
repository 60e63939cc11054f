using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Request</b> The requests sent together in one call to the game service */
public class WolfServiceBatchReq : ValvivexItem {

    // Field number:   1
    public WolfServiceReq[] requests = new WolfServiceReq[0];


    /** Construct empty instance*/
    public WolfServiceBatchReq() : base(null) {}

    /** Construct instance with root pointer */
    public WolfServiceBatchReq(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          requests = (WolfServiceReq[])_input.ReadObjects(typeof(WolfServiceReq));
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(requests != null) {
        _output.Write(1u, requests);
      }
    }
  }
}
