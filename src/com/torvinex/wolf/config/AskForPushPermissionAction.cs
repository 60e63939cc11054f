/*
 * An action with no fields of its own. The type is marked only by an empty nested block under tag
 * 48, written after the base action fields. On read, any key inside that block falls through to
 * BaseAction.ReadKey.
 */
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class AskForPushPermissionAction : BaseAction
	{
		private bool _wbase;

		public AskForPushPermissionAction()
		{
		}

		public AskForPushPermissionAction(ValvivexRoot root) : base(root)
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
			else if (_key == 48)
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
				_output.Write(48, this);
				this._wbase = false;
			}
			else
			{ }
		}
	}
}
