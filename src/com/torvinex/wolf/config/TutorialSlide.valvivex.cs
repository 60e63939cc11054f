/*
 * Describes one tutorial slide: the ids of its dialog and panel prefabs, title and call-to-action
 * text, a list of TutorialSlideItem entries and key/value extensions. ReadKey fills the fields one
 * key at a time, and Write emits them under the same keys, skipping most values left at their
 * defaults. The dialogPrefab and panelPrefab properties resolve the stored ids to UnityAsset
 * objects through GameConfig and cache them.
 */
using System.ComponentModel;
using SharedLogic = SA.Foundation.Utility.SharedLogic;
using SharedLogicUtility = SA.Foundation.Utility.SharedLogicUtility;
using JsonWriter = JsonFx.Json.JsonWriter;

using valvivex;

namespace com.torvinex.wolf.config
{
  public class TutorialSlide : ValvivexItem 
  {
    private UnityAsset _dialogPrefab;
    private UnityAsset _panelPrefab;
    [DefaultValue(0)]
    public int visibleItems;
    public string id = string.Empty;
    [DefaultValue("")]
    public string dialogPrefab_id = string.Empty;
    [DefaultValue("")]
    public string panelPrefab_id = string.Empty;
    [DefaultValue("")]
    public string title = string.Empty;
    [DefaultValue("")]
    public string cta = string.Empty;
    public TutorialSlideItem[] items = new TutorialSlideItem[0];
    public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

    public TutorialSlide() : base(null)
    {
    }

    public TutorialSlide(ValvivexRoot root) : base(root)
    {
    }

    [JsonFx.Json.JsonIgnore]
    public UnityAsset dialogPrefab { get { if (_IsPropertyDirty(_dialogPrefab, dialogPrefab_id)) _dialogPrefab = GetDb<GameConfig>().GetUnityAssetById(dialogPrefab_id); return _dialogPrefab; } }
    [JsonFx.Json.JsonIgnore]
    public UnityAsset panelPrefab { get { if (_IsPropertyDirty(_panelPrefab, panelPrefab_id)) _panelPrefab = GetDb<GameConfig>().GetUnityAssetById(panelPrefab_id); return _panelPrefab; } }

    protected override void ReadKey(int _key, ProtoInput _input)
    {
      switch (_key)
      {
        case 1:
          id = _input.ReadString();
          break;

        case 2:
          dialogPrefab_id = _input.ReadString();
          break;

        case 3:
          panelPrefab_id = _input.ReadString();
          break;

        case 4:
          title = _input.ReadString();
          break;

        case 5:
          cta = _input.ReadString();
          break;

        case 6:
          items = (TutorialSlideItem[]) _input.ReadObjects(typeof(TutorialSlideItem));
          break;

        case 7:
          extensions = (StringKeyStringValuePair[]) _input.ReadObjects(typeof(StringKeyStringValuePair));
          break;

        case 8:
          visibleItems = _input.ReadIntZ();
          break;

        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output)
    {
      // id is written on every call, even when empty, unlike the optional strings after it.
      _output.Write(1, id);

      if (!string.IsNullOrEmpty(dialogPrefab_id))
        _output.Write(2, dialogPrefab_id);

      if (!string.IsNullOrEmpty(panelPrefab_id))
        _output.Write(3, panelPrefab_id);

      // Only an exact empty string is skipped here. The prefab ids above use IsNullOrEmpty, which
      // also skips null.
      if (title != string.Empty)
        _output.Write(4, title);

      if (cta != string.Empty)
        _output.Write(5, cta);

      if (items != null)
        _output.Write(6, (ProtoItem[]) items);

      if (extensions != null)
        _output.Write(7, (ProtoItem[]) extensions);

      // Written with WriteZ to pair with ReadIntZ under key 8; a value of 0 is left out.
      if (visibleItems != 0)
        _output.WriteZ(8, visibleItems);
    }


  }

}
