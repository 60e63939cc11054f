/*
 * Serializes a resource type together with the id of its UI sprite. When uiSprite is read, that id
 * is resolved to a UnityAsset through the GameConfig database.
 */
using System.ComponentModel;
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public partial class ResourceAsset : ValvivexItem
	{
		[DefaultValue(ResourceType.NA)] public ResourceType type;
		[DefaultValue("")] public string uiSprite_id = string.Empty;
		
		private UnityAsset _uiSprite;
		
		public ResourceAsset() : base(null)
		{
		}

		public ResourceAsset(ValvivexRoot root) : base(root)
		{
		}
		
		[JsonIgnoreAttribute]
		public UnityAsset uiSprite {
			get {
				// The cached asset is fetched again only when _IsPropertyDirty flags it for
				// uiSprite_id; the property itself is kept out of JSON.
				if (_IsPropertyDirty(_uiSprite, uiSprite_id)) {
					_uiSprite = GetDb<GameConfig>().GetUnityAssetById(uiSprite_id);
				}
			
				return _uiSprite;
			}
		}
		
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key) {
				case 1:
					type = (ResourceType) _input.ReadUint();
					break;
				case 2:
					uiSprite_id = _input.ReadString();
					break;
				default:
					_input.Skip();
					break;
			}
		}
		
		public override void Write(ProtoOutput _output)
		{
			if (type != 0) {
				_output.Write(1u, (uint) type);
			}
			
			// A null or empty sprite id is omitted.
			if (!string.IsNullOrEmpty(uiSprite_id)) {
				_output.Write(2u, uiSprite_id);
			}
		}
	}
}
