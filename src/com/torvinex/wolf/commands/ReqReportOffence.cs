using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Request</b> Payload of a ReportOffence request */
public class ReqReportOffence : ValvivexItem {

    /** The clide of the player or the id of the alliance reported */
    // Field number:   1
    [DefaultValue("")]
    public string targetId = string.Empty;

    // Field number:   2
    [DefaultValue(ReportReason.UnknownReportReason)]
    public ReportReason reason;

    /** The id of the notification carrying the message the report is about, when it is about one */
    // Field number:   3
    [DefaultValue("")]
    public string notificationId = string.Empty;


    /** Construct empty instance*/
    public ReqReportOffence() : base(null) {}

    /** Construct instance with root pointer */
    public ReqReportOffence(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          targetId = _input.ReadString();
          break;
        case 2:
          reason = (ReportReason)_input.ReadUint();
          break;
        case 3:
          notificationId = _input.ReadString();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(!string.IsNullOrEmpty(targetId)) {
        _output.Write(1u, targetId);
      }

      if((int)reason != 0) {
        _output.Write(2u, (uint)reason);
      }

      if(!string.IsNullOrEmpty(notificationId)) {
        _output.Write(3u, notificationId);
      }
    }
  }
}
