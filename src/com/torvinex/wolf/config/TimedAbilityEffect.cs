/*
 * Holds a timed ability effect's timings, the ids of its fallback abilities and its extension
 * pairs, stored under keys 1, 2 and 100, and turns those ids into ability templates through the
 * game config on first use.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// An effect that fires abilities at set times after it is applied; if the entity is removed
	/// before any timing is reached, the fallback abilities fire instead.
	/// </summary>
	public class TimedAbilityEffect : ValvivexItem
	{
		public TimedAbilityEffectTiming[] timings = new TimedAbilityEffectTiming[0];

		public string[] fallbackAbility_id = new string[0];

		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

		public TimedAbilityEffect() : base(null)
		{
		}

		public TimedAbilityEffect(ValvivexRoot root) : base(root)
		{
		}

		private AbilityTemplate[] _fallbackAbility;

		[JsonIgnore]
		public AbilityTemplate[] fallbackAbility
		{
			get
			{
				// The list is looked up only while the cache is null, so changing
				// fallbackAbility_id after the first read keeps the earlier list.
				if (_fallbackAbility == null) { _fallbackAbility = GetDb<GameConfig>().GetAbilitiesList(fallbackAbility_id); }
				return _fallbackAbility;
			}
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: timings = (TimedAbilityEffectTiming[])_input.ReadObjects(typeof(TimedAbilityEffectTiming)); break;
			case 2: fallbackAbility_id = _input.ReadStrings(); break;
			case 100: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
			// Unknown keys are skipped, so fields added later do not break reading.
			default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			// Each array is written whenever it is non-null, even when it is empty.
			if (timings != null) { _output.Write(1, timings); }
			if (fallbackAbility_id != null) { _output.Write(2, fallbackAbility_id); }
			if (extensions != null) { _output.Write(100, extensions); }
		}
	}
}
