/*
 * Reads and writes one shuttle record in the binary config stream. ReadKey receives one field key
 * at a time and stores the value under that key, and Write emits only the fields that differ from
 * their initializers, using the same key numbers. The shuttleTemplate property turns the stored
 * shuttleTemplate_id into a TroopTemplate taken from the GameConfig lookup and caches it in a
 * private field.
 */
namespace com.torvinex.wolf.config {
	public class ShuttleTemplate : valvivex.ValvivexItem {
		[System.ComponentModel.DefaultValueAttribute("")]
		public string id = string.Empty;
		[System.ComponentModel.DefaultValueAttribute("")]
		public string name = string.Empty;
		[System.ComponentModel.DefaultValueAttribute(0)]
		public int numSlots;
		[System.ComponentModel.DefaultValueAttribute(0)]
		public int maxLeadersAllowed;
		[System.ComponentModel.DefaultValueAttribute(0)]
		public int index;
		[System.ComponentModel.DefaultValueAttribute(0f)]
		public float offensivePowerMultipler;
		[System.ComponentModel.DefaultValueAttribute("")]
		public string shuttleTemplate_id = string.Empty;
		/// <summary>
		/// Cache behind shuttleTemplate. The getter replaces it only when _IsPropertyDirty reports
		/// it stale against shuttleTemplate_id.
		/// </summary>
		private com.torvinex.wolf.config.TroopTemplate _shuttleTemplate;
		public valvivex.StringKeyStringValuePair[] extensions = new valvivex.StringKeyStringValuePair[0];
		public ShuttleTemplate() : base() {}
		public ShuttleTemplate(valvivex.ValvivexRoot root) : base(root) {}
		/// <summary>
		/// JsonIgnore keeps the resolved troop out of JSON, so only the shuttleTemplate_id string
		/// is serialized.
		/// </summary>
		[JsonFx.Json.JsonIgnore]
		public com.torvinex.wolf.config.TroopTemplate shuttleTemplate { get { if (_IsPropertyDirty(_shuttleTemplate, shuttleTemplate_id)) { _shuttleTemplate = GetDb<com.torvinex.wolf.config.GameConfig>().GetTroopById(shuttleTemplate_id); } return _shuttleTemplate; } }
		protected override void ReadKey(int _key, valvivex.ProtoInput _input) {
			switch (_key) {
			case 1: id = _input.ReadString(); break;
			case 2: name = _input.ReadString(); break;
			case 3: numSlots = _input.ReadIntZ(); break;
			case 7: maxLeadersAllowed = _input.ReadIntZ(); break;
			case 8: index = _input.ReadIntZ(); break;
			case 9: offensivePowerMultipler = _input.ReadFloat(); break;
			case 10: shuttleTemplate_id = _input.ReadString(); break;
			case 1000: extensions = (valvivex.StringKeyStringValuePair[])_input.ReadObjects(typeof(valvivex.StringKeyStringValuePair)); break;
			// Keys this type does not map, including 4 to 6, are skipped, so the rest of the
			// record still reads.
			default: _input.Skip(); break; }
		}
		public override void Write(valvivex.ProtoOutput _output) {
			// Each guard compares the field with its initializer. For example, numSlots 0 is not
			// written, ReadKey never sees key 3, and a fresh reader keeps 0, so the value still
			// round-trips.
			if (!string.IsNullOrEmpty(id) == true) { _output.Write(1, id); }
			if (name != string.Empty) { _output.Write(2, name); }
			if (numSlots != 0) { _output.WriteZ(3, numSlots); }
			if (maxLeadersAllowed != 0) { _output.WriteZ(7, maxLeadersAllowed); }
			if (index != 0) { _output.WriteZ(8, index); }
			if (offensivePowerMultipler != 0) { _output.Write(9, offensivePowerMultipler); }
			if (!string.IsNullOrEmpty(shuttleTemplate_id) == true) { _output.Write(10, shuttleTemplate_id); }
			if (extensions != null) { _output.Write(1000, extensions); }
		}
	}
}
