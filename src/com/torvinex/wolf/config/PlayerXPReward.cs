/*
 * A reward holding an xp amount as key 1 of a nested block under tag 18, after the BaseReward
 * fields.
 */
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class PlayerXPReward : BaseReward
	{
		public int xp;

		private bool _wbase;

		public PlayerXPReward()
		{
		}

		public PlayerXPReward(ValvivexRoot root) : base(root)
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			if (_wbase)
			{
				switch (_key)
				{
					case 1:
						xp = _input.ReadIntZ();
						break;
					default:
						base.ReadKey(_key, _input);
						break;
				}
			}
			else if (_key == 18)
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
				_output.Write(18, this);
				this._wbase = false;
			}
			else
			{
				// xp is always written, zero included, using WriteZ to match ReadIntZ on read.
				_output.WriteZ(1, xp);
			}
		}
	}
}
