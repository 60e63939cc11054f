/*
 * Describes one building level as a record layered on EntityTemplate: plain fields hold sizes,
 * costs, storage and flags, and the *_id fields name other records that lazy properties resolve
 * through the GameConfig database. ReadKey claims keys 2 to 30 and 100 and hands every other key
 * to EntityTemplate, and Write lets the base write first, then adds each field that differs from
 * its declared default. A new field therefore needs a key unused in both classes and matching
 * cases in both methods.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// One level of a building. The entity fields of EntityTemplate use the same key space.
	/// </summary>
	public class BuildingTemplate : EntityTemplate
	{
		[DefaultValue("")]
		public string id = string.Empty;

		[DefaultValue("")]
		public string buildingUpgradePath_id = string.Empty;

		[DefaultValue(BuildingType.UnknownBuildingType)]
		public BuildingType type = BuildingType.UnknownBuildingType;

		[DefaultValue(0)]
		public int width = 0;

		[DefaultValue("")]
		public string uiImage_id = string.Empty;

		/// <summary>
		/// Arrays start empty, not null, so readers can iterate without a null check; Write still
		/// emits them whenever they are non-null, empty ones included.
		/// </summary>
		public FactionPrefab[] factionPrefab = new FactionPrefab[0];

		[DefaultValue("")]
		public string requirement_id = string.Empty;

		[DefaultValue(0)]
		public int mana = 0;

		public BuildingCharge[] charges = new BuildingCharge[0];

		[DefaultValue(0)]
		public int providesBuilder = 0;

		public string[] providesShuttles_id = new string[0];

		[DefaultValue(ResourceType.NA)]
		public ResourceType resourceStorageType = ResourceType.NA;

		[DefaultValue(0)]
		public int resourceStorageAmount = 0;

		[DefaultValue(0f)]
		public float productionResourcePerSec = 0f;

		[DefaultValue(0)]
		public int height = 0;

		public string[] tags = new string[0];

		public string[] abilities_id = new string[0];

		public string[] passiveEffects_id = new string[0];

		public EntityVariantTemplate[] variants = new EntityVariantTemplate[0];

		[DefaultValue(0)]
		public int defensiveValue = 0;

		[DefaultValue(0)]
		public int requiresBuilder = 0;

		[DefaultValue(0f)]
		public float turningSpeed = 0f;

		[DefaultValue(false)]
		public bool walkableOnCanvas = false;

		[DefaultValue(false)]
		public bool obscuresPathFinding = false;

		[DefaultValue(0f)]
		public float projectileTargetHeight = 0f;

		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

		/// <summary>
		/// Leaves the root to EntityTemplate's parameterless constructor, where the other config
		/// types here pass null explicitly.
		/// </summary>
		public BuildingTemplate()
		{
		}

		public BuildingTemplate(ValvivexRoot root) : base(root)
		{
		}

		private BuildingUpgradePath _buildingUpgradePath;

		[JsonIgnore]
		public BuildingUpgradePath buildingUpgradePath
		{
			get
			{
				// Resolved from GameConfig only when _IsPropertyDirty reports the cache stale for
				// the current buildingUpgradePath_id; uiImage and requirement follow the same
				// pattern.
				if (_IsPropertyDirty(_buildingUpgradePath, buildingUpgradePath_id)) { _buildingUpgradePath = GetDb<GameConfig>().GetBuildingUpgradePathById(buildingUpgradePath_id); }
				return _buildingUpgradePath;
			}
		}

		private ScalingSprite _uiImage;

		[JsonIgnore]
		public ScalingSprite uiImage
		{
			get
			{
				if (_IsPropertyDirty(_uiImage, uiImage_id)) { _uiImage = GetDb<GameConfig>().GetScalingSpriteById(uiImage_id); }
				return _uiImage;
			}
		}

		private RequirementTemplate _requirement;

		[JsonIgnore]
		public RequirementTemplate requirement
		{
			get
			{
				if (_IsPropertyDirty(_requirement, requirement_id)) { _requirement = GetDb<GameConfig>().GetRequirementById(requirement_id); }
				return _requirement;
			}
		}

		private AbilityTemplate[] _abilities;

		[JsonIgnore]
		public AbilityTemplate[] abilities
		{
			get
			{
				// Array lookups cache on the first read and only null triggers a lookup, so
				// replacing abilities_id afterwards still returns the list built from the earlier
				// ids. passiveEffects and providesShuttles cache the same way.
				if (_abilities == null) { _abilities = GetDb<GameConfig>().GetAbilitiesList(abilities_id); }
				return _abilities;
			}
		}

		private EffectTemplate[] _passiveEffects;

		[JsonIgnore]
		public EffectTemplate[] passiveEffects
		{
			get
			{
				if (_passiveEffects == null) { _passiveEffects = GetDb<GameConfig>().GetEffectsList(passiveEffects_id); }
				return _passiveEffects;
			}
		}

		private ShuttleTemplate[] _providesShuttles;

		[JsonIgnore]
		public ShuttleTemplate[] providesShuttles
		{
			get
			{
				if (_providesShuttles == null) { _providesShuttles = GetDb<GameConfig>().GetShuttleTemplatesList(providesShuttles_id); }
				return _providesShuttles;
			}
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			// Key numbers are not contiguous (1, 5, 6, 11 and 14 are absent here), and any key
			// this switch lacks goes to EntityTemplate.ReadKey, which handles it.
			switch (_key)
			{
			case 2: id = _input.ReadString(); break;
			case 3: buildingUpgradePath_id = _input.ReadString(); break;
			// The uint is cast straight to BuildingType without a range check, so an unknown
			// number yields an undefined enum value rather than an error.
			case 4: type = (BuildingType)_input.ReadUint(); break;
			// Integers are read with ReadIntZ and written with WriteZ; the two must stay paired
			// for a value to round-trip.
			case 7: width = _input.ReadIntZ(); break;
			case 8: uiImage_id = _input.ReadString(); break;
			case 9: factionPrefab = (FactionPrefab[])_input.ReadObjects(typeof(FactionPrefab)); break;
			case 10: requirement_id = _input.ReadString(); break;
			case 12: mana = _input.ReadIntZ(); break;
			case 13: charges = (BuildingCharge[])_input.ReadObjects(typeof(BuildingCharge)); break;
			case 15: providesBuilder = _input.ReadIntZ(); break;
			case 16: providesShuttles_id = _input.ReadStrings(); break;
			case 17: resourceStorageType = (ResourceType)_input.ReadUint(); break;
			case 18: resourceStorageAmount = _input.ReadIntZ(); break;
			case 19: productionResourcePerSec = _input.ReadFloat(); break;
			case 20: height = _input.ReadIntZ(); break;
			case 21: tags = _input.ReadStrings(); break;
			case 22: abilities_id = _input.ReadStrings(); break;
			case 23: passiveEffects_id = _input.ReadStrings(); break;
			case 24: variants = (EntityVariantTemplate[])_input.ReadObjects(typeof(EntityVariantTemplate)); break;
			case 25: defensiveValue = _input.ReadIntZ(); break;
			case 26: requiresBuilder = _input.ReadIntZ(); break;
			case 27: turningSpeed = _input.ReadFloat(); break;
			case 28: walkableOnCanvas = _input.ReadBool(); break;
			case 29: obscuresPathFinding = _input.ReadBool(); break;
			case 30: projectileTargetHeight = _input.ReadFloat(); break;
			case 100: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
			default: base.ReadKey(_key, _input); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			// The base fields go out first; after that, fields are written in key order.
			base.Write(_output);
			if (!string.IsNullOrEmpty(id)) { _output.Write(2, id); }
			if (!string.IsNullOrEmpty(buildingUpgradePath_id)) { _output.Write(3, buildingUpgradePath_id); }
			// Each scalar is skipped when it equals its DefaultValue, so a reader starting from
			// the field initializers rebuilds the same object. Example: width 0 writes nothing and
			// reads back as 0.
			if (type != BuildingType.UnknownBuildingType) { _output.Write(4, (uint)type); }
			if (width != 0) { _output.WriteZ(7, width); }
			if (!string.IsNullOrEmpty(uiImage_id)) { _output.Write(8, uiImage_id); }
			if (factionPrefab != null) { _output.Write(9, factionPrefab); }
			if (!string.IsNullOrEmpty(requirement_id)) { _output.Write(10, requirement_id); }
			if (mana != 0) { _output.WriteZ(12, mana); }
			if (charges != null) { _output.Write(13, charges); }
			if (providesBuilder != 0) { _output.WriteZ(15, providesBuilder); }
			if (providesShuttles_id != null) { _output.Write(16, providesShuttles_id); }
			if (resourceStorageType != ResourceType.NA) { _output.Write(17, (uint)resourceStorageType); }
			if (resourceStorageAmount != 0) { _output.WriteZ(18, resourceStorageAmount); }
			if (productionResourcePerSec != 0f) { _output.Write(19, productionResourcePerSec); }
			if (height != 0) { _output.WriteZ(20, height); }
			if (tags != null) { _output.Write(21, tags); }
			if (abilities_id != null) { _output.Write(22, abilities_id); }
			if (passiveEffects_id != null) { _output.Write(23, passiveEffects_id); }
			if (variants != null) { _output.Write(24, variants); }
			if (defensiveValue != 0) { _output.WriteZ(25, defensiveValue); }
			if (requiresBuilder != 0) { _output.WriteZ(26, requiresBuilder); }
			// Float fields compare exactly with 0f, so -0f is omitted like 0f while NaN is
			// written.
			if (turningSpeed != 0f) { _output.Write(27, turningSpeed); }
			if (walkableOnCanvas != false) { _output.Write(28, walkableOnCanvas); }
			if (obscuresPathFinding != false) { _output.Write(29, obscuresPathFinding); }
			if (projectileTargetHeight != 0f) { _output.Write(30, projectileTargetHeight); }
			// Key 100 sits apart from the numbered fields and is the extensions key in every
			// config type here.
			if (extensions != null) { _output.Write(100, extensions); }
		}
	}
}
