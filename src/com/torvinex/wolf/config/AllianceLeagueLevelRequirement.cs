/*
 * Serializes a requirement that holds an optional IntRange of levels. The base fields are written
 * first, then this type's own fields go into one nested entry under key 18, and the _wbase flag
 * tells ReadKey and Write which layer they are handling.
 */
using System.ComponentModel;
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public partial class AllianceLeagueLevelRequirement : RequirementTemplate
	{
		[DefaultValue(null)] public IntRange levelRange;
		
		/// <summary>
		/// True only while the nested key-18 entry is being read or written, so calls on this
		/// instance during that time handle the derived field instead of the base ones.
		/// </summary>
		private bool _wbase = false;
		
		public AllianceLeagueLevelRequirement()
		{
		}

		public AllianceLeagueLevelRequirement(ValvivexRoot root)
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
			else if (_key == 18) {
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
				_output.Write(18u, this);
				_wbase = false;
				return;
			}
			
			if (levelRange != null) {
				_output.Write(1u, levelRange);
			}
		}
	}
}
