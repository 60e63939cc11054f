/*
 * Carries one alliance id: ReadKey stores it from key 1, and Write sends it only when it is
 * neither null nor empty.
 */
using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Request</b> Payload of a ClaimMembership request */
public class ReqClaimMembership : ValvivexItem {

    // Field number:   1
    [DefaultValue("")]
    public string allianceId = string.Empty;


    /** Construct empty instance*/
    public ReqClaimMembership() : base(null) {}

    /** Construct instance with root pointer */
    public ReqClaimMembership(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          allianceId = _input.ReadString();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      // Null and empty are both left off, so on a fresh instance either reads back as the
      // empty-string default.
      if(!string.IsNullOrEmpty(allianceId)) {
        _output.Write(1u, allianceId);
      }
    }
  }
}
