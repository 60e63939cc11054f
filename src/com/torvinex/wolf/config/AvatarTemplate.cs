using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.config {
/** <b>Template</b> Defines avatars used for different characters */
public class AvatarTemplate : ValvivexItem {

    /** Id of the avatar */
    // Field number:   1
    public string id = string.Empty;

    /** Id of the image */
    // Field number:   2
    [DefaultValue("")]
    public string image_id = string.Empty;
    /// <summary>
    /// Cached image asset, refreshed when image_id no longer matches.
    /// </summary>
    private UnityAsset _image;

    /** If true, avatar should not be displayed on the UI */
    // Field number:   3
    [DefaultValue(false)]
    public bool hidden;

    /** If true, this is a female avatar */
    // Field number:   4
    [DefaultValue(false)]
    public bool female;

    /** Faction id used for "default avatars" which can be chosen from a list */
    // Field number:   5
    [DefaultValue("")]
    public string faction_id = string.Empty;
    /// <summary>
    /// Cached faction config for faction_id, refreshed when the id changes.
    /// </summary>
    private FactionConfig _faction;

  // Field number:1000
  public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];


    /** Construct empty instance*/
    public AvatarTemplate() : base(null) {}

    /** Construct instance with root pointer */
    public AvatarTemplate(ValvivexRoot root) : base(root) {}


    /** Id of the image */
    [JsonIgnore]
    public UnityAsset image {
      get {
        if(_IsPropertyDirty(_image, image_id)) {
          _image = GetDb<GameConfig>().GetUnityAssetById(image_id);
        }

        return _image;
      }
    }

    [JsonIgnore]
    public FactionConfig faction {
      get {
        // An empty faction_id is still passed to the lookup; what it returns is up to GameConfig.
        if(_IsPropertyDirty(_faction, faction_id)) {
          _faction = GetDb<GameConfig>().GetFactionConfigById(faction_id);
        }

        return _faction;
      }
    }


    /// <summary>
    /// Keys other than 1 to 5 and 1000 are skipped.
    /// </summary>
    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          id = _input.ReadString();
          break;
        case 2:
          image_id = _input.ReadString();
          break;
        case 3:
          hidden = _input.ReadBool();
          break;
        case 4:
          female = _input.ReadBool();
          break;
        case 5:
          faction_id = _input.ReadString();
          break;
        case 1000:
          extensions = (StringKeyStringValuePair[]) _input.ReadObjects(typeof(StringKeyStringValuePair));
          break;
        default:
          _input.Skip();
          break;
      }
    }

    /// <summary>
    /// The id is written even when empty, while the other strings are omitted when empty.
    /// </summary>
    public override void Write(ProtoOutput _output) {
      _output.Write(1u, id);

      if(!string.IsNullOrEmpty(image_id)) {
        _output.Write(2u, image_id);
      }

      // False flags are omitted and read back as false.
      if(hidden) {
        _output.Write(3u, hidden);
      }

      if(female) {
        _output.Write(4u, female);
      }

      if(!string.IsNullOrEmpty(faction_id)) {
        _output.Write(5u, faction_id);
      }

      if(extensions != null) {
        _output.Write(1000u, extensions);
      }
    }
  }
}
