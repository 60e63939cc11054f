/*
 * One bubble entry with a chance, a text and a duration. Write checks each field against its
 * non-zero initializer.
 */
namespace com.torvinex.wolf.config {
	public class SpeechBubbleTemplate : valvivex.ValvivexItem {
		/// <summary>
		/// Initialized to 1, so an entry without key 1 keeps a chance of 1.
		/// </summary>
		[System.ComponentModel.DefaultValueAttribute(1f)]
		public float chance = 1f;
		[System.ComponentModel.DefaultValueAttribute("")]
		public string text = string.Empty;
		[System.ComponentModel.DefaultValueAttribute(-1f)]
		public float duration = -1f;
		public SpeechBubbleTemplate() : base() {}
		public SpeechBubbleTemplate(valvivex.ValvivexRoot root) : base(root) {}
		protected override void ReadKey(int _key, valvivex.ProtoInput _input) {
			switch (_key) {
			case 1: chance = _input.ReadFloat(); break;
			case 3: text = _input.ReadString(); break;
			case 4: duration = _input.ReadFloat(); break;
			default: _input.Skip(); break; }
		}
		public override void Write(valvivex.ProtoOutput _output) {
			// Each test matches the field's initializer. A chance of 0.5 is written under key 1,
			// while a chance of 1 is omitted and a reader keeps its initial 1; duration works the
			// same way with -1. If an initializer changes and its test here does not, the round
			// trip breaks.
			if (chance != 1) { _output.Write(1, chance); }
			if (text != string.Empty) { _output.Write(3, text); }
			if (duration != -1) { _output.Write(4, duration); }
		}
	}
}
