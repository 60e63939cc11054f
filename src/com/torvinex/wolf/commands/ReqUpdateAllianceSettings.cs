using JsonFx.Json;
using valvivex;
using System.ComponentModel;
using com.torvinex.wolf.model;

namespace com.torvinex.wolf.commands {
/** <b>Request</b> Payload of an UpdateAllianceSettings request: the player's alliance's join policy, motto and message of the day */
public class ReqUpdateAllianceSettings : ValvivexItem {

    // Field number:   1
    [DefaultValue(AllianceTO.AllianceType.Open)]
    public AllianceTO.AllianceType type;

    // Field number:   2
    [DefaultValue("")]
    public string motto = string.Empty;

    // Field number:   3
    [DefaultValue("")]
    public string motd = string.Empty;

    /** Server time in milliseconds when the message of the day was posted */
    // Field number:   4
    [DefaultValue(0L)]
    public long motdDate;


    /** Construct empty instance*/
    public ReqUpdateAllianceSettings() : base(null) {}

    /** Construct instance with root pointer */
    public ReqUpdateAllianceSettings(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          type = (AllianceTO.AllianceType)_input.ReadUint();
          break;
        case 2:
          motto = _input.ReadString();
          break;
        case 3:
          motd = _input.ReadString();
          break;
        case 4:
          motdDate = _input.ReadLongZ();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if((int)type != 0) {
        _output.Write(1u, (uint)type);
      }

      if(!string.IsNullOrEmpty(motto)) {
        _output.Write(2u, motto);
      }

      if(!string.IsNullOrEmpty(motd)) {
        _output.Write(3u, motd);
      }

      if(motdDate != 0L) {
        _output.WriteZ(4u, motdDate);
      }
    }
  }
}
