/*
 * Serializes a bundle record under keys 1 to 11, plus 100 for extensions. Text and id fields are
 * written only when non-empty, while items and extensions are written whenever they are not null.
 * The _id fields are resolved lazily into the sku, the sprites and the prefab through
 * GetDb<GameConfig>() and cached until _IsPropertyDirty reports a change.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// A bundle sold for real money: its store sku, texts, images, the shop cell it may use instead
	/// of the default one, and the rewards it grants.
	/// </summary>
	public class InAppPurchaseBundle : ValvivexItem
	{
		[DefaultValue("")]
		public string id = string.Empty;

		/// <summary>
		/// Reference to an InAppPurchaseSku by id; the sku property below resolves it.
		/// </summary>
		[DefaultValue("")]
		public string sku_id = string.Empty;

		[DefaultValue("")]
		public string bundleName = string.Empty;

		[DefaultValue("")]
		public string description = string.Empty;

		[DefaultValue("")]
		public string calloutText = string.Empty;

		[DefaultValue("")]
		public string dividerText = string.Empty;

		[DefaultValue("")]
		public string tipText = string.Empty;

		[DefaultValue("")]
		public string uiImage_id = string.Empty;

		/// <summary>
		/// Each element holds one reward; the array is read under key 9 with ReadObjects from the
		/// element type.
		/// </summary>
		public InAppPurchaseBundleItem[] items = new InAppPurchaseBundleItem[0];
		/// <summary>
		/// Optional; when empty, key 10 is left out of the stream.
		/// </summary>
		[DefaultValue("")]
		public string shopPrefab_id = string.Empty;
		[DefaultValue("")]
		public string buttonPortrait_id = string.Empty;

		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

		public InAppPurchaseBundle() : base(null)
		{
		}

		public InAppPurchaseBundle(ValvivexRoot root) : base(root)
		{
		}

		private InAppPurchaseSku _sku;

		[JsonIgnore]
		public InAppPurchaseSku sku
		{
			get
			{
				// Re-resolved only when _IsPropertyDirty reports the cached sku stale against
				// sku_id; the cached object is never written.
				if (_IsPropertyDirty(_sku, sku_id)) { _sku = GetDb<GameConfig>().GetInAppPurchaseSkuById(sku_id); }
				return _sku;
			}
		}

		private ScalingSprite _uiImage;

		[JsonIgnore]
		public ScalingSprite uiImage
		{
			get
			{
				// uiImage and buttonPortrait both come from GetScalingSpriteById, while shopPrefab
				// comes from GetUnityAssetById.
				if (_IsPropertyDirty(_uiImage, uiImage_id)) { _uiImage = GetDb<GameConfig>().GetScalingSpriteById(uiImage_id); }
				return _uiImage;
			}
		}

		private UnityAsset _shopPrefab;
		[JsonIgnore]
		public UnityAsset shopPrefab
		{
			get
			{
				if (_IsPropertyDirty(_shopPrefab, shopPrefab_id)) { _shopPrefab = GetDb<GameConfig>().GetUnityAssetById(shopPrefab_id); }
				return _shopPrefab;
			}
		}
		private ScalingSprite _buttonPortrait;
		[JsonIgnore]
		public ScalingSprite buttonPortrait
		{
			get
			{
				if (_IsPropertyDirty(_buttonPortrait, buttonPortrait_id)) { _buttonPortrait = GetDb<GameConfig>().GetScalingSpriteById(buttonPortrait_id); }
				return _buttonPortrait;
			}
		}
		/// <summary>
		/// Keys follow field order 1 to 11; any other key except 100 is skipped.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: id = _input.ReadString(); break;
			case 2: sku_id = _input.ReadString(); break;
			case 3: bundleName = _input.ReadString(); break;
			case 4: description = _input.ReadString(); break;
			case 5: calloutText = _input.ReadString(); break;
			case 6: dividerText = _input.ReadString(); break;
			case 7: tipText = _input.ReadString(); break;
			case 8: uiImage_id = _input.ReadString(); break;
			case 9: items = (InAppPurchaseBundleItem[])_input.ReadObjects(typeof(InAppPurchaseBundleItem)); break;
			case 10: shopPrefab_id = _input.ReadString(); break;
			case 11: buttonPortrait_id = _input.ReadString(); break;
			case 100: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
			default: _input.Skip(); break;
			}
		}

		/// <summary>
		/// Mirrors ReadKey key for key; for each string field, being non-empty is the only
		/// condition for writing it.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(id)) { _output.Write(1, id); }
			if (!string.IsNullOrEmpty(sku_id)) { _output.Write(2, sku_id); }
			if (!string.IsNullOrEmpty(bundleName)) { _output.Write(3, bundleName); }
			if (!string.IsNullOrEmpty(description)) { _output.Write(4, description); }
			if (!string.IsNullOrEmpty(calloutText)) { _output.Write(5, calloutText); }
			if (!string.IsNullOrEmpty(dividerText)) { _output.Write(6, dividerText); }
			if (!string.IsNullOrEmpty(tipText)) { _output.Write(7, tipText); }
			if (!string.IsNullOrEmpty(uiImage_id)) { _output.Write(8, uiImage_id); }
			if (items != null) { _output.Write(9, items); }
			if (!string.IsNullOrEmpty(shopPrefab_id)) { _output.Write(10, shopPrefab_id); }
			if (!string.IsNullOrEmpty(buttonPortrait_id)) { _output.Write(11, buttonPortrait_id); }
			if (extensions != null) { _output.Write(100, extensions); }
		}
	}
}
