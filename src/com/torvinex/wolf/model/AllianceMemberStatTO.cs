using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.model {
/** <b>Value</b> One statistic of an alliance member counted over one day */
public class AllianceMemberStatTO : ValvivexItem {

    // Field number:   1
    [DefaultValue("")]
    public string id = string.Empty;

    /** Days since 1 January 1970 (UTC) */
    // Field number:   2
    [DefaultValue(0)]
    public int day;

    // Field number:   3
    [DefaultValue(0L)]
    public long value;


    /** Construct empty instance*/
    public AllianceMemberStatTO() : base(null) {}

    /** Construct instance with root pointer */
    public AllianceMemberStatTO(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          id = _input.ReadString();
          break;
        case 2:
          day = _input.ReadIntZ();
          break;
        case 3:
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

      if(day != 0) {
        _output.WriteZ(2u, day);
      }

      if(value != 0L) {
        _output.WriteZ(3u, value);
      }
    }
  }
}
