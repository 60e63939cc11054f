/*
 * Groups an array of keyframes with a star threshold, mapped to keys 1 and 2. Each keyframe is
 * read as a nested item through ReadObjects.
 */
namespace com.torvinex.wolf.config {
	public class SpaceBridgeSequenceTemplate : valvivex.ValvivexItem {
		[System.ComponentModel.DefaultValueAttribute(0)]
		public int maxStarsRequired;
		/// <summary>
		/// Starts as an empty array, so code that loops over keyframes on a record without key 2
		/// sees zero entries.
		/// </summary>
		public com.torvinex.wolf.config.SpaceBridgeSequenceKeyframeTemplate[] keyframes = new com.torvinex.wolf.config.SpaceBridgeSequenceKeyframeTemplate[0];
		public SpaceBridgeSequenceTemplate() : base() {}
		public SpaceBridgeSequenceTemplate(valvivex.ValvivexRoot root) : base(root) {}
		protected override void ReadKey(int _key, valvivex.ProtoInput _input) {
			switch (_key) {
			case 1: maxStarsRequired = _input.ReadIntZ(); break;
			case 2: keyframes = (com.torvinex.wolf.config.SpaceBridgeSequenceKeyframeTemplate[])_input.ReadObjects(typeof(com.torvinex.wolf.config.SpaceBridgeSequenceKeyframeTemplate)); break;
			default: _input.Skip(); break; }
		}
		public override void Write(valvivex.ProtoOutput _output) {
			if (maxStarsRequired != 0) { _output.WriteZ(1, maxStarsRequired); }
			// Written whenever the array is not null, even if it is empty.
			if (keyframes != null) { _output.Write(2, keyframes); }
		}
	}
}
