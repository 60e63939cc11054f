/*
 * Describes one ability effect as an id, a duration range and a set of optional effect kinds, each
 * a nested message under its own key from 3 to 12, plus key 16. Nothing in this type limits how
 * many kinds are set at once, so one template can carry several, and code that applies effects
 * must check each for null. ReadKey fills fields by key and skips unknown ones, and Write emits
 * only the kinds that are set and the scalars that differ from their defaults.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// An effect an ability applies, for effectTime seconds. Each kind of effect is an optional
	/// nested message; the ones present say what the effect does.
	/// </summary>
	public class EffectTemplate : ValvivexItem
	{
		[DefaultValue("")]
		public string id = string.Empty;

		/// <summary>
		/// effectTime is a FloatRange and stays null when key 2 is missing.
		/// </summary>
		[DefaultValue(null)]
		public FloatRange effectTime = null;

		[DefaultValue(null)]
		public SleepEffect sleep = null;

		[DefaultValue(null)]
		public StunEffect stun = null;

		[DefaultValue(null)]
		public SpeedEffect speed = null;

		[DefaultValue(null)]
		public ResistEffect resist = null;

		[DefaultValue(null)]
		public DisruptEffect disrupt = null;

		[DefaultValue(null)]
		public AreaEffect area = null;

		[DefaultValue(null)]
		public PreferenceEffect preference = null;

		[DefaultValue(null)]
		public SwitchOwnerEffect switchOwner = null;

		[DefaultValue(null)]
		public DodgeProjectileEffect dodgeProjectile = null;

		[DefaultValue(null)]
		public SleepingGuardEffect sleepingGuard = null;

		/// <summary>
		/// priority is a signed int handled with ReadIntZ and WriteZ; 0 is the default and is not
		/// written.
		/// </summary>
		[DefaultValue(0)]
		public int priority = 0;

		/// <summary>
		/// stackKey is written only when non-empty, so an empty key and an absent key read back the
		/// same.
		/// </summary>
		[DefaultValue("")]
		public string stackKey = string.Empty;

		[DefaultValue("")]
		public string targetAnimationParameter = string.Empty;

		/// <summary>
		/// timedAbilityEffect uses key 16, after the scalar keys 13 to 15, rather than sitting next
		/// to the other effect kinds.
		/// </summary>
		[DefaultValue(null)]
		public TimedAbilityEffect timedAbilityEffect = null;

		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

		public EffectTemplate() : base(null)
		{
		}

		public EffectTemplate(ValvivexRoot root) : base(root)
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: id = _input.ReadString(); break;
			case 2: effectTime = (FloatRange)_input.ReadObject(typeof(FloatRange)); break;
			// Each kind is read as its own nested object, and a repeated key replaces the earlier
			// one.
			case 3: sleep = (SleepEffect)_input.ReadObject(typeof(SleepEffect)); break;
			case 4: stun = (StunEffect)_input.ReadObject(typeof(StunEffect)); break;
			case 5: speed = (SpeedEffect)_input.ReadObject(typeof(SpeedEffect)); break;
			case 6: resist = (ResistEffect)_input.ReadObject(typeof(ResistEffect)); break;
			case 7: disrupt = (DisruptEffect)_input.ReadObject(typeof(DisruptEffect)); break;
			case 8: area = (AreaEffect)_input.ReadObject(typeof(AreaEffect)); break;
			case 9: preference = (PreferenceEffect)_input.ReadObject(typeof(PreferenceEffect)); break;
			case 10: switchOwner = (SwitchOwnerEffect)_input.ReadObject(typeof(SwitchOwnerEffect)); break;
			case 11: dodgeProjectile = (DodgeProjectileEffect)_input.ReadObject(typeof(DodgeProjectileEffect)); break;
			case 12: sleepingGuard = (SleepingGuardEffect)_input.ReadObject(typeof(SleepingGuardEffect)); break;
			case 13: priority = _input.ReadIntZ(); break;
			case 14: stackKey = _input.ReadString(); break;
			case 15: targetAnimationParameter = _input.ReadString(); break;
			case 16: timedAbilityEffect = (TimedAbilityEffect)_input.ReadObject(typeof(TimedAbilityEffect)); break;
			case 100: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
			default: _input.Skip(); break;
			}
		}

		/// <summary>
		/// Fields go out in key order, from 1 to 16 and then 100.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(id)) { _output.Write(1, id); }
			if (effectTime != null) { _output.Write(2, effectTime); }
			if (sleep != null) { _output.Write(3, sleep); }
			if (stun != null) { _output.Write(4, stun); }
			if (speed != null) { _output.Write(5, speed); }
			if (resist != null) { _output.Write(6, resist); }
			if (disrupt != null) { _output.Write(7, disrupt); }
			if (area != null) { _output.Write(8, area); }
			if (preference != null) { _output.Write(9, preference); }
			if (switchOwner != null) { _output.Write(10, switchOwner); }
			if (dodgeProjectile != null) { _output.Write(11, dodgeProjectile); }
			if (sleepingGuard != null) { _output.Write(12, sleepingGuard); }
			if (priority != 0) { _output.WriteZ(13, priority); }
			if (!string.IsNullOrEmpty(stackKey)) { _output.Write(14, stackKey); }
			if (!string.IsNullOrEmpty(targetAnimationParameter)) { _output.Write(15, targetAnimationParameter); }
			if (timedAbilityEffect != null) { _output.Write(16, timedAbilityEffect); }
			if (extensions != null) { _output.Write(100, extensions); }
		}
	}
}
