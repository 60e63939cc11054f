/*
 * Serializes a resource bundle: id, name, a cost held as a nested Resource, resource type, a fill
 * percentage, an absolute amount, a UI image id and string key/value extensions. Keys 1 to 7 carry
 * the fields and key 100 carries the extensions. The uiImage property resolves uiImage_id to a
 * ScalingSprite through the GameConfig database, and GetSpendResource returns the cost.
 */
using System.ComponentModel;
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public partial class ResourceBundle : ValvivexItem
	{
		[DefaultValue(null)] public Resource cost;
		/// <summary>
		/// Starts as an empty array; reading key 100 replaces it with the decoded
		/// StringKeyStringValuePair objects.
		/// </summary>
		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];
		[DefaultValue(ResourceType.NA)] public ResourceType type;
		[DefaultValue(0f)] public float percentageFill;
		[DefaultValue(0)] public int absoluteAmount;
		[DefaultValue("")] public string id = string.Empty;
		[DefaultValue("")] public string name = string.Empty;
		[DefaultValue("")] public string uiImage_id = string.Empty;
		
		private ScalingSprite _uiImage;
		
		public ResourceBundle() : base(null)
		{
		}

		public ResourceBundle(ValvivexRoot root) : base(root)
		{
		}
		
		[JsonIgnoreAttribute]
		public ScalingSprite uiImage {
			get {
				// The sprite is fetched again only when _IsPropertyDirty flags the cached value
				// for uiImage_id.
				if (_IsPropertyDirty(_uiImage, uiImage_id)) {
					_uiImage = GetDb<GameConfig>().GetScalingSpriteById(uiImage_id);
				}
			
				return _uiImage;
			}
		}
		
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key) {
				case 1:
					id = _input.ReadString();
					break;
				case 2:
					name = _input.ReadString();
					break;
				case 3:
					cost = (Resource) _input.ReadObject(typeof(Resource));
					break;
				case 4:
					type = (ResourceType) _input.ReadUint();
					break;
				case 5:
					percentageFill = _input.ReadFloat();
					break;
				case 6:
					// Paired with WriteZ on output, as Resource.amount is.
					absoluteAmount = _input.ReadIntZ();
					break;
				case 7:
					uiImage_id = _input.ReadString();
					break;
				case 100:
					extensions = (StringKeyStringValuePair[]) _input.ReadObjects(typeof(StringKeyStringValuePair));
					break;
				default:
					_input.Skip();
					break;
			}
		}
		
		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(id)) {
				_output.Write(1u, id);
			}
			
			if (name != string.Empty) {
				_output.Write(2u, name);
			}
			
			if (cost != null) {
				_output.Write(3u, cost);
			}
			
			if (type != 0) {
				_output.Write(4u, (uint) type);
			}
			
			if (percentageFill != 0.0f) {
				_output.Write(5u, percentageFill);
			}
			
			if (absoluteAmount != 0) {
				_output.WriteZ(6u, absoluteAmount);
			}
			
			if (!string.IsNullOrEmpty(uiImage_id)) {
				_output.Write(7u, uiImage_id);
			}
			
			// Extensions are written whenever the array is non-null, so the empty starting array
			// still goes to Write under key 100.
			if (extensions != null) {
				_output.Write(100u, (ProtoItem[]) extensions);
			}
		}

		/// <summary>
		/// The resource the player spends to buy this bundle.
		/// </summary>
		public Resource GetSpendResource()
		{
			// Returns the cost field as it is, which stays null when no key 3 was read.
			return cost;
		}
	}
}
