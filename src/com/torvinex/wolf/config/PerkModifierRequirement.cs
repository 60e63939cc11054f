/*
 * Serializes a requirement that pairs a perk modifier type with an optional FloatRange of values,
 * nested under key 28 after the base fields.
 */
using System.ComponentModel;
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public partial class PerkModifierRequirement : RequirementTemplate
	{
		[DefaultValue(PerkModifierType.Unassigned)] public PerkModifierType perkModifier;
		[DefaultValue(null)] public FloatRange valueRange;
		
		private bool _wbase = false;
		
		public PerkModifierRequirement()
		{
		}

		public PerkModifierRequirement(ValvivexRoot root)
		: base(root)
		{
		}
		
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			if (_wbase) {
				switch (_key) {
					case 1:
								// The modifier arrives as an unsigned integer and is cast straight
								// to PerkModifierType.
								perkModifier = (PerkModifierType) _input.ReadUint();
						break;
					case 2:
								valueRange = (FloatRange) _input.ReadObject(typeof(FloatRange));
						break;
					default:
						base.ReadKey(_key, _input);
						break;
				}
			}
			else if (_key == 28) {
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
				_output.Write(28u, this);
				_wbase = false;
				return;
			}
			
			// An enum value of 0 is not written, and a missing key 1 leaves the field at 0.
			if (perkModifier != 0) {
				_output.Write(1u, (uint) perkModifier);
			}
			
			if (valueRange != null) {
				_output.Write(2u, valueRange);
			}
		}
	}
}
