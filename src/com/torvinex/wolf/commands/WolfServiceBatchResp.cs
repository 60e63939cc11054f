using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Response</b> The answers to a batch, one for each request, when the batch as a whole is OK */
public class WolfServiceBatchResp : BaseResp {

    // Field number:   4
    public WolfServiceResp[] responses = new WolfServiceResp[0];


    /** Construct empty instance*/
    public WolfServiceBatchResp() : base(null) {}

    /** Construct instance with root pointer */
    public WolfServiceBatchResp(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 4:
          responses = (WolfServiceResp[])_input.ReadObjects(typeof(WolfServiceResp));
          break;
        default:
          base.ReadKey(_key, _input);
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      base.Write(_output);

      if(responses != null) {
        _output.Write(4u, responses);
      }
    }
  }
}
