using JsonFx.Json;
using valvivex;
using System.ComponentModel;
using com.torvinex.wolf.model;

namespace com.torvinex.wolf.commands {
/** <b>Response</b> Payload of the answer to a RequestMembership request */
public class RespRequestMembership : ValvivexItem {

    /** The request as the alliance took it: waiting, or approved at once by an open alliance, or declined */
    // Field number:   1
    public AllianceMembershipRequestTO membershipRequest;


    /** Construct empty instance*/
    public RespRequestMembership() : base(null) {}

    /** Construct instance with root pointer */
    public RespRequestMembership(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          membershipRequest = (AllianceMembershipRequestTO)_input.ReadObject(typeof(AllianceMembershipRequestTO));
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(membershipRequest != null) {
        _output.Write(1u, membershipRequest);
      }
    }
  }
}
