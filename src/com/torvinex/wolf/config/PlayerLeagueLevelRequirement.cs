/*
 * Serializes a requirement that holds an optional IntRange of player league levels, placed in a
 * nested entry under key 19 after the base fields.
 */
using System.ComponentModel;
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public partial class PlayerLeagueLevelRequirement : RequirementTemplate
	{
		[DefaultValue(null)] public IntRange levelRange;
		
		private bool _wbase = false;
		
		public PlayerLeagueLevelRequirement()
		{
		}

		public PlayerLeagueLevelRequirement(ValvivexRoot root)
		: base(root)
		{
		}
		
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			if (_wbase) {
				switch (_key) {
					case 1:
								levelRange = (IntRange) _input.ReadObject(typeof(IntRange));
						break;
					default:
						base.ReadKey(_key, _input);
						break;
				}
			}
			else if (_key == 19) {
				// While _wbase is set, ReadKey calls for this instance read the nested fields;
				// clearing it afterwards returns later outer keys to the base reader.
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
				_output.Write(19u, this);
				_wbase = false;
				return;
			}
			
			// A null range is left out, and reading back leaves it null.
			if (levelRange != null) {
				_output.Write(1u, levelRange);
			}
		}
	}
}
