/*
 * Serializes a requirement with a cap on times played, a contest type and a list of required
 * contest stages, nested under key 16 after the base fields. Enums travel as unsigned integers and
 * are cast back to their types on read.
 */
using System.ComponentModel;
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public partial class ContestRequirement : RequirementTemplate
	{
		[DefaultValue(0L)] public uint maxTimesPlayed;
		[DefaultValue(ContestType.ContestTypeUnknown)] public ContestType contestType;
		/// <summary>
		/// Starts as an empty array rather than null, so Length can be read before any key 3
		/// arrives.
		/// </summary>
		public ContestStageType[] requiredStages = new ContestStageType[0];
		
		private bool _wbase = false;
		
		public ContestRequirement()
		{
		}

		public ContestRequirement(ValvivexRoot root)
		: base(root)
		{
		}
		
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			if (_wbase) {
				switch (_key) {
					case 1:
								maxTimesPlayed = _input.ReadUint();
						break;
					case 2:
								contestType = (ContestType) _input.ReadUint();
						break;
					case 3:
								// Converts the raw values one by one into a new array of the same
								// length. For example, {2, 5} becomes a two-element array holding
								// (ContestStageType)2 and (ContestStageType)5. Walking backwards
								// does not change the result.
								uint[] _tmp_requiredStages = _input.ReadUints();
						
						requiredStages = new ContestStageType[_tmp_requiredStages.Length];
						for(int index = requiredStages.Length - 1; index >= 0; --index) {
							requiredStages[index] = (ContestStageType) _tmp_requiredStages[index];
						}
							break;
					default:
						base.ReadKey(_key, _input);
						break;
				}
			}
			else if (_key == 16) {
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
				_output.Write(16u, this);
				_wbase = false;
				return;
			}
			
			if (maxTimesPlayed != 0) {
				_output.Write(1u, maxTimesPlayed);
			}
			
			if (contestType != 0) {
				_output.Write(2u, (uint) contestType);
			}
			
			if (requiredStages != null && requiredStages.Length > 0) {
				// Each stage is written as its own key-3 entry in array order; a null or empty
				// array writes nothing.
				for(int index = 0, count = requiredStages.Length; index < count; index++) {
					_output.Write(3u, (uint) requiredStages[index]);
				}
			}
		}
	}
}
