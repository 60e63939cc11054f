using JsonFx.Json;
using valvivex;
using System.ComponentModel;
using com.torvinex.wolf.model;

namespace com.torvinex.wolf.commands {
/** <b>Response</b> Payload of the answer to a CreateAlliance request */
public class RespCreateAlliance : ValvivexItem {

    // Field number:   1
    [DefaultValue("")]
    public string allianceId = string.Empty;

    /** The alliance made, when the server sends it whole */
    // Field number:   2
    public AllianceTO alliance;


    /** Construct empty instance*/
    public RespCreateAlliance() : base(null) {}

    /** Construct instance with root pointer */
    public RespCreateAlliance(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          allianceId = _input.ReadString();
          break;
        case 2:
          alliance = (AllianceTO)_input.ReadObject(typeof(AllianceTO));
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

      if(alliance != null) {
        _output.Write(2u, alliance);
      }
    }
  }
}
