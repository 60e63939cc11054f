using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Request</b> Payload of a GetAllianceMembers request */
public class ReqGetAllianceMembers : ValvivexItem {

    // Field number:   1
    [DefaultValue("")]
    public string allianceId = string.Empty;

    /** At most this many members, by honour; 0 or less for all */
    // Field number:   2
    [DefaultValue(0)]
    public int count;


    /** Construct empty instance*/
    public ReqGetAllianceMembers() : base(null) {}

    /** Construct instance with root pointer */
    public ReqGetAllianceMembers(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          allianceId = _input.ReadString();
          break;
        case 2:
          count = _input.ReadIntZ();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(!string.IsNullOrEmpty(allianceId)) {
        _output.Write(1u, allianceId);
      }

      if(count != 0) {
        _output.WriteZ(2u, count);
      }
    }
  }
}
