/*
 * A camera-zoom action with a duration in seconds and a target height, stored as keys 2 and 3 of a
 * nested block under tag 29, after the base action fields.
 */
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class ZoomCameraAction : BaseAction
	{
		[System.ComponentModel.DefaultValue(0f)]
		public float seconds;
		[System.ComponentModel.DefaultValue(0f)]
		public float height;

		private bool _wbase;

		public ZoomCameraAction()
		{
		}

		public ZoomCameraAction(ValvivexRoot root) : base(root)
		{
		}

		/// <summary>
		/// Outside the block, only tag 29 is handled here; every other key, including 2 and 3 at
		/// the outer level, goes to BaseAction.ReadKey.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			if (_wbase)
			{
				switch (_key)
				{
					case 2:
						seconds = _input.ReadFloat();
						break;
					case 3:
						height = _input.ReadFloat();
						break;
					default:
						base.ReadKey(_key, _input);
						break;
				}
			}
			else if (_key == 29)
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
				_output.Write(29, this);
				this._wbase = false;
			}
			else
			{
				// Zero values are not written and read back as 0f, the field default.
				if (seconds != 0f)
				{
					_output.Write(2, seconds);
				}
				if (height != 0f)
				{
					_output.Write(3, height);
				}
			}
		}
	}
}
