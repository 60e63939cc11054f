/*
 * Holds the experience one troop earned in a battle and moves it to and from a stream, with the
 * troop id under key 1 and the earned amount under key 2.
 */
using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.model {
/** <b>Value</b> Experience one troop earned in a battle */
public class TroopExperienceEarnedTO : ValvivexItem {

    // Field number:   1
    [DefaultValue("")]
    public string troopId = string.Empty;

    // Field number:   2
    [DefaultValue(0)]
    public int xpEarned;


    /** Construct empty instance*/
    public TroopExperienceEarnedTO() : base(null) {}

    /** Construct instance with root pointer */
    public TroopExperienceEarnedTO(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          troopId = _input.ReadString();
          break;
        case 2:
          xpEarned = _input.ReadIntZ();
          break;
        // Keys this type does not know are skipped, so the fields after them are still read.
        default:
          _input.Skip();
          break;
      }
    }

    /// <summary>
    /// Fields at their default, an empty id or zero experience, are left out, so a missing key
    /// reads back as that default.
    /// </summary>
    public override void Write(ProtoOutput _output) {
      if(!string.IsNullOrEmpty(troopId)) {
        _output.Write(1u, troopId);
      }

      if(xpEarned != 0) {
        _output.WriteZ(2u, xpEarned);
      }

    }
  }
}
