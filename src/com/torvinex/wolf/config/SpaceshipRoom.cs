/*
 * Holds a room record: id, name, faction id and sort order under keys 1 to 4, plus string
 * extensions under key 100. The faction property resolves faction_id through the GameConfig
 * faction lookup and caches the result.
 */
namespace com.torvinex.wolf.config {
	public class SpaceshipRoom : valvivex.ValvivexItem {
		[System.ComponentModel.DefaultValueAttribute("")]
		public string id = string.Empty;
		[System.ComponentModel.DefaultValueAttribute("")]
		public string name = string.Empty;
		[System.ComponentModel.DefaultValueAttribute("")]
		public string faction_id = string.Empty;
		[System.ComponentModel.DefaultValueAttribute(0)]
		public int sortOrder;
		/// <summary>
		/// Cache behind faction. The getter replaces it whenever _IsPropertyDirty reports it stale
		/// for faction_id.
		/// </summary>
		private com.torvinex.wolf.config.FactionConfig _faction;
		public valvivex.StringKeyStringValuePair[] extensions = new valvivex.StringKeyStringValuePair[0];
		public SpaceshipRoom() : base() {}
		public SpaceshipRoom(valvivex.ValvivexRoot root) : base(root) {}
		[JsonFx.Json.JsonIgnore]
		public com.torvinex.wolf.config.FactionConfig faction { get { if (_IsPropertyDirty(_faction, faction_id)) { _faction = GetDb<com.torvinex.wolf.config.GameConfig>().GetFactionConfigById(faction_id); } return _faction; } }
		protected override void ReadKey(int _key, valvivex.ProtoInput _input) {
			switch (_key) {
			case 1: id = _input.ReadString(); break;
			case 2: name = _input.ReadString(); break;
			case 3: faction_id = _input.ReadString(); break;
			case 4: sortOrder = _input.ReadIntZ(); break;
			// Extensions sit at key 100, leaving a gap after key 4. Any key in that gap reaches
			// the default branch and is skipped.
			case 100: extensions = (valvivex.StringKeyStringValuePair[])_input.ReadObjects(typeof(valvivex.StringKeyStringValuePair)); break;
			default: _input.Skip(); break; }
		}
		public override void Write(valvivex.ProtoOutput _output) {
			if (!string.IsNullOrEmpty(id) == true) { _output.Write(1, id); }
			if (name != string.Empty) { _output.Write(2, name); }
			if (!string.IsNullOrEmpty(faction_id) == true) { _output.Write(3, faction_id); }
			// sortOrder uses the WriteZ and ReadIntZ pair; keep both sides on the same variant.
			if (sortOrder != 0) { _output.WriteZ(4, sortOrder); }
			if (extensions != null) { _output.Write(100, extensions); }
		}
	}
}
