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

		public FactionPrefab[] factionPrefab = new FactionPrefab[0];

		[DefaultValue("")]
		public string requirement_id = string.Empty;

		[DefaultValue(0)]
		public int mana = 0;

		[DefaultValue(0)]
		public int charges = 0;

		[DefaultValue(false)]
		public bool providesBuilder = false;

		[DefaultValue(0)]
		public int providesShuttles = 0;

		[DefaultValue(ResourceType.NA)]
		public ResourceType resourceStorageType = ResourceType.NA;

		[DefaultValue(0)]
		public int resourceStorageAmount = 0;

		[DefaultValue(0f)]
		public float productionResourcePerSec = 0f;

		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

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

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 2: id = _input.ReadString(); break;
			case 3: buildingUpgradePath_id = _input.ReadString(); break;
			case 4: type = (BuildingType)_input.ReadUint(); break;
			case 7: width = _input.ReadIntZ(); break;
			case 8: uiImage_id = _input.ReadString(); break;
			case 9: factionPrefab = (FactionPrefab[])_input.ReadObjects(typeof(FactionPrefab)); break;
			case 10: requirement_id = _input.ReadString(); break;
			case 12: mana = _input.ReadIntZ(); break;
			case 13: charges = _input.ReadIntZ(); break;
			case 15: providesBuilder = _input.ReadBool(); break;
			case 16: providesShuttles = _input.ReadIntZ(); break;
			case 17: resourceStorageType = (ResourceType)_input.ReadUint(); break;
			case 18: resourceStorageAmount = _input.ReadIntZ(); break;
			case 19: productionResourcePerSec = _input.ReadFloat(); break;
			case 100: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
			default: base.ReadKey(_key, _input); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			base.Write(_output);
			if (!string.IsNullOrEmpty(id)) { _output.Write(2, id); }
			if (!string.IsNullOrEmpty(buildingUpgradePath_id)) { _output.Write(3, buildingUpgradePath_id); }
			if (type != BuildingType.UnknownBuildingType) { _output.Write(4, (uint)type); }
			if (width != 0) { _output.WriteZ(7, width); }
			if (!string.IsNullOrEmpty(uiImage_id)) { _output.Write(8, uiImage_id); }
			if (factionPrefab != null) { _output.Write(9, factionPrefab); }
			if (!string.IsNullOrEmpty(requirement_id)) { _output.Write(10, requirement_id); }
			if (mana != 0) { _output.WriteZ(12, mana); }
			if (charges != 0) { _output.WriteZ(13, charges); }
			if (providesBuilder != false) { _output.Write(15, providesBuilder); }
			if (providesShuttles != 0) { _output.WriteZ(16, providesShuttles); }
			if (resourceStorageType != ResourceType.NA) { _output.Write(17, (uint)resourceStorageType); }
			if (resourceStorageAmount != 0) { _output.WriteZ(18, resourceStorageAmount); }
			if (productionResourcePerSec != 0f) { _output.Write(19, productionResourcePerSec); }
			if (extensions != null) { _output.Write(100, extensions); }
		}
	}
}
