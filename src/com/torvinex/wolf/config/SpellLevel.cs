/*
 * One spell level: an array of ability ids and an optional nested CastModifier. The abilities
 * property turns the id array into AbilityTemplate objects through GetAbilitiesList on first use.
 */
namespace com.torvinex.wolf.config {
	public class SpellLevel : valvivex.ValvivexItem {
		public string[] abilities_id = new string[0];
		[System.ComponentModel.DefaultValueAttribute(null)]
		public com.torvinex.wolf.config.CastModifier modifier;
		private com.torvinex.wolf.config.AbilityTemplate[] _abilities;
		public SpellLevel() : base() {}
		public SpellLevel(valvivex.ValvivexRoot root) : base(root) {}
		/// <summary>
		/// Resolved once. After _abilities is non-null, later changes to abilities_id do not affect
		/// it, unlike the single-id properties, which consult _IsPropertyDirty.
		/// </summary>
		[JsonFx.Json.JsonIgnore]
		public com.torvinex.wolf.config.AbilityTemplate[] abilities { get { if (_abilities == null) { _abilities = GetDb<com.torvinex.wolf.config.GameConfig>().GetAbilitiesList(abilities_id); } return _abilities; } }
		protected override void ReadKey(int _key, valvivex.ProtoInput _input) {
			switch (_key) {
			case 1: abilities_id = _input.ReadStrings(); break;
			case 2: modifier = (com.torvinex.wolf.config.CastModifier)_input.ReadObject(typeof(com.torvinex.wolf.config.CastModifier)); break;
			default: _input.Skip(); break; }
		}
		public override void Write(valvivex.ProtoOutput _output) {
			// The id array is passed to Write with no guard, unlike modifier.
			_output.Write(1, abilities_id);
			if (modifier != null) { _output.Write(2, modifier); }
		}
	}
}
