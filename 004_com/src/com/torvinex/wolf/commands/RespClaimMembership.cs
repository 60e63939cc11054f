using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Response</b> Payload of the answer to a ClaimMembership request */
public class RespClaimMembership : ValvivexItem {


    /** Construct empty instance*/
    public RespClaimMembership() : base(null) {}

    /** Construct instance with root pointer */
    public RespClaimMembership(ValvivexRoot root) : base(root) {}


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
