using JsonFx.Json;
using valvivex;
using System.ComponentModel;
using com.torvinex.wolf.model;

namespace com.torvinex.wolf.commands {
/** <b>Response</b> Payload of the answer to a FindAlliance request */
public class RespFindAlliance : ValvivexItem {

    // Field number:   1
    public AllianceSearchTO[] allianceSearch = new AllianceSearchTO[0];


    /** Construct empty instance*/
    public RespFindAlliance() : base(null) {}

    /** Construct instance with root pointer */
    public RespFindAlliance(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          allianceSearch = (AllianceSearchTO[])_input.ReadObjects(typeof(AllianceSearchTO));
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(allianceSearch != null && allianceSearch.Length > 0) {
        _output.Write(1u, allianceSearch);
      }
    }
  }
}
