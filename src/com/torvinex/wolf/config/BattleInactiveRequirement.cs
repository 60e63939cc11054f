/*
 * Serializes a requirement that holds a time in seconds. The base fields are written first, and
 * timeSeconds follows in a nested entry under key 31.
 */
using System.ComponentModel;
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public partial class BattleInactiveRequirement : RequirementTemplate
	{
		[DefaultValue(0f)] public float timeSeconds;
		
		private bool _wbase = false;
		
		public BattleInactiveRequirement()
		{
		}

		public BattleInactiveRequirement(ValvivexRoot root)
		: base(root)
		{
		}
		
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			if (_wbase) {
				switch (_key) {
					case 1:
								timeSeconds = _input.ReadFloat();
						break;
					default:
						base.ReadKey(_key, _input);
						break;
				}
			}
			else if (_key == 31) {
				// Setting _wbase before reading the nested entry makes any ReadKey call it
				// triggers on this instance take the first branch; clearing it afterwards sends
				// later outer keys back to the base.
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
				_output.Write(31u, this);
				_wbase = false;
				return;
			}
			
			if (timeSeconds != 0f) {
				_output.Write(1u, timeSeconds);
			}
		}
	}
}
