using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Response</b> Status shared by every response; an error carries a code and a message */
public class BaseResp : ValvivexItem {

    // Field number:   1
    [DefaultValue(RespStatus.UNKNOWN)]
    public RespStatus status;

    // Field number:   2
    [DefaultValue(0)]
    public int errorCode;

    // Field number:   3
    [DefaultValue("")]
    public string errorMessage = string.Empty;


    /** Construct empty instance*/
    public BaseResp() : base(null) {}

    /** Construct instance with root pointer */
    public BaseResp(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          status = (RespStatus)_input.ReadUint();
          break;
        case 2:
          errorCode = _input.ReadIntZ();
          break;
        case 3:
          errorMessage = _input.ReadString();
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

      if(errorCode != 0) {
        _output.WriteZ(2u, errorCode);
      }

      if(!string.IsNullOrEmpty(errorMessage)) {
        _output.Write(3u, errorMessage);
      }
    }
  }
}
