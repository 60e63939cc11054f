/*
 * Holds one timing entry: a delay, the ids of the abilities to fire and limits on targeting. The
 * ids become AbilityTemplate objects through GameConfig the first time they are read. The fields
 * map to keys 1 to 5 and 100, identically in ReadKey and Write.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// A moment of a timed ability effect: after minTime seconds its abilities fire, once
	/// targetableCount enemies with one of the targetableFlags are within targetableRange (at once when
	/// no count or flags are set).
	/// </summary>
	public class TimedAbilityEffectTiming : ValvivexItem
	{
		[DefaultValue(0f)]
		public float minTime = 0f;

		public string[] abilities_id = new string[0];

		[DefaultValue(0u)]
		public uint targetableCount = 0u;

		public string[] targetableFlags = new string[0];

		[DefaultValue(0f)]
		public float targetableRange = 0f;

		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

		public TimedAbilityEffectTiming() : base(null)
		{
		}

		public TimedAbilityEffectTiming(ValvivexRoot root) : base(root)
		{
		}

		private AbilityTemplate[] _abilities;

		[JsonIgnore]
		public AbilityTemplate[] abilities
		{
			get
			{
				// The array is filled only while the cache is null, so a later change to
				// abilities_id is not seen once it has been built.
				if (_abilities == null) { _abilities = GetDb<GameConfig>().GetAbilitiesList(abilities_id); }
				return _abilities;
			}
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: minTime = _input.ReadFloat(); break;
			case 2: abilities_id = _input.ReadStrings(); break;
			// targetableCount is read as uint and written through the uint overload, so it cannot
			// hold a negative value.
			case 3: targetableCount = _input.ReadUint(); break;
			case 4: targetableFlags = _input.ReadStrings(); break;
			case 5: targetableRange = _input.ReadFloat(); break;
			case 100: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
			// Unknown keys are skipped rather than failing the read.
			default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			if (minTime != 0f) { _output.Write(1, minTime); }
			if (abilities_id != null) { _output.Write(2, abilities_id); }
			if (targetableCount != 0u) { _output.Write(3, targetableCount); }
			// targetableFlags stays as plain strings and is never resolved through GameConfig; it
			// is written even when empty.
			if (targetableFlags != null) { _output.Write(4, targetableFlags); }
			if (targetableRange != 0f) { _output.Write(5, targetableRange); }
			if (extensions != null) { _output.Write(100, extensions); }
		}
	}
}
