using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.model {
/** <b>Value</b> A workshop slot and the troop upgrading in it */
public class WorkshopSlotTO : ValvivexItem {

    /** Empty while the slot is free */
    // Field number:   1
    [DefaultValue("")]
    public string troopId = string.Empty;


    /** Construct empty instance*/
    public WorkshopSlotTO() : base(null) {}

    /** Construct instance with root pointer */
    public WorkshopSlotTO(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          troopId = _input.ReadString();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(!string.IsNullOrEmpty(troopId)) {
        _output.Write(1u, troopId);
      }
    }
  }
}
