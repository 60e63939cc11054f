/*
 * A camera-shake action with intensity and time, stored as keys 2 and 3 of a nested block under
 * tag 23, after the base action fields.
 */
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class ShakeCameraAction : BaseAction
	{
		/// <summary>
		/// The defaults of 0.1 and 0.25 come from the initializers, so a block that omits either
		/// key keeps them.
		/// </summary>
		[System.ComponentModel.DefaultValue(0.1f)]
		public float intensity = 0.1f;
		[System.ComponentModel.DefaultValue(0.25f)]
		public float time = 0.25f;

		private bool _wbase;

		public ShakeCameraAction()
		{
		}

		public ShakeCameraAction(ValvivexRoot root) : base(root)
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			if (_wbase)
			{
				switch (_key)
				{
					case 2:
						intensity = _input.ReadFloat();
						break;
					case 3:
						time = _input.ReadFloat();
						break;
					default:
						base.ReadKey(_key, _input);
						break;
				}
			}
			else if (_key == 23)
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
				_output.Write(23, this);
				this._wbase = false;
			}
			else
			{
				// Values equal to the defaults are not written; for example, intensity 0.1 with
				// time 0.5 writes only key 3. The comparison is exact float equality.
				if (intensity != 0.1f)
				{
					_output.Write(2, intensity);
				}
				if (time != 0.25f)
				{
					_output.Write(3, time);
				}
			}
		}
	}
}
