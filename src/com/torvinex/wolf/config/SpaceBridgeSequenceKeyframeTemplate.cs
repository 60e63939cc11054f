/*
 * Describes one keyframe of a sequence: a start and end time, a prefab reference, two reward
 * flags, an optional nested camera move and a sound event name. ReadKey fills these by key; key 6
 * has no case and is skipped. moveCamera is read as a nested item with ReadObject. Write emits
 * only values that differ from the defaults. The prefab property resolves prefab_id to a
 * UnityAsset through GameConfig and caches it.
 */
namespace com.torvinex.wolf.config {
	public class SpaceBridgeSequenceKeyframeTemplate : valvivex.ValvivexItem {
		[System.ComponentModel.DefaultValueAttribute(0f)]
		public float startTime;
		[System.ComponentModel.DefaultValueAttribute(0f)]
		public float endTime;
		[System.ComponentModel.DefaultValueAttribute("")]
		public string prefab_id = string.Empty;
		[System.ComponentModel.DefaultValueAttribute(false)]
		public bool showReward;
		[System.ComponentModel.DefaultValueAttribute(false)]
		public bool highlightReward;
		/// <summary>
		/// Null means no camera move. Write then omits key 7, and a reader leaves the field null.
		/// </summary>
		[System.ComponentModel.DefaultValueAttribute(null)]
		public com.torvinex.wolf.config.MoveCameraSpaceBridgeAction moveCamera;
		[System.ComponentModel.DefaultValueAttribute("")]
		public string soundEvent = string.Empty;
		/// <summary>
		/// Replaced by the prefab getter only when _IsPropertyDirty reports it stale against
		/// prefab_id.
		/// </summary>
		private com.torvinex.wolf.config.UnityAsset _prefab;
		public SpaceBridgeSequenceKeyframeTemplate() : base() {}
		public SpaceBridgeSequenceKeyframeTemplate(valvivex.ValvivexRoot root) : base(root) {}
		[JsonFx.Json.JsonIgnore]
		public com.torvinex.wolf.config.UnityAsset prefab { get { if (_IsPropertyDirty(_prefab, prefab_id)) { _prefab = GetDb<com.torvinex.wolf.config.GameConfig>().GetUnityAssetById(prefab_id); } return _prefab; } }
		protected override void ReadKey(int _key, valvivex.ProtoInput _input) {
			switch (_key) {
			case 1: startTime = _input.ReadFloat(); break;
			case 2: endTime = _input.ReadFloat(); break;
			case 3: prefab_id = _input.ReadString(); break;
			case 4: showReward = _input.ReadBool(); break;
			case 5: highlightReward = _input.ReadBool(); break;
			// The cast throws if ReadObject returns an object of any other type.
			case 7: moveCamera = (com.torvinex.wolf.config.MoveCameraSpaceBridgeAction)_input.ReadObject(typeof(com.torvinex.wolf.config.MoveCameraSpaceBridgeAction)); break;
			case 8: soundEvent = _input.ReadString(); break;
			default: _input.Skip(); break; }
		}
		public override void Write(valvivex.ProtoOutput _output) {
			if (startTime != 0) { _output.Write(1, startTime); }
			if (endTime != 0) { _output.Write(2, endTime); }
			if (!string.IsNullOrEmpty(prefab_id) == true) { _output.Write(3, prefab_id); }
			// The booleans are written only when true; false is the value a fresh reader already
			// holds.
			if (showReward != false) { _output.Write(4, showReward); }
			if (highlightReward != false) { _output.Write(5, highlightReward); }
			if (moveCamera != null) { _output.Write(7, moveCamera); }
			if (!string.IsNullOrEmpty(soundEvent) == true) { _output.Write(8, soundEvent); }
		}
	}
}
