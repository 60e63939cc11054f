using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Request</b> Payload of a FindAlliance request: alliances whose name contains the text */
public class ReqFindAlliance : ValvivexItem {

    // Field number:   1
    [DefaultValue("")]
    public string name = string.Empty;

    /** Id of the faction config the alliances must have; empty for any */
    // Field number:   2
    [DefaultValue("")]
    public string faction = string.Empty;


    /** Construct empty instance*/
    public ReqFindAlliance() : base(null) {}

    /** Construct instance with root pointer */
    public ReqFindAlliance(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          name = _input.ReadString();
          break;
        case 2:
          faction = _input.ReadString();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(!string.IsNullOrEmpty(name)) {
        _output.Write(1u, name);
      }

      if(!string.IsNullOrEmpty(faction)) {
        _output.Write(2u, faction);
      }
    }
  }
}
