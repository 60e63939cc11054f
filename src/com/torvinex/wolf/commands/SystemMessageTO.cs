using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Value</b> A message from the game's operators to the player, shown once before it expires */
public class SystemMessageTO : ValvivexItem {

    /// <summary>
    /// Where the message is shown.
    /// </summary>
    public enum Scope : int {
      UnknownScope = 0,
      Dialog = 1,
      Toast = 2,
    }

    /** Language key of the text */
    // Field number:   1
    [DefaultValue("")]
    public string langKey = string.Empty;

    /** The text when the key has no translation */
    // Field number:   2
    [DefaultValue("")]
    public string fallbackText = string.Empty;

    /** Server time in milliseconds after which the message is no longer shown */
    // Field number:   3
    [DefaultValue(0L)]
    public long expiry;

    // Field number:   4
    [DefaultValue(Scope.UnknownScope)]
    public Scope scope;


    /** Construct empty instance*/
    public SystemMessageTO() : base(null) {}

    /** Construct instance with root pointer */
    public SystemMessageTO(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          langKey = _input.ReadString();
          break;
        case 2:
          fallbackText = _input.ReadString();
          break;
        case 3:
          expiry = _input.ReadLongZ();
          break;
        case 4:
          scope = (Scope)_input.ReadUint();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(!string.IsNullOrEmpty(langKey)) {
        _output.Write(1u, langKey);
      }

      if(!string.IsNullOrEmpty(fallbackText)) {
        _output.Write(2u, fallbackText);
      }

      if(expiry != 0L) {
        _output.WriteZ(3u, expiry);
      }

      if((int)scope != 0) {
        _output.Write(4u, (uint)scope);
      }
    }
  }
}
