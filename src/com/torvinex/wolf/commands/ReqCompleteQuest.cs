using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Request</b> Payload of a CompleteQuest request */
public class ReqCompleteQuest : ValvivexItem {

    // Field number:   1
    [DefaultValue("")]
    public string questId = string.Empty;


    /** Construct empty instance*/
    public ReqCompleteQuest() : base(null) {}

    /** Construct instance with root pointer */
    public ReqCompleteQuest(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          questId = _input.ReadString();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(!string.IsNullOrEmpty(questId)) {
        _output.Write(1u, questId);
      }
    }
  }
}
