/*
 * Serializes a requirement that holds an optional IntRange of mana, written in a nested entry
 * under key 17 after the base fields.
 */
using System.ComponentModel;
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public partial class ManaRequirement : RequirementTemplate
	{
		[DefaultValue(null)] public IntRange manaRange;
		
		private bool _wbase = false;
		
		public ManaRequirement()
		{
		}

		public ManaRequirement(ValvivexRoot root)
		: base(root)
		{
		}
		
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			if (_wbase) {
				switch (_key) {
					case 1:
								manaRange = (IntRange) _input.ReadObject(typeof(IntRange));
						break;
					default:
						base.ReadKey(_key, _input);
						break;
				}
			}
			else if (_key == 17) {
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
			// Outer pass: write the base fields, then pass this object under key 17 with _wbase
			// set, so a nested Write on it goes on to the range instead.
			if (!_wbase) {
				base.Write(_output);
				_wbase = true;
				_output.Write(17u, this);
				_wbase = false;
				return;
			}
			
			if (manaRange != null) {
				_output.Write(1u, manaRange);
			}
		}
	}
}
