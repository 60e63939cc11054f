/*
 * Carries the RaidedResourceTO items as field 1. ReadKey replaces the whole array with the items
 * ReadObjects returns and skips other keys. Write sends nothing for a null or empty array, and the
 * reader then keeps its empty default.
 */
using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.model {
/** <b>Value</b> The resources a battle took */
public class RaidedTO : ValvivexItem {

    // Field number:   1
    public RaidedResourceTO[] resources = new RaidedResourceTO[0];


    /** Construct empty instance*/
    public RaidedTO() : base(null) {}

    /** Construct instance with root pointer */
    public RaidedTO(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          resources = (RaidedResourceTO[])_input.ReadObjects(typeof(RaidedResourceTO));
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(resources != null && resources.Length > 0) {
        _output.Write(1u, resources);
      }

    }
  }
}
