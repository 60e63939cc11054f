/*
 * Describes one castable ability as config data and converts it to and from the protocol stream by
 * field number, using keys 1 to 12 and 100. The effects it applies are stored as id strings and
 * only become EffectTemplate objects, through the GameConfig database, when effects is first read.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// An ability an entity casts: its reach, damage, the effects it applies and how it is shown.
	/// </summary>
	public class AbilityTemplate : ValvivexItem
	{
		[DefaultValue("")]
		public string id = string.Empty;

		[DefaultValue(null)]
		public FloatRange range = null;

		[DefaultValue(null)]
		public FloatRange damage = null;

		public string[] effects_id = new string[0];

		public string[] preferences = new string[0];

		public float[] postCastTimes = new float[0];

		[DefaultValue(0f)]
		public float projectileHeight = 0f;

		[DefaultValue("")]
		public string soundKey = string.Empty;

		[DefaultValue("")]
		public string animatorParameterPrefix = string.Empty;

		[DefaultValue(0f)]
		public float castTime = 0f;

		[DefaultValue(false)]
		public bool requiresLineOfSight = false;

		[DefaultValue(TroopAttackType.NotApplicable)]
		public TroopAttackType troopAttackType = TroopAttackType.NotApplicable;

		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

		public AbilityTemplate() : base(null)
		{
		}

		public AbilityTemplate(ValvivexRoot root) : base(root)
		{
		}

		private EffectTemplate[] _effects;

		[JsonIgnore]
		public EffectTemplate[] effects
		{
			// Looks the ids up on first read and keeps the array while it is non-null. Reassigning
			// effects_id afterwards does not clear _effects, so the old list is still returned.
			get
			{
				if (_effects == null) { _effects = GetDb<GameConfig>().GetEffectsList(effects_id); }
				return _effects;
			}
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: id = _input.ReadString(); break;
			case 2: range = (FloatRange)_input.ReadObject(typeof(FloatRange)); break;
			case 3: damage = (FloatRange)_input.ReadObject(typeof(FloatRange)); break;
			case 4: effects_id = _input.ReadStrings(); break;
			case 5: preferences = _input.ReadStrings(); break;
			case 6: postCastTimes = _input.ReadFloats(); break;
			case 7: projectileHeight = _input.ReadFloat(); break;
			case 8: soundKey = _input.ReadString(); break;
			case 9: animatorParameterPrefix = _input.ReadString(); break;
			case 10: castTime = _input.ReadFloat(); break;
			case 11: requiresLineOfSight = _input.ReadBool(); break;
			// Stored as an unsigned number and cast back to the enum with no range check.
			case 12: troopAttackType = (TroopAttackType)_input.ReadUint(); break;
			case 100: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
			// Keys not listed are skipped, so they are lost when the item is written back out.
			default: _input.Skip(); break;
			}
		}

		/// <summary>
		/// Leaves out empty strings, zero floats, false and NotApplicable, which match the field
		/// initializers, so reading the output gives back the same values. Arrays are checked only
		/// for null.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(id)) { _output.Write(1, id); }
			if (range != null) { _output.Write(2, range); }
			if (damage != null) { _output.Write(3, damage); }
			if (effects_id != null) { _output.Write(4, effects_id); }
			if (preferences != null) { _output.Write(5, preferences); }
			if (postCastTimes != null) { _output.Write(6, postCastTimes); }
			// Because -0f compares equal to 0f, it is left out as well and reads back as 0f.
			if (projectileHeight != 0f) { _output.Write(7, projectileHeight); }
			if (!string.IsNullOrEmpty(soundKey)) { _output.Write(8, soundKey); }
			if (!string.IsNullOrEmpty(animatorParameterPrefix)) { _output.Write(9, animatorParameterPrefix); }
			if (castTime != 0f) { _output.Write(10, castTime); }
			if (requiresLineOfSight != false) { _output.Write(11, requiresLineOfSight); }
			if (troopAttackType != TroopAttackType.NotApplicable) { _output.Write(12, (uint)troopAttackType); }
			if (extensions != null) { _output.Write(100, extensions); }
		}
	}
}
