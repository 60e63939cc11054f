/*
 * Describes a trigger: an array of world events, a max count, canvas and battle flags, and
 * extensions under key 100, all mapped to the same keys in ReadKey and Write. The events array is
 * the only one whose ReadObjects call also receives a callback.
 */
namespace com.torvinex.wolf.config {
	public class SpeechBubbleTriggerTemplate : valvivex.ValvivexItem {
		[System.ComponentModel.DefaultValueAttribute("")]
		public string id = string.Empty;
		public WorldEvent[] events = new WorldEvent[0];
		[System.ComponentModel.DefaultValueAttribute(0)]
		public int max;
		[System.ComponentModel.DefaultValueAttribute(false)]
		public bool canvas;
		[System.ComponentModel.DefaultValueAttribute(false)]
		public bool battle;
		public valvivex.StringKeyStringValuePair[] extensions = new valvivex.StringKeyStringValuePair[0];
		public SpeechBubbleTriggerTemplate() : base() {}
		public SpeechBubbleTriggerTemplate(valvivex.ValvivexRoot root) : base(root) {}
		protected override void ReadKey(int _key, valvivex.ProtoInput _input) {
			switch (_key) {
			case 1: id = _input.ReadString(); break;
			// ReadObjects also receives WorldEvent.ReadAndCreate here, unlike the other nested
			// arrays in these records. Keep that argument if the event reading changes.
			case 2: events = (WorldEvent[])_input.ReadObjects(typeof(WorldEvent), WorldEvent.ReadAndCreate); break;
			case 3: max = _input.ReadIntZ(); break;
			case 4: canvas = _input.ReadBool(); break;
			case 5: battle = _input.ReadBool(); break;
			case 100: extensions = (valvivex.StringKeyStringValuePair[])_input.ReadObjects(typeof(valvivex.StringKeyStringValuePair)); break;
			default: _input.Skip(); break; }
		}
		public override void Write(valvivex.ProtoOutput _output) {
			if (!string.IsNullOrEmpty(id) == true) { _output.Write(1, id); }
			if (events != null) { _output.Write(2, events); }
			// max is omitted when 0, and canvas and battle are omitted when false; a reader
			// restores those same defaults.
			if (max != 0) { _output.WriteZ(3, max); }
			if (canvas != false) { _output.Write(4, canvas); }
			if (battle != false) { _output.Write(5, battle); }
			if (extensions != null) { _output.Write(100, extensions); }
		}
	}
}
