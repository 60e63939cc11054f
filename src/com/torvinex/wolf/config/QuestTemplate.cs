/*
 * Describes a quest as ids and texts loaded from keyed input, with the icon, show switch and
 * requirement fetched from GameConfig on demand. Show actions and rewards are polymorphic lists
 * built through each base type's ReadAndCreate. Write emits only the fields that differ from their
 * defaults, so a round trip through ReadKey restores the same values from the field initializers.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// A quest: its text, icon, the switch that shows it, the actions run when shown, the
	/// requirement that completes it, the chain of quests it belongs to (upgradePath) and its
	/// rewards.
	/// </summary>
	public class QuestTemplate : ValvivexItem
	{
		[DefaultValue("")]
		public string id = string.Empty;

		[DefaultValue("")]
		public string name = string.Empty;

		[DefaultValue("")]
		public string desc = string.Empty;

		[DefaultValue("")]
		public string icon_id = string.Empty;

		[DefaultValue("")]
		public string showSwitch_id = string.Empty;

		public BaseAction[] showActions = new BaseAction[0];

		public BaseReward[] rewards = new BaseReward[0];

		/// <summary>
		/// Kept as a plain string and never resolved to an object, unlike the *_id fields.
		/// </summary>
		[DefaultValue("")]
		public string upgradePath = string.Empty;

		[DefaultValue("")]
		public string requirement_id = string.Empty;

		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

		public QuestTemplate() : base(null)
		{
		}

		public QuestTemplate(ValvivexRoot root) : base(root)
		{
		}

		private UnityAsset _icon;

		[JsonIgnore]
		public UnityAsset icon
		{
			get
			{
				// The asset is looked up again whenever _IsPropertyDirty reports the cached value
				// out of step with icon_id; otherwise the last lookup is returned.
				if (_IsPropertyDirty(_icon, icon_id)) { _icon = GetDb<GameConfig>().GetUnityAssetById(icon_id); }
				return _icon;
			}
		}

		private PlayerSwitch _showSwitch;

		[JsonIgnore]
		public PlayerSwitch showSwitch
		{
			get
			{
				// GetPlayerSwitcheById is the database's method name as it stands, and the same
				// dirty check as icon decides when it runs.
				if (_IsPropertyDirty(_showSwitch, showSwitch_id)) { _showSwitch = GetDb<GameConfig>().GetPlayerSwitcheById(showSwitch_id); }
				return _showSwitch;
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
			case 1: id = _input.ReadString(); break;
			case 2: name = _input.ReadString(); break;
			case 3: desc = _input.ReadString(); break;
			case 4: icon_id = _input.ReadString(); break;
			case 5: showSwitch_id = _input.ReadString(); break;
			// ReadAndCreate is passed so that each element is built as its concrete action type
			// rather than as a plain BaseAction; rewards below work the same way.
			case 6: showActions = (BaseAction[])_input.ReadObjects(typeof(BaseAction), BaseAction.ReadAndCreate); break;
			case 7: rewards = (BaseReward[])_input.ReadObjects(typeof(BaseReward), BaseReward.ReadAndCreate); break;
			case 8: upgradePath = _input.ReadString(); break;
			case 9: requirement_id = _input.ReadString(); break;
			case 100: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
			// Keys 10 to 99 and any other unknown key are skipped; extensions sit at key 100.
			default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(id)) { _output.Write(1, id); }
			if (!string.IsNullOrEmpty(name)) { _output.Write(2, name); }
			if (!string.IsNullOrEmpty(desc)) { _output.Write(3, desc); }
			if (!string.IsNullOrEmpty(icon_id)) { _output.Write(4, icon_id); }
			if (!string.IsNullOrEmpty(showSwitch_id)) { _output.Write(5, showSwitch_id); }
			if (showActions != null) { _output.Write(6, showActions); }
			if (rewards != null) { _output.Write(7, rewards); }
			// upgradePath is left out when empty, so an empty value and a missing key both read
			// back as string.Empty.
			if (!string.IsNullOrEmpty(upgradePath)) { _output.Write(8, upgradePath); }
			if (!string.IsNullOrEmpty(requirement_id)) { _output.Write(9, requirement_id); }
			if (extensions != null) { _output.Write(100, extensions); }
		}
	}
}
