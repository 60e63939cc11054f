using JsonFx.Json;
using valvivex;
using System.ComponentModel;
using com.torvinex.wolf.model;

namespace com.torvinex.wolf.commands {
/** <b>Response</b> Payload of the answer to a GetAllianceMembers request */
public class RespGetAllianceMembers : ValvivexItem {

    // Field number:   1
    public AllianceMemberTO[] members = new AllianceMemberTO[0];


    /** Construct empty instance*/
    public RespGetAllianceMembers() : base(null) {}

    /** Construct instance with root pointer */
    public RespGetAllianceMembers(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          members = (AllianceMemberTO[])_input.ReadObjects(typeof(AllianceMemberTO));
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
    }
  }
}
