using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Value</b> A plain notice shown as a toast; a tap opens its url, when it has one */
public class DefaultNotificationTO : ValvivexItem {

    /** Language key of the title */
    // Field number:   1
    [DefaultValue("")]
    public string title = string.Empty;

    /** Language key of the second line */
    // Field number:   2
    [DefaultValue("")]
    public string subtitle = string.Empty;

    // Field number:   3
    [DefaultValue("")]
    public string url = string.Empty;


    /** Construct empty instance*/
    public DefaultNotificationTO() : base(null) {}

    /** Construct instance with root pointer */
    public DefaultNotificationTO(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          title = _input.ReadString();
          break;
        case 2:
          subtitle = _input.ReadString();
          break;
        case 3:
          url = _input.ReadString();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(!string.IsNullOrEmpty(title)) {
        _output.Write(1u, title);
      }

      if(!string.IsNullOrEmpty(subtitle)) {
        _output.Write(2u, subtitle);
      }

      if(!string.IsNullOrEmpty(url)) {
        _output.Write(3u, url);
      }
    }
  }
}
