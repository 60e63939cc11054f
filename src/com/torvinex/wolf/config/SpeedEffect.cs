/*
 * Holds walk and cast speed multipliers under keys 1 and 2, each written only when it is not 0.
 */
namespace com.torvinex.wolf.config {
	public class SpeedEffect : valvivex.ValvivexItem {
		/// <summary>
		/// Defaults to 0, not 1, so an effect missing key 1 reads back with a multiplier of 0.
		/// </summary>
		[System.ComponentModel.DefaultValueAttribute(0f)]
		public float walkSpeedMulti;
		[System.ComponentModel.DefaultValueAttribute(0f)]
		public float castSpeedMulti;
		public SpeedEffect() : base() {}
		public SpeedEffect(valvivex.ValvivexRoot root) : base(root) {}
		protected override void ReadKey(int _key, valvivex.ProtoInput _input) {
			switch (_key) {
			case 1: walkSpeedMulti = _input.ReadFloat(); break;
			case 2: castSpeedMulti = _input.ReadFloat(); break;
			default: _input.Skip(); break; }
		}
		public override void Write(valvivex.ProtoOutput _output) {
			if (walkSpeedMulti != 0) { _output.Write(1, walkSpeedMulti); }
			if (castSpeedMulti != 0) { _output.Write(2, castSpeedMulti); }
		}
	}
}
