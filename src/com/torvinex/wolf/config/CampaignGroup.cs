/*
 * Describes a group of campaign nodes with display data, unlock and visibility requirements,
 * equivalent groups and a battle cost. Properties turn the string id arrays into config objects by
 * querying the GameConfig database once and caching the result, and the icon is re-resolved
 * whenever _IsPropertyDirty flags it. ReadKey and Write use keys 1 to 10 and 100 with matching
 * types, and Write drops fields equal to their defaults.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// A group of campaign levels shown together on the campaign map.
	/// </summary>
	public class CampaignGroup : ValvivexItem
	{
		[DefaultValue("")]
		public string id = string.Empty;

		[DefaultValue("")]
		public string name = string.Empty;

		[DefaultValue("")]
		public string description = string.Empty;

		[DefaultValue(0)]
		public int sortOrder = 0;

		[DefaultValue("")]
		public string uiIcon_id = string.Empty;

		public string[] requirements_id = new string[0];

		public string[] showRequirements_id = new string[0];

		public string[] equivalentCampaigns_id = new string[0];

		/// <summary>
		/// battleCost is a nested Resource and stays null when key 9 is absent, so callers must
		/// allow for a group with no cost.
		/// </summary>
		[DefaultValue(null)]
		public Resource battleCost = null;

		/// <summary>
		/// Nodes are read inline from key 10 as nested messages rather than looked up by id.
		/// </summary>
		public CampaignNode[] campaignNodes = new CampaignNode[0];

		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

		public CampaignGroup() : base(null)
		{
		}

		public CampaignGroup(ValvivexRoot root) : base(root)
		{
		}

		private UnityAsset _uiIcon;

		[JsonIgnore]
		public UnityAsset uiIcon
		{
			get
			{
				if (_IsPropertyDirty(_uiIcon, uiIcon_id)) { _uiIcon = GetDb<GameConfig>().GetUnityAssetById(uiIcon_id); }
				return _uiIcon;
			}
		}

		private RequirementTemplate[] _requirements;

		[JsonIgnore]
		public RequirementTemplate[] requirements
		{
			get
			{
				// requirements and showRequirements are separate lists resolved independently;
				// each is fetched once and then kept even if its id array changes.
				if (_requirements == null) { _requirements = GetDb<GameConfig>().GetRequirementsList(requirements_id); }
				return _requirements;
			}
		}

		private RequirementTemplate[] _showRequirements;

		[JsonIgnore]
		public RequirementTemplate[] showRequirements
		{
			get
			{
				if (_showRequirements == null) { _showRequirements = GetDb<GameConfig>().GetRequirementsList(showRequirements_id); }
				return _showRequirements;
			}
		}

		private CampaignGroup[] _equivalentCampaigns;

		[JsonIgnore]
		public CampaignGroup[] equivalentCampaigns
		{
			get
			{
				// Groups can name other groups here, and because resolution waits for the first
				// read of this property, groups that list each other cause no lookup while the
				// data is being read.
				if (_equivalentCampaigns == null) { _equivalentCampaigns = GetDb<GameConfig>().GetCampaignGroupsList(equivalentCampaigns_id); }
				return _equivalentCampaigns;
			}
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: id = _input.ReadString(); break;
			case 2: name = _input.ReadString(); break;
			case 3: description = _input.ReadString(); break;
			case 4: sortOrder = _input.ReadIntZ(); break;
			case 5: uiIcon_id = _input.ReadString(); break;
			case 6: requirements_id = _input.ReadStrings(); break;
			case 7: showRequirements_id = _input.ReadStrings(); break;
			case 8: equivalentCampaigns_id = _input.ReadStrings(); break;
			case 9: battleCost = (Resource)_input.ReadObject(typeof(Resource)); break;
			case 10: campaignNodes = (CampaignNode[])_input.ReadObjects(typeof(CampaignNode)); break;
			case 100: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
			default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(id)) { _output.Write(1, id); }
			if (!string.IsNullOrEmpty(name)) { _output.Write(2, name); }
			if (!string.IsNullOrEmpty(description)) { _output.Write(3, description); }
			if (sortOrder != 0) { _output.WriteZ(4, sortOrder); }
			if (!string.IsNullOrEmpty(uiIcon_id)) { _output.Write(5, uiIcon_id); }
			if (requirements_id != null) { _output.Write(6, requirements_id); }
			if (showRequirements_id != null) { _output.Write(7, showRequirements_id); }
			if (equivalentCampaigns_id != null) { _output.Write(8, equivalentCampaigns_id); }
			if (battleCost != null) { _output.Write(9, battleCost); }
			if (campaignNodes != null) { _output.Write(10, campaignNodes); }
			if (extensions != null) { _output.Write(100, extensions); }
		}
	}
}
