/*
 * Holds the sequences array and a camera reset speed, mapped to keys 1 and 2 in both ReadKey and
 * Write. Each sequence is read as a nested SpaceBridgeSequenceTemplate.
 */
namespace com.torvinex.wolf.config {
	public class SpaceBridgeTemplate : valvivex.ValvivexItem {
		/// <summary>
		/// Empty by default, so a record read without key 1 has zero sequences rather than null.
		/// </summary>
		public com.torvinex.wolf.config.SpaceBridgeSequenceTemplate[] sequences = new com.torvinex.wolf.config.SpaceBridgeSequenceTemplate[0];
		[System.ComponentModel.DefaultValueAttribute(0f)]
		public float cameraResetSpeed;
		public SpaceBridgeTemplate() : base() {}
		public SpaceBridgeTemplate(valvivex.ValvivexRoot root) : base(root) {}
		protected override void ReadKey(int _key, valvivex.ProtoInput _input) {
			switch (_key) {
			case 1: sequences = (com.torvinex.wolf.config.SpaceBridgeSequenceTemplate[])_input.ReadObjects(typeof(com.torvinex.wolf.config.SpaceBridgeSequenceTemplate)); break;
			case 2: cameraResetSpeed = _input.ReadFloat(); break;
			default: _input.Skip(); break; }
		}
		public override void Write(valvivex.ProtoOutput _output) {
			if (sequences != null) { _output.Write(1, sequences); }
			// A speed of 0 is omitted and reads back as 0.
			if (cameraResetSpeed != 0) { _output.Write(2, cameraResetSpeed); }
		}
	}
}
