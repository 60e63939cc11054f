/*
 * An action holding a wait in seconds, a worldBound flag and an array of further actions, stored
 * under tag 19 of the base action message. Each element of that array is created through
 * BaseAction.ReadAndCreate, so the list can hold mixed action subtypes.
 */
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class WorldWaitAction : BaseAction
	{
		[System.ComponentModel.DefaultValue(0f)]
		public float seconds;
		/// <summary>
		/// Initialized to true, so a block without key 3 keeps true; Write emits the flag only when
		/// it is false.
		/// </summary>
		[System.ComponentModel.DefaultValue(true)]
		public bool worldBound = true;

		private bool _wbase;
		public BaseAction[] actions = new BaseAction[] { };

		public WorldWaitAction()
		{
		}

		public WorldWaitAction(ValvivexRoot root) : base(root)
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			if (_wbase)
			{
				switch (_key)
				{
					case 1:
						seconds = _input.ReadFloat();
						break;
					case 2:
						actions = (BaseAction[])_input.ReadObjects(typeof (BaseAction), BaseAction.ReadAndCreate);
						break;
					case 3:
						worldBound = _input.ReadBool();
						break;
					default:
						base.ReadKey(_key, _input);
						break;
				}
			}
			else if (_key == 19)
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
				_output.Write(19, this);
				this._wbase = false;
			}
			else
			{
				if (seconds != 0f)
				{
					_output.Write(1, seconds);
				}
				// Any non-null actions array is written, even an empty one; only null is skipped.
				if (actions != null)
				{
					_output.Write(2, actions);
				}
				if (worldBound != true)
				{
					_output.Write(3, worldBound);
				}
			}
		}
	}
}
