using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.model {
/** <b>Value</b> What one member has donated to one alliance project */
public class AllianceProjectDonationTO : ValvivexItem {

    // Field number:   1
    [DefaultValue("")]
    public string clide = string.Empty;

    /** Amount of the project's required resource donated in total */
    // Field number:   2
    [DefaultValue(0)]
    public int donated;

    /** Server time in milliseconds of the latest donation */
    // Field number:   3
    [DefaultValue(0L)]
    public long lastDonationTimestamp;

    /** Server time in milliseconds from which the project's cooldown is counted; paying to skip moves it back */
    // Field number:   4
    [DefaultValue(0L)]
    public long cooldownTimestamp;


    /** Construct empty instance*/
    public AllianceProjectDonationTO() : base(null) {}

    /** Construct instance with root pointer */
    public AllianceProjectDonationTO(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          clide = _input.ReadString();
          break;
        case 2:
          donated = _input.ReadIntZ();
          break;
        case 3:
          lastDonationTimestamp = _input.ReadLongZ();
          break;
        case 4:
          cooldownTimestamp = _input.ReadLongZ();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(!string.IsNullOrEmpty(clide)) {
        _output.Write(1u, clide);
      }

      if(donated != 0) {
        _output.WriteZ(2u, donated);
      }

      if(lastDonationTimestamp != 0L) {
        _output.WriteZ(3u, lastDonationTimestamp);
      }

      if(cooldownTimestamp != 0L) {
        _output.WriteZ(4u, cooldownTimestamp);
      }
    }
  }
}
