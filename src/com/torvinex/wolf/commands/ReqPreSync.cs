using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Request</b> Asks, before the sync, for what the login needs early: the player's faction */
public class ReqPreSync : ValvivexItem {


    /** Construct empty instance*/
    public ReqPreSync() : base(null) {}

    /** Construct instance with root pointer */
    public ReqPreSync(ValvivexRoot root) : base(root) {}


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
