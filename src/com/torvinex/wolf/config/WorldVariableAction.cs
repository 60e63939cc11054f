/*
 * An action naming a world variable key, a mode and a float value, stored as keys 1, 2 and 3 of a
 * nested block under tag 18, after the base action fields.
 */
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class WorldVariableAction : BaseAction
	{
		[System.ComponentModel.DefaultValue(WorldVariableMode.Add)]
		public WorldVariableMode mode;
		[System.ComponentModel.DefaultValue("")]
		public string key = string.Empty;
		[System.ComponentModel.DefaultValue(0f)]
		public float value;

		private bool _wbase;

		public WorldVariableAction()
		{
		}

		public WorldVariableAction(ValvivexRoot root) : base(root)
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			if (_wbase)
			{
				switch (_key)
				{
					case 1:
						key = _input.ReadString();
						break;
					case 2:
						// The raw unsigned value is cast to WorldVariableMode without range
						// checks.
						mode = (WorldVariableMode)_input.ReadUint();
						break;
					case 3:
						value = _input.ReadFloat();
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
				if (!string.IsNullOrEmpty(key))
				{
					_output.Write(1, key);
				}
				// mode is left out when it is enum value 0, which is what an unread field holds;
				// value is left out at 0f.
				if (mode != (WorldVariableMode)0)
				{
					_output.Write(2, (uint)mode);
				}
				if (value != 0f)
				{
					_output.Write(3, value);
				}
			}
		}
	}
}
