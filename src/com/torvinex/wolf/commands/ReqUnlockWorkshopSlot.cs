using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.commands {
/** <b>Request</b> Payload of a UnlockWorkshopSlot request */
public class ReqUnlockWorkshopSlot : ValvivexItem {

    // Field number:   1
    [DefaultValue(0)]
    public int slotIndex;


    /** Construct empty instance*/
    public ReqUnlockWorkshopSlot() : base(null) {}

    /** Construct instance with root pointer */
    public ReqUnlockWorkshopSlot(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          slotIndex = _input.ReadIntZ();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(slotIndex != 0) {
        _output.WriteZ(1u, slotIndex);
      }
    }
  }
}
