using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Response</b> Payload of the answer to a Abdicate request */
public class RespAbdicate : ValvivexItem {

    // Field number:   1
    [DefaultValue(AbdicateStatus.UnknownAbdicateStatus)]
    public AbdicateStatus status;


    /** Construct empty instance*/
    public RespAbdicate() : base(null) {}

    /** Construct instance with root pointer */
    public RespAbdicate(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          status = (AbdicateStatus)_input.ReadUint();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if((int)status != 0) {
        _output.Write(1u, (uint)status);
      }
    }
  }
}
