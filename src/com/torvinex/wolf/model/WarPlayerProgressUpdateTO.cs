using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.model {
/** <b>Value</b> A change to one player's war progress, pushed while the war runs */
public class WarPlayerProgressUpdateTO : ValvivexItem {

    // Field number:   1
    [DefaultValue("")]
    public string contestId = string.Empty;

    /** The alliance the player attacks for */
    // Field number:   2
    [DefaultValue("")]
    public string allianceId = string.Empty;

    // Field number:   3
    [DefaultValue((object)null)]
    public WarPlayerProgressTO playerProgress;

    /** The alliance's points after the change */
    // Field number:   4
    [DefaultValue(0)]
    public int alliancePoints;


    /** Construct empty instance*/
    public WarPlayerProgressUpdateTO() : base(null) {}

    /** Construct instance with root pointer */
    public WarPlayerProgressUpdateTO(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          contestId = _input.ReadString();
          break;
        case 2:
          allianceId = _input.ReadString();
          break;
        case 3:
          playerProgress = (WarPlayerProgressTO)_input.ReadObject(typeof(WarPlayerProgressTO));
          break;
        case 4:
          alliancePoints = _input.ReadIntZ();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(!string.IsNullOrEmpty(contestId)) {
        _output.Write(1u, contestId);
      }

      if(!string.IsNullOrEmpty(allianceId)) {
        _output.Write(2u, allianceId);
      }

      if(playerProgress != null) {
        _output.Write(3u, playerProgress);
      }

      if(alliancePoints != 0) {
        _output.WriteZ(4u, alliancePoints);
      }
    }
  }
}
