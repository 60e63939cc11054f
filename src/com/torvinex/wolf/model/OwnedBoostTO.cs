using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.model {
/** <b>Value</b> How many of one battle boost the player has */
public class OwnedBoostTO : ValvivexItem {

    // Field number:   1
    [DefaultValue("")]
    public string id = string.Empty;

    // Field number:   2
    [DefaultValue(0)]
    public int count;


    /** Construct empty instance*/
    public OwnedBoostTO() : base(null) {}

    /** Construct instance with root pointer */
    public OwnedBoostTO(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          id = _input.ReadString();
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
      if(!string.IsNullOrEmpty(id)) {
        _output.Write(1u, id);
      }

      if(count != 0) {
        _output.WriteZ(2u, count);
      }
    }
  }
}
