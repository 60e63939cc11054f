/*
 * Serializes a requirement that pairs a string key with an optional FloatRange, both in a nested
 * entry under key 13 after the base fields.
 */
using System.ComponentModel;
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public partial class WorldVariableRequirement : RequirementTemplate
	{
		[DefaultValue("")] public string key = string.Empty;
		[DefaultValue(null)] public FloatRange range;
		
		private bool _wbase = false;
		
		public WorldVariableRequirement()
		{
		}

		public WorldVariableRequirement(ValvivexRoot root)
		: base(root)
		{
		}
		
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			if (_wbase) {
				switch (_key) {
					case 1:
								key = _input.ReadString();
						break;
					case 2:
								range = (FloatRange) _input.ReadObject(typeof(FloatRange));
						break;
					default:
						base.ReadKey(_key, _input);
						break;
				}
			}
			else if (_key == 13) {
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
			// Outer pass: write the base fields, then hand this object to Write under key 13 with
			// _wbase set, so a nested Write on it skips this block and writes key and range.
			if (!_wbase) {
				base.Write(_output);
				_wbase = true;
				_output.Write(13u, this);
				_wbase = false;
				return;
			}
			
			// An empty key is omitted and reads back as string.Empty.
			if (!string.IsNullOrEmpty(key)) {
				_output.Write(1u, key);
			}
			
			if (range != null) {
				_output.Write(2u, range);
			}
		}
	}
}
