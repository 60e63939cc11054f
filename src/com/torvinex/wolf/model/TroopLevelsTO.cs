/*
 * Carries two arrays, troop levels as field 1 and workshop slots as field 2. ReadKey replaces each
 * array with the items ReadObjects returns for its key and skips other keys. Write sends each
 * array only when it is non-null and non-empty.
 */
using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.model {
/** <b>Value</b> The player's troops and workshop slots */
public class TroopLevelsTO : ValvivexItem {

    // Field number:   1
    public TroopLevelTO[] levels = new TroopLevelTO[0];

    // Field number:   2
    public WorkshopSlotTO[] slots = new WorkshopSlotTO[0];


    /** Construct empty instance*/
    public TroopLevelsTO() : base(null) {}

    /** Construct instance with root pointer */
    public TroopLevelsTO(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          levels = (TroopLevelTO[])_input.ReadObjects(typeof(TroopLevelTO));
          break;
        case 2:
          slots = (WorkshopSlotTO[])_input.ReadObjects(typeof(WorkshopSlotTO));
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(levels != null && levels.Length > 0) {
        _output.Write(1u, levels);
      }

      // Each array is checked on its own, and one that is left out reads back as its empty
      // default.
      if(slots != null && slots.Length > 0) {
        _output.Write(2u, slots);
      }
    }
  }
}
