/*
 * Serializes a requirement that combines other requirements, stored by id, under a
 * RequirementOperator with optional fail text. These fields sit in a nested entry under key 6
 * after the base fields. The requirements property turns the id list into RequirementTemplate
 * objects through the GameConfig database.
 */
using System.ComponentModel;
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public partial class RequirementCombinator : RequirementTemplate
	{
		public RequirementOperator Operator;
		[DefaultValue("")] public string failText = string.Empty;
		public string[] requirements_id = new string[0];
		
		private RequirementTemplate[] _requirements;
		
		private bool _wbase = false;
		
		public RequirementCombinator()
		{
		}

		public RequirementCombinator(ValvivexRoot root)
		: base(root)
		{
		}
		
		[JsonIgnoreAttribute]
		public RequirementTemplate[] requirements {
			get {
				// The list is resolved once, on the first read while the cache is null; changing
				// requirements_id afterwards does not refresh it.
				if (_requirements == null) {
					_requirements = GetDb<GameConfig>().GetRequirementsList(requirements_id);
				}
			
				return _requirements;
			}
		}
		
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			if (_wbase) {
				switch (_key) {
					case 1:
								Operator = (RequirementOperator) _input.ReadUint();
						break;
					case 2:
								requirements_id = _input.ReadStrings();
						break;
					case 3:
								failText = _input.ReadString();
						break;
					default:
						base.ReadKey(_key, _input);
						break;
				}
			}
			else if (_key == 6) {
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
				_output.Write(6u, this);
				_wbase = false;
				return;
			}
			
			// Operator and the id list are written on every nested pass, even when zero or empty;
			// only failText is conditional, and it is skipped just when it equals string.Empty.
			_output.Write(1u, (uint) Operator);
			
			_output.Write(2u, requirements_id);
			
			if (failText != string.Empty) {
				_output.Write(3u, failText);
			}
		}
	}
}
