using JsonFx.Json;
using valvivex;
using System.ComponentModel;
using com.torvinex.wolf.model;

namespace com.torvinex.wolf.commands {
/** <b>Response</b> Payload of the answer to a GetAllianceRecommendations request */
public class RespGetAllianceRecommendations : ValvivexItem {

    // Field number:   1
    public AllianceTO[] alliances = new AllianceTO[0];


    /** Construct empty instance*/
    public RespGetAllianceRecommendations() : base(null) {}

    /** Construct instance with root pointer */
    public RespGetAllianceRecommendations(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          alliances = (AllianceTO[])_input.ReadObjects(typeof(AllianceTO));
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(alliances != null && alliances.Length > 0) {
        _output.Write(1u, alliances);
      }
    }
  }
}
