using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Request</b> Asks for the player's whole state at login */
public class ReqSync : ValvivexItem {

    /** When not 0, the player is put in this tutorial group */
    // Field number:   1
    [DefaultValue(0)]
    public int overrideTutorialGroup;


    /** Construct empty instance*/
    public ReqSync() : base(null) {}

    /** Construct instance with root pointer */
    public ReqSync(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          overrideTutorialGroup = _input.ReadIntZ();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(overrideTutorialGroup != 0) {
        _output.WriteZ(1u, overrideTutorialGroup);
      }
    }
  }
}
