using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Request</b> Payload of a SetSwitch request: a player switch (a tutorial's marker) is turned on or off */
public class ReqSetSwitch : ValvivexItem {

    /** Id of the player switch */
    // Field number:   1
    [DefaultValue("")]
    public string switchId = string.Empty;

    // Field number:   2
    [DefaultValue(false)]
    public bool value;


    /** Construct empty instance*/
    public ReqSetSwitch() : base(null) {}

    /** Construct instance with root pointer */
    public ReqSetSwitch(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          switchId = _input.ReadString();
          break;
        case 2:
          value = _input.ReadBool();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(!string.IsNullOrEmpty(switchId)) {
        _output.Write(1u, switchId);
      }

      if(value) {
        _output.Write(2u, value);
      }
    }
  }
}
