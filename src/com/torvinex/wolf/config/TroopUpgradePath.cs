/*
 * Describes the path shared by a troop's levels: its name, identity, stars, a rival path, a
 * suggested chest, a technique and its UI art. Each reference is stored as an id string. Getters
 * turn each id into its config object through GetDb<GameConfig>() and cache it in a private field,
 * looking it up again only when _IsPropertyDirty returns true. ReadKey fills fields for keys 1 to
 * 10, 12, 13 and 100 and skips the rest. Write emits only non-default values in ascending key
 * order, so a new field needs a matching case in both.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// The upgrade path shared by every level of one troop.
	/// </summary>
	public class TroopUpgradePath : ValvivexItem
	{
		[DefaultValue("")]
		public string id = string.Empty;

		[DefaultValue("")]
		public string name = string.Empty;

		[DefaultValue("")]
		public string troopIdentity_id = string.Empty;

		[DefaultValue(0)]
		public int troopStars = 0;

		/// <summary>
		/// Id of another TroopUpgradePath. The rivalUpgradePath getter resolves it with the same
		/// GetTroopUpgradePathById lookup that TroopTemplate uses for its own path.
		/// </summary>
		[DefaultValue("")]
		public string rivalUpgradePath_id = string.Empty;

		/// <summary>
		/// Integer under key 6, read with ReadIntZ and written with WriteZ. Both sides must keep
		/// the same pair, or the stored value would be read with a different method than the one
		/// that wrote it.
		/// </summary>
		[DefaultValue(0)]
		public int sparkOnDuplicateUnlock = 0;

		[DefaultValue("")]
		public string troopUnlockSuggestedChest_id = string.Empty;

		[DefaultValue("")]
		public string technique_id = string.Empty;

		[DefaultValue("")]
		public string portrait_id = string.Empty;

		/// <summary>
		/// Key 10 count, omitted from the output when zero and read back as 0 on a fresh instance.
		/// </summary>
		[DefaultValue(0)]
		public int ui3DIdleCount = 0;

		/// <summary>
		/// uiPrefab_id and uiPrefabLowLod_id both resolve through GetUnityAssetById but into
		/// separate caches, so the two assets are looked up and held independently.
		/// </summary>
		[DefaultValue("")]
		public string uiPrefab_id = string.Empty;

		[DefaultValue("")]
		public string uiPrefabLowLod_id = string.Empty;

		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

		public TroopUpgradePath() : base(null)
		{
		}

		public TroopUpgradePath(ValvivexRoot root) : base(root)
		{
		}

		/// <summary>
		/// Private cache for the troopIdentity getter. Write never emits it; only troopIdentity_id
		/// is stored.
		/// </summary>
		private TroopIdentityTemplate _troopIdentity;

		[JsonIgnore]
		public TroopIdentityTemplate troopIdentity
		{
			get
			{
				// Looks up GetTroopIdentityById only when _IsPropertyDirty returns true for the
				// cached object and troopIdentity_id. Otherwise it returns the earlier result.
				if (_IsPropertyDirty(_troopIdentity, troopIdentity_id)) { _troopIdentity = GetDb<GameConfig>().GetTroopIdentityById(troopIdentity_id); }
				return _troopIdentity;
			}
		}

		private TroopUpgradePath _rivalUpgradePath;

		[JsonIgnore]
		public TroopUpgradePath rivalUpgradePath
		{
			get
			{
				// Returns another TroopUpgradePath from the same GameConfig. That path's own rival
				// is resolved only when its getter is called, so links are followed one step at a
				// time.
				if (_IsPropertyDirty(_rivalUpgradePath, rivalUpgradePath_id)) { _rivalUpgradePath = GetDb<GameConfig>().GetTroopUpgradePathById(rivalUpgradePath_id); }
				return _rivalUpgradePath;
			}
		}

		private ClientChestTemplate _troopUnlockSuggestedChest;

		[JsonIgnore]
		public ClientChestTemplate troopUnlockSuggestedChest
		{
			get
			{
				// The chest comes from GetClientChestById, using the id stored under key 7.
				if (_IsPropertyDirty(_troopUnlockSuggestedChest, troopUnlockSuggestedChest_id)) { _troopUnlockSuggestedChest = GetDb<GameConfig>().GetClientChestById(troopUnlockSuggestedChest_id); }
				return _troopUnlockSuggestedChest;
			}
		}

		private TechniqueTemplate _technique;

		[JsonIgnore]
		public TechniqueTemplate technique
		{
			get
			{
				if (_IsPropertyDirty(_technique, technique_id)) { _technique = GetDb<GameConfig>().GetTechniqueById(technique_id); }
				return _technique;
			}
		}

		private ScalingSprite _portrait;

		[JsonIgnore]
		public ScalingSprite portrait
		{
			get
			{
				// The portrait resolves to a ScalingSprite rather than a UnityAsset, through
				// GetScalingSpriteById and the key 9 id.
				if (_IsPropertyDirty(_portrait, portrait_id)) { _portrait = GetDb<GameConfig>().GetScalingSpriteById(portrait_id); }
				return _portrait;
			}
		}

		private UnityAsset _uiPrefab;

		[JsonIgnore]
		public UnityAsset uiPrefab
		{
			get
			{
				// Key 12 asset. The low-detail variant below uses key 13 and its own cache.
				if (_IsPropertyDirty(_uiPrefab, uiPrefab_id)) { _uiPrefab = GetDb<GameConfig>().GetUnityAssetById(uiPrefab_id); }
				return _uiPrefab;
			}
		}

		private UnityAsset _uiPrefabLowLod;

		[JsonIgnore]
		public UnityAsset uiPrefabLowLod
		{
			get
			{
				if (_IsPropertyDirty(_uiPrefabLowLod, uiPrefabLowLod_id)) { _uiPrefabLowLod = GetDb<GameConfig>().GetUnityAssetById(uiPrefabLowLod_id); }
				return _uiPrefabLowLod;
			}
		}

		/// <summary>
		/// Each case assigns its field from the value under that key, so a repeated key keeps the
		/// later value and the extensions array is replaced whole.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: id = _input.ReadString(); break;
			case 2: name = _input.ReadString(); break;
			case 3: troopIdentity_id = _input.ReadString(); break;
			case 4: troopStars = _input.ReadIntZ(); break;
			case 5: rivalUpgradePath_id = _input.ReadString(); break;
			case 6: sparkOnDuplicateUnlock = _input.ReadIntZ(); break;
			case 7: troopUnlockSuggestedChest_id = _input.ReadString(); break;
			case 8: technique_id = _input.ReadString(); break;
			case 9: portrait_id = _input.ReadString(); break;
			case 10: ui3DIdleCount = _input.ReadIntZ(); break;
			// Key 11 has no case, so any value stored under it is skipped and never written back.
			// Keys 12 and 13 follow directly after 10.
			case 12: uiPrefab_id = _input.ReadString(); break;
			case 13: uiPrefabLowLod_id = _input.ReadString(); break;
			case 100: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
			// Any key not listed, including 11 and anything above 100, is skipped without changing
			// a field.
			default: _input.Skip(); break;
			}
		}

		/// <summary>
		/// Emits keys in ascending order and leaves out empty strings and zeros. Those fields then
		/// keep their initializers when read, so a round trip restores them.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(id)) { _output.Write(1, id); }
			if (!string.IsNullOrEmpty(name)) { _output.Write(2, name); }
			if (!string.IsNullOrEmpty(troopIdentity_id)) { _output.Write(3, troopIdentity_id); }
			if (troopStars != 0) { _output.WriteZ(4, troopStars); }
			if (!string.IsNullOrEmpty(rivalUpgradePath_id)) { _output.Write(5, rivalUpgradePath_id); }
			if (sparkOnDuplicateUnlock != 0) { _output.WriteZ(6, sparkOnDuplicateUnlock); }
			if (!string.IsNullOrEmpty(troopUnlockSuggestedChest_id)) { _output.Write(7, troopUnlockSuggestedChest_id); }
			if (!string.IsNullOrEmpty(technique_id)) { _output.Write(8, technique_id); }
			if (!string.IsNullOrEmpty(portrait_id)) { _output.Write(9, portrait_id); }
			if (ui3DIdleCount != 0) { _output.WriteZ(10, ui3DIdleCount); }
			if (!string.IsNullOrEmpty(uiPrefab_id)) { _output.Write(12, uiPrefab_id); }
			if (!string.IsNullOrEmpty(uiPrefabLowLod_id)) { _output.Write(13, uiPrefabLowLod_id); }
			// Only a null array is left out, so the default empty extensions array still produces
			// a key 100 entry.
			if (extensions != null) { _output.Write(100, extensions); }
		}
	}
}
