using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.config {
/** <b>Config</b> Holds effects that target entities within a certain range */
public class AreaEffect : ValvivexItem {

    /** Effects that may be applied by each area effect */
    // Field number:   1
    public string[] effect_id = new string[0];
    /// <summary>
    /// Filled once from effect_id on first access; not refreshed if the ids change.
    /// </summary>
    EffectTemplate[] _effect;

    /** Effect target range */
    // Field number:   2
    [DefaultValue(0f)]
    public float range;

    /** Ability Targets that this effect will target */
    // Field number:   3
    public AbilityTargets[] targets = new AbilityTargets[0];

    // Field number:   4
    public string[] targetableFlags = new string[0];


    /** Construct empty instance*/
    public AreaEffect() : base(null) {}

    /** Construct instance with root pointer */
    public AreaEffect(ValvivexRoot root) : base(root) {}


    /** Effects that may be applied by each area effect */
    [JsonIgnore]
    public EffectTemplate[] effect {
      get {
        if(_effect == null) {
          _effect = GetDb<GameConfig>().GetEffectsList(effect_id);
        }

        return _effect;
      }
    }


    /// <summary>
    /// Keys other than 1 to 4 are skipped.
    /// </summary>
    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          effect_id = _input.ReadStrings();
          break;
        case 2:
          range = _input.ReadFloat();
          break;
        case 3:
          // Targets arrive as unsigned integers and are cast to AbilityTargets unchecked; the
          // array takes their length, so an empty list gives an empty array.
          uint[] __targets = _input.ReadUints();
          targets = new AbilityTargets[__targets.Length];

          for(int i = targets.Length - 1; i >= 0; i--) {
            targets[i] = (AbilityTargets) __targets[i];
          }
          break;
        case 4:
          targetableFlags = _input.ReadStrings();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      _output.Write(1u, effect_id);

      // A range of exactly 0 is not written and reads back as the default 0.
      if(range != 0f) {
        _output.Write(2u, range);
      }

      // Each target is written as its own key-3 entry; the reader is expected to gather repeated
      // entries through ReadUints.
      if(targets != null && targets.Length > 0) {
        for(int i = 0, count = targets.Length; i < count; i++) {
          _output.Write(3u, (uint)targets[i]);
        }
      }

      _output.Write(4u, targetableFlags);
    }
  }
}
