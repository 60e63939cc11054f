/*
 * Pairs a stat name and a FloatRange with a value text, read and written under keys 1 to 3. The
 * range is read as a nested item with ReadObject.
 */
namespace com.torvinex.wolf.config {
	public class StatRangeName : valvivex.ValvivexItem {
		[System.ComponentModel.DefaultValueAttribute("")]
		public string statName = string.Empty;
		/// <summary>
		/// Null when key 2 is absent, and Write then omits it.
		/// </summary>
		[System.ComponentModel.DefaultValueAttribute(null)]
		public com.torvinex.wolf.config.FloatRange valueRange;
		[System.ComponentModel.DefaultValueAttribute("")]
		public string statValueText = string.Empty;
		public StatRangeName() : base() {}
		public StatRangeName(valvivex.ValvivexRoot root) : base(root) {}
		protected override void ReadKey(int _key, valvivex.ProtoInput _input) {
			switch (_key) {
			case 1: statName = _input.ReadString(); break;
			case 2: valueRange = (com.torvinex.wolf.config.FloatRange)_input.ReadObject(typeof(com.torvinex.wolf.config.FloatRange)); break;
			case 3: statValueText = _input.ReadString(); break;
			default: _input.Skip(); break; }
		}
		public override void Write(valvivex.ProtoOutput _output) {
			// An empty name or text is not written, and a reader keeps its empty initializer.
			if (statName != string.Empty) { _output.Write(1, statName); }
			if (valueRange != null) { _output.Write(2, valueRange); }
			if (statValueText != string.Empty) { _output.Write(3, statValueText); }
		}
	}
}
