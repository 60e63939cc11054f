/*
 * Serializes a requirement tied to a faction id, kept in a nested entry under key 33 after the
 * base fields. When the faction property is read, it resolves that id to a FactionConfig through
 * the GameConfig database.
 */
using System.ComponentModel;
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public partial class FactionRequirement : RequirementTemplate
	{
		[DefaultValue("")] public string faction_id = string.Empty;
		
		private FactionConfig _faction;
		
		private bool _wbase = false;
		
		public FactionRequirement()
		{
		}

		public FactionRequirement(ValvivexRoot root)
		: base(root)
		{
		}
		
		[JsonIgnoreAttribute]
		public FactionConfig faction {
			// The cached FactionConfig is fetched again only when _IsPropertyDirty returns true
			// for the cache and faction_id.
			get {
				if (_IsPropertyDirty(_faction, faction_id)) {
					_faction = GetDb<GameConfig>().GetFactionConfigById(faction_id);
				}
			
				return _faction;
			}
		}
		
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			if (_wbase) {
				switch (_key) {
					case 1:
								faction_id = _input.ReadString();
						break;
					default:
						base.ReadKey(_key, _input);
						break;
				}
			}
			else if (_key == 33) {
				_wbase = true;
				_input.ReadObject(this);
				_wbase = false;
			}
			else {
				base.ReadKey(_key, _input);
			}
		}
		
		public override void Write(ProtoOutput _output)
		{
			if (!_wbase) {
				base.Write(_output);
				_wbase = true;
				_output.Write(33u, this);
				_wbase = false;
				return;
			}
			
			// Null and empty ids are both omitted, so a reader keeps string.Empty.
			if (!string.IsNullOrEmpty(faction_id)) {
				_output.Write(1u, faction_id);
			}
		}
	}
}
