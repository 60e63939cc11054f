/*
 * Binds a set of speech bubbles to a trigger. The bubble array is read as nested items under key
 * 6. The trigger is stored as trigger_id under key 7 and resolved on demand to a
 * SpeechBubbleTriggerTemplate through GameConfig. Extensions sit under key 100. Keys 2 to 5 have
 * no case and are skipped on read.
 */
namespace com.torvinex.wolf.config {
	public class SpeechBubbleGroupTemplate : valvivex.ValvivexItem {
		[System.ComponentModel.DefaultValueAttribute("")]
		public string id = string.Empty;
		public com.torvinex.wolf.config.SpeechBubbleTemplate[] speechBubbles = new com.torvinex.wolf.config.SpeechBubbleTemplate[0];
		[System.ComponentModel.DefaultValueAttribute("")]
		public string trigger_id = string.Empty;
		/// <summary>
		/// Cache behind trigger, refreshed through GetSpeechBubbleTriggerById when _IsPropertyDirty
		/// flags it against trigger_id.
		/// </summary>
		private com.torvinex.wolf.config.SpeechBubbleTriggerTemplate _trigger;
		public valvivex.StringKeyStringValuePair[] extensions = new valvivex.StringKeyStringValuePair[0];
		public SpeechBubbleGroupTemplate() : base() {}
		public SpeechBubbleGroupTemplate(valvivex.ValvivexRoot root) : base(root) {}
		[JsonFx.Json.JsonIgnore]
		public com.torvinex.wolf.config.SpeechBubbleTriggerTemplate trigger { get { if (_IsPropertyDirty(_trigger, trigger_id)) { _trigger = GetDb<com.torvinex.wolf.config.GameConfig>().GetSpeechBubbleTriggerById(trigger_id); } return _trigger; } }
		protected override void ReadKey(int _key, valvivex.ProtoInput _input) {
			switch (_key) {
			case 1: id = _input.ReadString(); break;
			case 6: speechBubbles = (com.torvinex.wolf.config.SpeechBubbleTemplate[])_input.ReadObjects(typeof(com.torvinex.wolf.config.SpeechBubbleTemplate)); break;
			case 7: trigger_id = _input.ReadString(); break;
			case 100: extensions = (valvivex.StringKeyStringValuePair[])_input.ReadObjects(typeof(valvivex.StringKeyStringValuePair)); break;
			default: _input.Skip(); break; }
		}
		public override void Write(valvivex.ProtoOutput _output) {
			if (!string.IsNullOrEmpty(id) == true) { _output.Write(1, id); }
			// Arrays are written whenever they are non-null, but ids only when non-empty, so a
			// group with no trigger carries no key 7.
			if (speechBubbles != null) { _output.Write(6, speechBubbles); }
			if (!string.IsNullOrEmpty(trigger_id) == true) { _output.Write(7, trigger_id); }
			if (extensions != null) { _output.Write(100, extensions); }
		}
	}
}
