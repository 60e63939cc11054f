/*
 * Carries no fields: ReadKey skips every key and Write emits nothing, so the record's presence is
 * its only content.
 */
namespace com.torvinex.wolf.config {
	public class SwitchOwnerEffect : valvivex.ValvivexItem {
		public SwitchOwnerEffect() : base() {}
		public SwitchOwnerEffect(valvivex.ValvivexRoot root) : base(root) {}
		protected override void ReadKey(int _key, valvivex.ProtoInput _input) {
			switch (_key) {
			default: _input.Skip(); break; }
		}
		public override void Write(valvivex.ProtoOutput _output) {
		}
	}
}
