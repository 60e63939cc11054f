using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Request</b> Payload of a AssignTroopToBuilding request */
public class ReqAssignTroopToBuilding : ValvivexItem {

    // Field number:   1
    [DefaultValue(0)]
    public int buildingId;

    /** Empty clears the assignment */
    // Field number:   2
    [DefaultValue("")]
    public string troopId = string.Empty;


    /** Construct empty instance*/
    public ReqAssignTroopToBuilding() : base(null) {}

    /** Construct instance with root pointer */
    public ReqAssignTroopToBuilding(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          buildingId = _input.ReadIntZ();
          break;
        case 2:
          troopId = _input.ReadString();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(buildingId != 0) {
        _output.WriteZ(1u, buildingId);
      }

      if(!string.IsNullOrEmpty(troopId)) {
        _output.Write(2u, troopId);
      }
    }
  }
}
