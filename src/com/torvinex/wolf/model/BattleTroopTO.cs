/*
 * Encodes one troop entry with its config id, shuttle id and technique level. It reads fields by
 * number and writes only those not at their defaults, so a null or empty id and a level of zero
 * are all left out.
 */
using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.model {
/** <b>Value</b> A troop in a shuttle of the battle squad */
public class BattleTroopTO : ValvivexItem {

    // Field number:   1
    [DefaultValue("")]
    public string troopConfigId = string.Empty;

    // Field number:   2
    [DefaultValue("")]
    public string shuttleId = string.Empty;

    // Field number:   3
    [DefaultValue(0)]
    public int techniqueLevel;


    /** Construct empty instance*/
    public BattleTroopTO() : base(null) {}

    /** Construct instance with root pointer */
    public BattleTroopTO(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          troopConfigId = _input.ReadString();
          break;
        case 2:
          shuttleId = _input.ReadString();
          break;
        // techniqueLevel is read with ReadIntZ to match WriteZ in Write; changing one side alone
        // breaks the pairing.
        case 3:
          techniqueLevel = _input.ReadIntZ();
          break;
        // Unknown keys are skipped, so extra fields do not stop decoding.
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(!string.IsNullOrEmpty(troopConfigId)) {
        _output.Write(1u, troopConfigId);
      }

      if(!string.IsNullOrEmpty(shuttleId)) {
        _output.Write(2u, shuttleId);
      }

      if(techniqueLevel != 0) {
        _output.WriteZ(3u, techniqueLevel);
      }
    }
  }
}
