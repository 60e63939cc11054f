/*
 * A reward holding a single level, stored as key 1 of a nested block under tag 22;
 * BaseReward.ReadAndCreate maps tag 22 to this class.
 */
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class AllianceLeagueLevelReward : BaseReward
	{
		[System.ComponentModel.DefaultValue(0)]
		public int level;

		private bool _wbase;

		public AllianceLeagueLevelReward()
		{
		}

		public AllianceLeagueLevelReward(ValvivexRoot root) : base(root)
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			if (_wbase)
			{
				switch (_key)
				{
					case 1:
						level = _input.ReadIntZ();
						break;
					default:
						base.ReadKey(_key, _input);
						break;
				}
			}
			else if (_key == 22)
			{
				this._wbase = true;
				_input.ReadObject(this);
				this._wbase = false;
			}
			else
			{
				base.ReadKey(_key, _input);
			}
		}

		public override void Write(ProtoOutput _output)
		{
			if (!_wbase)
			{
				base.Write(_output);
				this._wbase = true;
				_output.Write(22, this);
				this._wbase = false;
			}
			else
			{
				// A level of 0 is not written, and a block without key 1 leaves level at 0, so
				// zero round-trips unchanged.
				if (level != 0)
				{
					_output.WriteZ(1, level);
				}
			}
		}
	}
}
