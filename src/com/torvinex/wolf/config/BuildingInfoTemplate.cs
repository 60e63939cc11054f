/*
 * Holds the ids of a building's upgrade path and upgraded prefab, and converts them to and from
 * the protocol stream by field number. Each id has a property that resolves it through the
 * GameConfig database: the path with GetBuildingUpgradePathById and the prefab with
 * GetUnityAssetById. Each result is kept in its own cached field.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// What is shown about a kind of building: the dialog prefab shown when one is built or upgraded.
	/// </summary>
	public class BuildingInfoTemplate : ValvivexItem
	{
		[DefaultValue("")]
		public string id = string.Empty;

		[DefaultValue("")]
		public string buildingUpgradePath_id = string.Empty;

		[DefaultValue("")]
		public string upgradedPrefab_id = string.Empty;

		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

		public BuildingInfoTemplate() : base(null)
		{
		}

		public BuildingInfoTemplate(ValvivexRoot root) : base(root)
		{
		}

		private BuildingUpgradePath _buildingUpgradePath;

		[JsonIgnore]
		public BuildingUpgradePath buildingUpgradePath
		{
			get
			{
				// Looks the path up again whenever _IsPropertyDirty says so for the cached path
				// and the current id. The same test guards upgradedPrefab below.
				if (_IsPropertyDirty(_buildingUpgradePath, buildingUpgradePath_id)) { _buildingUpgradePath = GetDb<GameConfig>().GetBuildingUpgradePathById(buildingUpgradePath_id); }
				return _buildingUpgradePath;
			}
		}

		private UnityAsset _upgradedPrefab;

		[JsonIgnore]
		public UnityAsset upgradedPrefab
		{
			get
			{
				if (_IsPropertyDirty(_upgradedPrefab, upgradedPrefab_id)) { _upgradedPrefab = GetDb<GameConfig>().GetUnityAssetById(upgradedPrefab_id); }
				return _upgradedPrefab;
			}
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: id = _input.ReadString(); break;
			case 2: buildingUpgradePath_id = _input.ReadString(); break;
			case 3: upgradedPrefab_id = _input.ReadString(); break;
			case 100: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
			default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			// Empty id strings are left out, so an item with no upgrade path writes no key 2 and
			// reads back with the empty initializer.
			if (!string.IsNullOrEmpty(id)) { _output.Write(1, id); }
			if (!string.IsNullOrEmpty(buildingUpgradePath_id)) { _output.Write(2, buildingUpgradePath_id); }
			if (!string.IsNullOrEmpty(upgradedPrefab_id)) { _output.Write(3, upgradedPrefab_id); }
			if (extensions != null) { _output.Write(100, extensions); }
		}
	}
}
