/*
 * Serializes a requirement that holds an optional IntRange of alliance members. Base fields go out
 * first, then this type's fields sit in a nested entry under key 15, and the _wbase flag routes
 * ReadKey and Write between the two layers.
 */
using System.ComponentModel;
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public partial class AllianceMembersRequirement : RequirementTemplate
	{
		[DefaultValue(null)] public IntRange membersRange;
		
		private bool _wbase = false;
		
		public AllianceMembersRequirement()
		{
		}

		public AllianceMembersRequirement(ValvivexRoot root)
		: base(root)
		{
		}
		
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			if (_wbase) {
				switch (_key) {
					// Inside the nested entry the range uses key 2, not 1; any other key there
					// falls through to the base reader.
					case 2:
								membersRange = (IntRange) _input.ReadObject(typeof(IntRange));
						break;
					default:
						base.ReadKey(_key, _input);
						break;
				}
			}
			else if (_key == 15) {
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
				_output.Write(15u, this);
				_wbase = false;
				return;
			}
			
			if (membersRange != null) {
				_output.Write(2u, membersRange);
			}
		}
	}
}
