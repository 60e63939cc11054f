using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.config {
/** <b>Config</b> Config holding data wich should be synced to all client but is not yet used*/
public class AlliancePortalTemplate : ValvivexItem {

    // Field number:   1
    public string id = string.Empty;

    // Field number:   2
    [DefaultValue(0L)]
    public uint portalLevel;

    // Field number:   3
    //This field is skipped

    // Field number:   4
    public TroopDonationTemplate[] troops = new TroopDonationTemplate[0];

    // Field number:  10
    public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];


    /** Construct empty instance*/
    public AlliancePortalTemplate() : base(null) {}

    /** Construct instance with root pointer */
    public AlliancePortalTemplate(ValvivexRoot root) : base(root) {}


    /// <summary>
    /// Key 3 has no case and falls to Skip, so any value stored under it is discarded.
    /// </summary>
    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          id = _input.ReadString();
          break;
        case 2:
          portalLevel = _input.ReadUint();
          break;
        case 4:
          troops = (TroopDonationTemplate[]) _input.ReadObjects(typeof(TroopDonationTemplate));
          break;
        case 10:
          extensions = (StringKeyStringValuePair[]) _input.ReadObjects(typeof(StringKeyStringValuePair));
          break;
        default:
          _input.Skip();
          break;
      }
    }

    /// <summary>
    /// The id is written even when empty, unlike most other records here.
    /// </summary>
    public override void Write(ProtoOutput _output) {
      _output.Write(1u, id);

      // Zero is the default level and is not written; a reader gets 0 from the field initialiser.
      if(portalLevel != 0u) {
        _output.Write(2u, portalLevel);
      }

      if(troops != null) {
        _output.Write(4u, troops);
      }

      if(extensions != null) {
        _output.Write(10u, extensions);
      }
    }
  }
}
