using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Value</b> A chat line, by the channel it was said in */
public class ChatTO : ValvivexItem {

    /** Where a line is said: the alliance's channel, or a conversation between two players */
    public enum Scope : int {
      UnknownScope = 0,
      Alliance = 1,
      Private = 2,
    }

    // Field number:   1
    [DefaultValue(Scope.UnknownScope)]
    public Scope scope = Scope.UnknownScope;


    /** Construct empty instance*/
    public ChatTO() : base(null) {}

    /** Construct instance with root pointer */
    public ChatTO(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          scope = (Scope)_input.ReadUint();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(scope != Scope.UnknownScope) {
        _output.Write(1u, (uint)scope);
      }
    }
  }
}
