/*
 * Serializes a requirement that holds one Resource, written in a nested entry under key 5 after
 * the base fields.
 */
using System.ComponentModel;
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public partial class ResourceRequirement : RequirementTemplate
	{
		[DefaultValue(null)] public Resource resource;
		
		private bool _wbase = false;
		
		public ResourceRequirement()
		{
		}

		public ResourceRequirement(ValvivexRoot root)
		: base(root)
		{
		}
		
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			if (_wbase) {
				switch (_key) {
					case 1:
								resource = (Resource) _input.ReadObject(typeof(Resource));
						break;
					default:
						base.ReadKey(_key, _input);
						break;
				}
			}
			else if (_key == 5) {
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
				_output.Write(5u, this);
				_wbase = false;
				return;
			}
			
			// A null resource is left out and reads back as null.
			if (resource != null) {
				_output.Write(1u, resource);
			}
		}
	}
}
