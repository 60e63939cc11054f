/*
 * A string key and value pair under keys 1 and 2. Write always emits the key, but the value only
 * when it is non-empty.
 */
namespace com.torvinex.wolf.config {
	public class StringKeyStringValuePair : valvivex.ValvivexItem {
		/// <summary>
		/// The key has no DefaultValueAttribute and no guard in Write, so every pair writes key 1.
		/// </summary>
		public string key = string.Empty;
		[System.ComponentModel.DefaultValueAttribute("")]
		public string value = string.Empty;
		public StringKeyStringValuePair() : base() {}
		public StringKeyStringValuePair(valvivex.ValvivexRoot root) : base(root) {}
		protected override void ReadKey(int _key, valvivex.ProtoInput _input) {
			switch (_key) {
			case 1: key = _input.ReadString(); break;
			case 2: value = _input.ReadString(); break;
			default: _input.Skip(); break; }
		}
		public override void Write(valvivex.ProtoOutput _output) {
			_output.Write(1, key);
			if (!string.IsNullOrEmpty(value) == true) { _output.Write(2, value); }
		}
	}
}
