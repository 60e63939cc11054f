/*
 * Holds an optional knockback range under key 1, read as a nested FloatRange and written only when
 * it is not null.
 */
namespace com.torvinex.wolf.config {
	public class StunEffect : valvivex.ValvivexItem {
		[System.ComponentModel.DefaultValueAttribute(null)]
		public com.torvinex.wolf.config.FloatRange knockback;
		public StunEffect() : base() {}
		public StunEffect(valvivex.ValvivexRoot root) : base(root) {}
		protected override void ReadKey(int _key, valvivex.ProtoInput _input) {
			switch (_key) {
			// If key 1 never appears, knockback stays null, so callers must handle a stun with no
			// range.
			case 1: knockback = (com.torvinex.wolf.config.FloatRange)_input.ReadObject(typeof(com.torvinex.wolf.config.FloatRange)); break;
			default: _input.Skip(); break; }
		}
		public override void Write(valvivex.ProtoOutput _output) {
			if (knockback != null) { _output.Write(1, knockback); }
		}
	}
}
