using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// The special move of a troop, shared by the troop's levels through its upgrade path: what it
	/// costs in mana, what it casts, how far it reaches and the form the troop takes for it. Each kind
	/// of technique (warrior, gunner, healer, air) adds its own fields nested under its kind tag.
	/// </summary>
	public class TechniqueTemplate : ValvivexItem, DerivedValvivexItem
	{
		[DefaultValue("")]
		public string id = string.Empty;

		[DefaultValue("")]
		public string name = string.Empty;

		[DefaultValue("")]
		public string description = string.Empty;

		[DefaultValue("")]
		public string icon_id = string.Empty;

		[DefaultValue(0)]
		public int manaCost = 0;

		[DefaultValue("")]
		public string changeForm_id = string.Empty;

		[DefaultValue("")]
		public string dummyTarget_id = string.Empty;

		[DefaultValue(0f)]
		public float techniqueRange = 0f;

		[DefaultValue(false)]
		public bool targetsLocation = false;

		[DefaultValue("")]
		public string abilityToCast_id = string.Empty;

		public TechniqueLevelTemplate[] levels = new TechniqueLevelTemplate[0];

		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

		public TechniqueTemplate() : base(null)
		{
		}

		public TechniqueTemplate(ValvivexRoot root) : base(root)
		{
		}

		private ScalingSprite _icon;

		[JsonIgnore]
		public ScalingSprite icon
		{
			get
			{
				if (_IsPropertyDirty(_icon, icon_id)) { _icon = GetDb<GameConfig>().GetScalingSpriteById(icon_id); }
				return _icon;
			}
		}

		private FormChangeTemplate _changeForm;

		[JsonIgnore]
		public FormChangeTemplate changeForm
		{
			get
			{
				if (_IsPropertyDirty(_changeForm, changeForm_id)) { _changeForm = GetDb<GameConfig>().GetFormChangeById(changeForm_id); }
				return _changeForm;
			}
		}

		private BuildingTemplate _dummyTarget;

		[JsonIgnore]
		public BuildingTemplate dummyTarget
		{
			get
			{
				if (_IsPropertyDirty(_dummyTarget, dummyTarget_id)) { _dummyTarget = GetDb<GameConfig>().GetBuildingById(dummyTarget_id); }
				return _dummyTarget;
			}
		}

		private AbilityTemplate _abilityToCast;

		[JsonIgnore]
		public AbilityTemplate abilityToCast
		{
			get
			{
				if (_IsPropertyDirty(_abilityToCast, abilityToCast_id)) { _abilityToCast = GetDb<GameConfig>().GetAbilityById(abilityToCast_id); }
				return _abilityToCast;
			}
		}

		/// <summary>
		/// Builds the kind of technique a serialized one is: the first kind tag met (20 warrior, 21
		/// gunner, 22 healer, 23 air) decides, and the whole message is then read into it from the
		/// start. A message with no kind tag gives a plain TechniqueTemplate.
		/// </summary>
		public static TechniqueTemplate ReadAndCreate(ProtoInput _input)
		{
			ProtoInput.CheckpointItem _checkpoint = _input.StartCheckPoint();
			TechniqueTemplate _item = null;
			while (_item == null)
			{
				int _header = _input.ReadFieldHeader();
				if (_header == 0)
				{
					break;
				}
				switch (_header)
				{
				case 20: _item = new TechniqueWarrior(); break;
				case 21: _item = new TechniqueGunner(); break;
				case 22: _item = new TechniqueHealer(); break;
				case 23: _item = new TechniqueAir(); break;
				default: _input.Skip(); break;
				}
			}
			if (_item == null)
			{
				_item = new TechniqueTemplate();
			}
			_input.RestoreCheckpoint(_checkpoint);
			_input.ReadObject(_item);
			return _item;
		}


		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: id = _input.ReadString(); break;
			case 2: name = _input.ReadString(); break;
			case 3: description = _input.ReadString(); break;
			case 4: icon_id = _input.ReadString(); break;
			case 5: manaCost = _input.ReadIntZ(); break;
			case 6: changeForm_id = _input.ReadString(); break;
			case 7: dummyTarget_id = _input.ReadString(); break;
			case 8: techniqueRange = _input.ReadFloat(); break;
			case 9: targetsLocation = _input.ReadBool(); break;
			case 10: abilityToCast_id = _input.ReadString(); break;
			case 11: levels = (TechniqueLevelTemplate[])_input.ReadObjects(typeof(TechniqueLevelTemplate)); break;
			case 100: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
			default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(id)) { _output.Write(1, id); }
			if (!string.IsNullOrEmpty(name)) { _output.Write(2, name); }
			if (!string.IsNullOrEmpty(description)) { _output.Write(3, description); }
			if (!string.IsNullOrEmpty(icon_id)) { _output.Write(4, icon_id); }
			if (manaCost != 0) { _output.WriteZ(5, manaCost); }
			if (!string.IsNullOrEmpty(changeForm_id)) { _output.Write(6, changeForm_id); }
			if (!string.IsNullOrEmpty(dummyTarget_id)) { _output.Write(7, dummyTarget_id); }
			if (techniqueRange != 0f) { _output.Write(8, techniqueRange); }
			if (targetsLocation != false) { _output.Write(9, targetsLocation); }
			if (!string.IsNullOrEmpty(abilityToCast_id)) { _output.Write(10, abilityToCast_id); }
			if (levels != null) { _output.Write(11, levels); }
			if (extensions != null) { _output.Write(100, extensions); }
		}
	}
}
