using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Request</b> Payload of a CreateAlliance request */
public class ReqCreateAlliance : ValvivexItem {

    // Field number:   1
    [DefaultValue("")]
    public string name = string.Empty;


    /** Construct empty instance*/
    public ReqCreateAlliance() : base(null) {}

    /** Construct instance with root pointer */
    public ReqCreateAlliance(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          name = _input.ReadString();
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
    }
  }
}
