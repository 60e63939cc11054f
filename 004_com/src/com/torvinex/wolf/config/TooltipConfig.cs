using JsonFx.Json;
using valvivex;
using System.ComponentModel;

namespace com.torvinex.wolf.config {
/** <b>Template</b> A tooltip shown from a tooltip anchor: its texts, its call to action and the prefab that shows it */
public class TooltipConfig : ValvivexItem {

    /** Id of the tooltip, the key an anchor names */
    // Field number:   1
    public string id = string.Empty;

    /** Translation key of the title */
    // Field number:   2
    [DefaultValue("")]
    public string title = string.Empty;

    /** Translation key of the description */
    // Field number:   3
    [DefaultValue("")]
    public string description = string.Empty;

    /** Translation key of the call-to-action button's text */
    // Field number:   4
    [DefaultValue("")]
    public string ctaText = string.Empty;

    /** Actions run when the call-to-action button is clicked */
    // Field number:   5
    public BaseAction[] actions = new BaseAction[0];

    /** Id of the tooltip prefab; the default tooltip prefab is used when empty */
    // Field number:   6
    [DefaultValue("")]
    public string prefab_id = string.Empty;
    /// <summary>
    /// Cached prefab asset, refreshed when prefab_id no longer matches.
    /// </summary>
    private UnityAsset _prefab;

  // Field number:1000
  public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];


    /** Construct empty instance*/
    public TooltipConfig() : base(null) {}

    /** Construct instance with root pointer */
    public TooltipConfig(ValvivexRoot root) : base(root) {}


    /** The tooltip prefab */
    [JsonIgnore]
    public UnityAsset prefab {
      get {
        if(_IsPropertyDirty(_prefab, prefab_id)) {
          _prefab = GetDb<GameConfig>().GetUnityAssetById(prefab_id);
        }

        return _prefab;
      }
    }


    /// <summary>
    /// Keys other than 1 to 6 and 1000 are skipped.
    /// </summary>
    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1:
          id = _input.ReadString();
          break;
        case 2:
          title = _input.ReadString();
          break;
        case 3:
          description = _input.ReadString();
          break;
        case 4:
          ctaText = _input.ReadString();
          break;
        case 5:
          actions = (BaseAction[]) _input.ReadObjects(typeof(BaseAction), new System.Func<ProtoInput, object>(BaseAction.ReadAndCreate));
          break;
        case 6:
          prefab_id = _input.ReadString();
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

      if(!string.IsNullOrEmpty(title)) {
        _output.Write(2u, title);
      }

      if(!string.IsNullOrEmpty(description)) {
        _output.Write(3u, description);
      }

      if(!string.IsNullOrEmpty(ctaText)) {
        _output.Write(4u, ctaText);
      }

      if(actions != null) {
        _output.Write(5u, actions);
      }

      if(!string.IsNullOrEmpty(prefab_id)) {
        _output.Write(6u, prefab_id);
      }

      if(extensions != null) {
        _output.Write(1000u, extensions);
      }
    }
  }
}
