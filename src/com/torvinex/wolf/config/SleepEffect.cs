/*
 * Carries no fields: ReadKey skips every key it is given and Write emits nothing.
 */
namespace com.torvinex.wolf.config {
	public class SleepEffect : valvivex.ValvivexItem {
		public SleepEffect() : base() {}
		public SleepEffect(valvivex.ValvivexRoot root) : base(root) {}
		protected override void ReadKey(int _key, valvivex.ProtoInput _input) {
			switch (_key) {
			default: _input.Skip(); break; }
		}
		public override void Write(valvivex.ProtoOutput _output) {
		}
	}
}
