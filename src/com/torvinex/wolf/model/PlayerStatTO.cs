/*
 * Carries one named counter, a string id and a long value, by field number. ReadKey sets the field
 * for key 1 or 2 and skips any other key. Write omits a field left at its default, so an empty id
 * or a zero value reads back as that default.
 */
using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.model {
/** <b>Value</b> One counted player statistic */
public class PlayerStatTO : ValvivexItem {

    // Field number:   1
    [DefaultValue("")]
    public string id = string.Empty;

    // Field number:   2
    [DefaultValue(0L)]
    public long value;


    /** Construct empty instance*/
    public PlayerStatTO() : base(null) {}

    /** Construct instance with root pointer */
    public PlayerStatTO(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          id = _input.ReadString();
          break;
        case 2:
          // Key 2 is read with ReadLongZ to pair with the WriteZ in Write.
          value = _input.ReadLongZ();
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

      if(value != 0L) {
        _output.WriteZ(2u, value);
      }
    }
  }
}
