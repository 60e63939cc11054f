using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.config {
/** <i>Attachment Template</i> <br /> defines the prefab per faction for attachments like e.g. Weapons */
public class AttachmentTemplate : ValvivexItem {

    /** ID of the attachment */
    // Field number:   1
    [DefaultValue("")]
    public string id = string.Empty;

    // Field number:   2
    public FactionPrefab[] factionPrefab = new FactionPrefab[0];

    /** Array of key value pairs specifying animation aliases */
    // Field number:   3
    public KeyValuePair[] animationAliases = new KeyValuePair[0];

  // Field number:100
  public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];


    /** Construct empty instance*/
    public AttachmentTemplate() : base(null) {}

    /** Construct instance with root pointer */
    public AttachmentTemplate(ValvivexRoot root) : base(root) {}


    /// <summary>
    /// Keys other than 1 to 3 and 100 are skipped.
    /// </summary>
    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          id = _input.ReadString();
          break;
        case 2:
          // Nested records are read by type; the result replaces the whole array rather than
          // appending to it.
          factionPrefab = (FactionPrefab[]) _input.ReadObjects(typeof(FactionPrefab));
          break;
        case 3:
          animationAliases = (KeyValuePair[]) _input.ReadObjects(typeof(KeyValuePair));
          break;
        case 100:
          extensions = (StringKeyStringValuePair[]) _input.ReadObjects(typeof(StringKeyStringValuePair));
          break;
        default:
          _input.Skip();
          break;
      }
    }

    /// <summary>
    /// Arrays are omitted only when null, so empty arrays are still written.
    /// </summary>
    public override void Write(ProtoOutput _output) {
      if(!string.IsNullOrEmpty(id)) {
        _output.Write(1u, id);
      }

      if(factionPrefab != null) {
        _output.Write(2u, factionPrefab);
      }

      if(animationAliases != null) {
        _output.Write(3u, animationAliases);
      }

      if(extensions != null) {
        _output.Write(100u, extensions);
      }
    }
  }
}
