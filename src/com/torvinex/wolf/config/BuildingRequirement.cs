/*
 * Serializes a requirement made of a BuildingSelector, an IntRange for the required quantity and
 * an onCanvas flag, all nested under key 12 after the base fields.
 */
using System.ComponentModel;
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public partial class BuildingRequirement : RequirementTemplate
	{
		[DefaultValue(null)] public BuildingSelector selector;
		[DefaultValue(null)] public IntRange quantityRequired;
		[DefaultValue(false)] public bool onCanvas;
		
		private bool _wbase = false;
		
		public BuildingRequirement()
		{
		}

		public BuildingRequirement(ValvivexRoot root)
		: base(root)
		{
		}
		
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			if (_wbase) {
				switch (_key) {
					case 1:
								selector = (BuildingSelector) _input.ReadObject(typeof(BuildingSelector));
						break;
					case 2:
								quantityRequired = (IntRange) _input.ReadObject(typeof(IntRange));
						break;
					case 3:
								onCanvas = _input.ReadBool();
						break;
					default:
						base.ReadKey(_key, _input);
						break;
				}
			}
			else if (_key == 12) {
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
			// Outer pass: write the base fields first, then this object under key 12 with _wbase
			// set, so a nested Write on it skips this block and writes keys 1 to 3.
			if (!_wbase) {
				base.Write(_output);
				_wbase = true;
				_output.Write(12u, this);
				_wbase = false;
				return;
			}
			
			if (selector != null) {
				_output.Write(1u, selector);
			}
			
			if (quantityRequired != null) {
				_output.Write(2u, quantityRequired);
			}
			
			// onCanvas is written only when true; a missing key 3 reads back as false.
			if (onCanvas) {
				_output.Write(3u, onCanvas);
			}
		}
	}
}
