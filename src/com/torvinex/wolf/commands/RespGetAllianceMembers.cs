using JsonFx.Json;
using valvivex;
using System.ComponentModel;
using com.torvinex.wolf.model;

namespace com.torvinex.wolf.commands {
/** <b>Response</b> Payload of the answer to a GetAllianceMembers request */
public class RespGetAllianceMembers : ValvivexItem {

    // Field number:   1
    public AllianceMemberTO[] members = new AllianceMemberTO[0];

    /** The players who asked to join and wait for an answer (sent to a member whose role may approve them) */
    // Field number:   2
    public AllianceMemberTO[] requests = new AllianceMemberTO[0];


    /** Construct empty instance*/
    public RespGetAllianceMembers() : base(null) {}

    /** Construct instance with root pointer */
    public RespGetAllianceMembers(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          members = (AllianceMemberTO[])_input.ReadObjects(typeof(AllianceMemberTO));
          break;
        case 2:
          requests = (AllianceMemberTO[])_input.ReadObjects(typeof(AllianceMemberTO));
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(members != null && members.Length > 0) {
        _output.Write(1u, members);
      }
      if(requests != null && requests.Length > 0) {
        _output.Write(2u, requests);
      }
    }
  }
}
