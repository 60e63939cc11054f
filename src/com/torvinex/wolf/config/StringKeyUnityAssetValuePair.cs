/*
 * Pairs a key with an asset reference. value_id is stored as a string under key 2. The value
 * property resolves it to a UnityAsset through GameConfig and caches the result until
 * _IsPropertyDirty reports it stale.
 */
namespace com.torvinex.wolf.config {
	public class StringKeyUnityAssetValuePair : valvivex.ValvivexItem {
		public string key = string.Empty;
		[System.ComponentModel.DefaultValueAttribute("")]
		public string value_id = string.Empty;
		private com.torvinex.wolf.config.UnityAsset _value;
		public StringKeyUnityAssetValuePair() : base() {}
		public StringKeyUnityAssetValuePair(valvivex.ValvivexRoot root) : base(root) {}
		/// <summary>
		/// Kept out of JSON; the value_id field is what carries the reference there.
		/// </summary>
		[JsonFx.Json.JsonIgnore]
		public com.torvinex.wolf.config.UnityAsset value { get { if (_IsPropertyDirty(_value, value_id)) { _value = GetDb<com.torvinex.wolf.config.GameConfig>().GetUnityAssetById(value_id); } return _value; } }
		protected override void ReadKey(int _key, valvivex.ProtoInput _input) {
			switch (_key) {
			case 1: key = _input.ReadString(); break;
			case 2: value_id = _input.ReadString(); break;
			default: _input.Skip(); break; }
		}
		public override void Write(valvivex.ProtoOutput _output) {
			// The key goes to Write unconditionally, but value_id only when it is non-empty.
			_output.Write(1, key);
			if (!string.IsNullOrEmpty(value_id) == true) { _output.Write(2, value_id); }
		}
	}
}
