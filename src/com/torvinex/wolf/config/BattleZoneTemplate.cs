/*
 * Describes one battle zone as config data and converts it to and from the protocol stream by
 * field number. Entry requirements and display requirements are stored as id lists. Each list is
 * resolved into a RequirementTemplate array through the GameConfig database on first access and
 * cached in its own field. Rewards are the one list read through a factory,
 * BaseReward.ReadAndCreate, which is passed to ReadObjects.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// A battle zone: what entering it costs and requires, and what its battles pay out.
	/// </summary>
	public class BattleZoneTemplate : ValvivexItem
	{
		[DefaultValue("")]
		public string id = string.Empty;

		[DefaultValue("")]
		public string name = string.Empty;

		[DefaultValue(null)]
		public Resource battleCost = null;

		public string[] requirements_id = new string[0];

		public BaseReward[] rewards = new BaseReward[0];

		public FactionScalingSprite[] uiImageByFaction = new FactionScalingSprite[0];

		[DefaultValue(1f)]
		public float xpMultiplier = 1f;

		[DefaultValue(0)]
		public int honorCap = 0;

		public ResourceRange[] resourceCaps = new ResourceRange[0];

		public string[] showRequirements_id = new string[0];

		[DefaultValue(0)]
		public int recommendedPower = 0;

		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

		public BattleZoneTemplate() : base(null)
		{
		}

		public BattleZoneTemplate(ValvivexRoot root) : base(root)
		{
		}

		private RequirementTemplate[] _requirements;

		[JsonIgnore]
		public RequirementTemplate[] requirements
		{
			// Resolved once and kept while non-null; a later change to requirements_id is not
			// picked up.
			get
			{
				if (_requirements == null) { _requirements = GetDb<GameConfig>().GetRequirementsList(requirements_id); }
				return _requirements;
			}
		}

		private RequirementTemplate[] _showRequirements;

		[JsonIgnore]
		public RequirementTemplate[] showRequirements
		{
			// Uses the same caching as requirements but reads from showRequirements_id, with its
			// own cache so the two lists never share one.
			get
			{
				if (_showRequirements == null) { _showRequirements = GetDb<GameConfig>().GetRequirementsList(showRequirements_id); }
				return _showRequirements;
			}
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: id = _input.ReadString(); break;
			case 2: name = _input.ReadString(); break;
			case 3: battleCost = (Resource)_input.ReadObject(typeof(Resource)); break;
			case 4: requirements_id = _input.ReadStrings(); break;
			// ReadObjects is given BaseReward.ReadAndCreate as well as the type; no other field in
			// these items is read this way.
			case 5: rewards = (BaseReward[])_input.ReadObjects(typeof(BaseReward), BaseReward.ReadAndCreate); break;
			case 6: uiImageByFaction = (FactionScalingSprite[])_input.ReadObjects(typeof(FactionScalingSprite)); break;
			case 7: xpMultiplier = _input.ReadFloat(); break;
			case 8: honorCap = _input.ReadIntZ(); break;
			case 9: resourceCaps = (ResourceRange[])_input.ReadObjects(typeof(ResourceRange)); break;
			case 10: showRequirements_id = _input.ReadStrings(); break;
			case 11: recommendedPower = _input.ReadIntZ(); break;
			case 100: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
			default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(id)) { _output.Write(1, id); }
			if (!string.IsNullOrEmpty(name)) { _output.Write(2, name); }
			if (battleCost != null) { _output.Write(3, battleCost); }
			if (requirements_id != null) { _output.Write(4, requirements_id); }
			if (rewards != null) { _output.Write(5, rewards); }
			if (uiImageByFaction != null) { _output.Write(6, uiImageByFaction); }
			// xpMultiplier starts at 1, not 0, so 1 is the value left out. A zone with 1.5 writes
			// key 7, while a zone with 1 writes nothing and reads back as 1 from the initializer.
			// A value of 0 is written, since it differs from 1.
			if (xpMultiplier != 1f) { _output.Write(7, xpMultiplier); }
			if (honorCap != 0) { _output.WriteZ(8, honorCap); }
			if (resourceCaps != null) { _output.Write(9, resourceCaps); }
			if (showRequirements_id != null) { _output.Write(10, showRequirements_id); }
			if (recommendedPower != 0) { _output.WriteZ(11, recommendedPower); }
			if (extensions != null) { _output.Write(100, extensions); }
		}
	}
}
