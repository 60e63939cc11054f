/*
 * Holds one item of a tutorial slide: a title, a description, an image id resolved on demand to a
 * UnityAsset through GameConfig, and per-faction prefabs. ReadKey and Write map these fields to
 * keys 1 through 4. Write leaves out text and image ids that are empty.
 */
using System.ComponentModel;
using SharedLogic = SA.Foundation.Utility.SharedLogic;
using SharedLogicUtility = SA.Foundation.Utility.SharedLogicUtility;
using JsonWriter = JsonFx.Json.JsonWriter;

using valvivex;

namespace com.torvinex.wolf.config
{
  public class TutorialSlideItem : ValvivexItem 
  {
    private UnityAsset _image;
    [DefaultValue("")]
    public string title = string.Empty;
    [DefaultValue("")]
    public string desc = string.Empty;
    [DefaultValue("")]
    public string image_id = string.Empty;
    public FactionPrefab[] uiImageByFaction = new FactionPrefab[0];

    public TutorialSlideItem() : base(null)
    {
    }

    public TutorialSlideItem(ValvivexRoot root) : base(root)
    {
    }

    [JsonFx.Json.JsonIgnore]
    public UnityAsset image { get { if (_IsPropertyDirty(_image, image_id)) _image = GetDb<GameConfig>().GetUnityAssetById(image_id); return _image; } }

    protected override void ReadKey(int _key, ProtoInput _input)
    {
      switch (_key)
      {
        case 1:
          title = _input.ReadString();
          break;

        case 2:
          desc = _input.ReadString();
          break;

        case 3:
          image_id = _input.ReadString();
          break;

        case 4:
          uiImageByFaction = (FactionPrefab[]) _input.ReadObjects(typeof(FactionPrefab));
          break;

        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output)
    {
      if (title != string.Empty)
        _output.Write(1, title);

      if (desc != string.Empty)
        _output.Write(2, desc);

      if (!string.IsNullOrEmpty(image_id))
        _output.Write(3, image_id);

      // Only null skips key 4; an empty array is still passed to the writer.
      if (uiImageByFaction != null)
        _output.Write(4, (ProtoItem[]) uiImageByFaction);
    }


  }

}
