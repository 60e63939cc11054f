/*
 * Configures an effect built from two ability references and a range. The two ability ids and
 * awakeRange map to keys 1 to 3 in both ReadKey and Write. The sleepingAbility and awakingAbility
 * properties resolve those ids on demand through the GameConfig ability lookup, each with its own
 * cache field.
 */
namespace com.torvinex.wolf.config {
	public class SleepingGuardEffect : valvivex.ValvivexItem {
		[System.ComponentModel.DefaultValueAttribute("")]
		public string sleepingAbility_id = string.Empty;
		[System.ComponentModel.DefaultValueAttribute(0f)]
		public float awakeRange;
		[System.ComponentModel.DefaultValueAttribute("")]
		public string awakingAbility_id = string.Empty;
		private com.torvinex.wolf.config.AbilityTemplate _sleepingAbility;
		private com.torvinex.wolf.config.AbilityTemplate _awakingAbility;
		public SleepingGuardEffect() : base() {}
		public SleepingGuardEffect(valvivex.ValvivexRoot root) : base(root) {}
		/// <summary>
		/// Both resolved abilities are kept out of JSON, so the id strings carry the reference.
		/// Each getter re-runs GetAbilityById only when _IsPropertyDirty flags its cache against
		/// its own id.
		/// </summary>
		[JsonFx.Json.JsonIgnore]
		public com.torvinex.wolf.config.AbilityTemplate sleepingAbility { get { if (_IsPropertyDirty(_sleepingAbility, sleepingAbility_id)) { _sleepingAbility = GetDb<com.torvinex.wolf.config.GameConfig>().GetAbilityById(sleepingAbility_id); } return _sleepingAbility; } }
		[JsonFx.Json.JsonIgnore]
		public com.torvinex.wolf.config.AbilityTemplate awakingAbility { get { if (_IsPropertyDirty(_awakingAbility, awakingAbility_id)) { _awakingAbility = GetDb<com.torvinex.wolf.config.GameConfig>().GetAbilityById(awakingAbility_id); } return _awakingAbility; } }
		protected override void ReadKey(int _key, valvivex.ProtoInput _input) {
			switch (_key) {
			case 1: sleepingAbility_id = _input.ReadString(); break;
			case 2: awakeRange = _input.ReadFloat(); break;
			case 3: awakingAbility_id = _input.ReadString(); break;
			default: _input.Skip(); break; }
		}
		public override void Write(valvivex.ProtoOutput _output) {
			if (!string.IsNullOrEmpty(sleepingAbility_id) == true) { _output.Write(1, sleepingAbility_id); }
			// An awakeRange of 0 is omitted, and reading then leaves the field at 0, so the round
			// trip still holds.
			if (awakeRange != 0) { _output.Write(2, awakeRange); }
			if (!string.IsNullOrEmpty(awakingAbility_id) == true) { _output.Write(3, awakingAbility_id); }
		}
	}
}
