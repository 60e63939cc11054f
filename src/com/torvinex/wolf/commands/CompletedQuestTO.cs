using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Value</b> A quest the player has completed */
public class CompletedQuestTO : ValvivexItem {

    // Field number:   1
    [DefaultValue("")]
    public string id = string.Empty;

    /** Server time in milliseconds */
    // Field number:   2
    [DefaultValue(0L)]
    public long completedTime;


    /** Construct empty instance*/
    public CompletedQuestTO() : base(null) {}

    /** Construct instance with root pointer */
    public CompletedQuestTO(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          id = _input.ReadString();
          break;
        case 2:
          completedTime = _input.ReadLongZ();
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

      if(completedTime != 0) {
        _output.WriteZ(2u, completedTime);
      }
    }
  }
}
