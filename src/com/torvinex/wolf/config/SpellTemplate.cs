/*
 * Holds a spell definition: mana cost, texts, a UI image and a precast effect reference, ability
 * ids, per-level data, tags, extensions and display damages and durations. ReadKey maps keys 1 to
 * 12, 15 and 16 and skips the rest, and Write uses the same keys in the same order. Three
 * properties resolve through GameConfig. abilities converts the id array once and keeps the
 * result. uiImage and precastEffect each re-resolve their single id whenever _IsPropertyDirty
 * reports the cache stale.
 */
namespace com.torvinex.wolf.config {
	public class SpellTemplate : valvivex.ValvivexItem {
		[System.ComponentModel.DefaultValueAttribute(0)]
		public int mana;
		[System.ComponentModel.DefaultValueAttribute("")]
		public string name = string.Empty;
		[System.ComponentModel.DefaultValueAttribute("")]
		public string uiImage_id = string.Empty;
		[System.ComponentModel.DefaultValueAttribute("")]
		public string flavourText = string.Empty;
		[System.ComponentModel.DefaultValueAttribute("")]
		public string detailText = string.Empty;
		[System.ComponentModel.DefaultValueAttribute("")]
		public string precastEffect_id = string.Empty;
		[System.ComponentModel.DefaultValueAttribute(false)]
		public bool pickOneRandomAbility;
		/// <summary>
		/// id and the three arrays below it have no DefaultValueAttribute. Write also passes them
		/// on without any default check.
		/// </summary>
		public string id = string.Empty;
		public string[] abilities_id = new string[0];
		public com.torvinex.wolf.config.SpellLevel[] levels = new com.torvinex.wolf.config.SpellLevel[0];
		public string[] tags = new string[0];
		public valvivex.StringKeyStringValuePair[] extensions = new valvivex.StringKeyStringValuePair[0];
		public com.torvinex.wolf.config.DamageInfo[] displayDamages = new com.torvinex.wolf.config.DamageInfo[0];
		public float[] displayDurations = new float[0];
		/// <summary>
		/// Filled on the first read of abilities and kept from then on.
		/// </summary>
		private com.torvinex.wolf.config.AbilityTemplate[] _abilities;
		private com.torvinex.wolf.config.UnityAsset _uiImage;
		private com.torvinex.wolf.config.UnityAsset _precastEffect;
		public SpellTemplate() : base() {}
		public SpellTemplate(valvivex.ValvivexRoot root) : base(root) {}
		[JsonFx.Json.JsonIgnore]
		public com.torvinex.wolf.config.AbilityTemplate[] abilities { get { if (_abilities == null) { _abilities = GetDb<com.torvinex.wolf.config.GameConfig>().GetAbilitiesList(abilities_id); } return _abilities; } }
		[JsonFx.Json.JsonIgnore]
		public com.torvinex.wolf.config.UnityAsset uiImage { get { if (_IsPropertyDirty(_uiImage, uiImage_id)) { _uiImage = GetDb<com.torvinex.wolf.config.GameConfig>().GetUnityAssetById(uiImage_id); } return _uiImage; } }
		[JsonFx.Json.JsonIgnore]
		public com.torvinex.wolf.config.UnityAsset precastEffect { get { if (_IsPropertyDirty(_precastEffect, precastEffect_id)) { _precastEffect = GetDb<com.torvinex.wolf.config.GameConfig>().GetUnityAssetById(precastEffect_id); } return _precastEffect; } }
		protected override void ReadKey(int _key, valvivex.ProtoInput _input) {
			switch (_key) {
			case 1: id = _input.ReadString(); break;
			case 2: mana = _input.ReadIntZ(); break;
			case 3: abilities_id = _input.ReadStrings(); break;
			case 4: name = _input.ReadString(); break;
			case 5: uiImage_id = _input.ReadString(); break;
			// Each SpellLevel is a nested item with its own ability id list and optional modifier.
			case 6: levels = (com.torvinex.wolf.config.SpellLevel[])_input.ReadObjects(typeof(com.torvinex.wolf.config.SpellLevel)); break;
			case 7: tags = _input.ReadStrings(); break;
			case 8: flavourText = _input.ReadString(); break;
			case 9: detailText = _input.ReadString(); break;
			case 10: extensions = (valvivex.StringKeyStringValuePair[])_input.ReadObjects(typeof(valvivex.StringKeyStringValuePair)); break;
			case 11: displayDamages = (com.torvinex.wolf.config.DamageInfo[])_input.ReadObjects(typeof(com.torvinex.wolf.config.DamageInfo)); break;
			case 12: displayDurations = _input.ReadFloats(); break;
			// Keys 13 and 14 have no case and fall to the default skip.
			case 15: precastEffect_id = _input.ReadString(); break;
			case 16: pickOneRandomAbility = _input.ReadBool(); break;
			default: _input.Skip(); break; }
		}
		public override void Write(valvivex.ProtoOutput _output) {
			// id is written without an emptiness check, as are abilities_id, tags and
			// displayDurations below. Every other field is guarded by a comparison with its
			// default.
			_output.Write(1, id);
			if (mana != 0) { _output.WriteZ(2, mana); }
			_output.Write(3, abilities_id);
			if (name != string.Empty) { _output.Write(4, name); }
			if (!string.IsNullOrEmpty(uiImage_id) == true) { _output.Write(5, uiImage_id); }
			if (levels != null) { _output.Write(6, levels); }
			_output.Write(7, tags);
			if (flavourText != string.Empty) { _output.Write(8, flavourText); }
			if (detailText != string.Empty) { _output.Write(9, detailText); }
			if (extensions != null) { _output.Write(10, extensions); }
			if (displayDamages != null) { _output.Write(11, displayDamages); }
			_output.Write(12, displayDurations);
			if (!string.IsNullOrEmpty(precastEffect_id) == true) { _output.Write(15, precastEffect_id); }
			// A pickOneRandomAbility of true is written under key 16; false is omitted and reads
			// back as false.
			if (pickOneRandomAbility != false) { _output.Write(16, pickOneRandomAbility); }
		}
	}
}
