/*
 * An action with a single pause flag, stored as key 1 of a nested block under tag 20, after the
 * base action fields.
 */
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class WorldPauseAction : BaseAction
	{
		[System.ComponentModel.DefaultValue(false)]
		public bool pause;

		private bool _wbase;

		public WorldPauseAction()
		{
		}

		public WorldPauseAction(ValvivexRoot root) : base(root)
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			if (_wbase)
			{
				switch (_key)
				{
					case 1:
						pause = _input.ReadBool();
						break;
					default:
						base.ReadKey(_key, _input);
						break;
				}
			}
			else if (_key == 20)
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
				_output.Write(20, this);
				this._wbase = false;
			}
			else
			{
				// Only true is written; false is the field default and is what a block without key
				// 1 reads back as.
				if (pause)
				{
					_output.Write(1, pause);
				}
			}
		}
	}
}
