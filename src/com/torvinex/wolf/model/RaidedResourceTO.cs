using JsonFx.Json;
using valvivex;
using System.ComponentModel;
using com.torvinex.wolf.config;

namespace com.torvinex.wolf.model {
/** <b>Value</b> How much of one resource a battle took, from mines and from storages */
public class RaidedResourceTO : ValvivexItem {

    // Field number:   1
    [DefaultValue(ResourceType.NA)]
    public ResourceType type = ResourceType.NA;

    // Field number:   2
    [DefaultValue(0)]
    public int mineAmount;

    // Field number:   3
    [DefaultValue(0)]
    public int storageAmount;


    /** Construct empty instance*/
    public RaidedResourceTO() : base(null) {}

    /** Construct instance with root pointer */
    public RaidedResourceTO(ValvivexRoot root) : base(root) {}


    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          type = (ResourceType)_input.ReadUint();
          break;
        case 2:
          mineAmount = _input.ReadIntZ();
          break;
        case 3:
          storageAmount = _input.ReadIntZ();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if(type != ResourceType.NA) {
        _output.Write(1u, (uint)type);
      }

      if(mineAmount != 0) {
        _output.WriteZ(2u, mineAmount);
      }

      if(storageAmount != 0) {
        _output.WriteZ(3u, storageAmount);
      }

    }
  }
}
