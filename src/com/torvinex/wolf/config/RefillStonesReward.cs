/*
 * A reward with no fields of its own. Only the empty nested block under tag 19 marks the type, and
 * BaseReward.ReadAndCreate uses that tag to create this class.
 */
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class RefillStonesReward : BaseReward
	{
		private bool _wbase;

		public RefillStonesReward()
		{
		}

		public RefillStonesReward(ValvivexRoot root) : base(root)
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			if (_wbase)
			{
				switch (_key)
				{
					default:
						base.ReadKey(_key, _input);
						break;
				}
			}
			else if (_key == 19)
			{
				// Any key found inside the tag-19 block is handed on to BaseReward.ReadKey.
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
				_output.Write(19, this);
				this._wbase = false;
			}
			else
			{ }
		}
	}
}
