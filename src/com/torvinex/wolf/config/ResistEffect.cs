/*
 * Serializes a resist effect as flat keys 1 to 4: a list of resist type names, a float modifier
 * with a multiplicative flag, and a list of effect stack keys.
 */
using System.ComponentModel;
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public partial class ResistEffect : ValvivexItem
	{
		[DefaultValue(0f)] public float modifier;
		[DefaultValue(false)] public bool multiplicative;
		public string[] resistTypes = new string[0];
		public string[] effectStackKeys = new string[0];
		
		public ResistEffect() : base(null)
		{
		}

		public ResistEffect(ValvivexRoot root) : base(root)
		{
		}
		
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key) {
				case 1:
					resistTypes = _input.ReadStrings();
					break;
				case 2:
					modifier = _input.ReadFloat();
					break;
				case 3:
					multiplicative = _input.ReadBool();
					break;
				case 4:
					effectStackKeys = _input.ReadStrings();
					break;
				default:
					_input.Skip();
					break;
			}
		}
		
		public override void Write(ProtoOutput _output)
		{
			// Both string arrays are written on every call, even when empty, while modifier and
			// multiplicative are left out at 0 and false.
			_output.Write(1u, resistTypes);
			
			if (modifier != 0.0f) {
				_output.Write(2u, modifier);
			}
			
			if (multiplicative != false) {
				_output.Write(3u, multiplicative);
			}
			
			_output.Write(4u, effectStackKeys);
		}
	}
}
