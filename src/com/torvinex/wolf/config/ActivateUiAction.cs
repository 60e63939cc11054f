/*
 * Reads and writes a UI-activation action, with a uiKey string and a show flag, as a nested block
 * under tag 34 inside the base action's message. The _wbase flag switches ReadKey and Write
 * between the outer base-level fields and the nested block, so one object handles both levels.
 */
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class ActivateUiAction : BaseAction
	{
		[System.ComponentModel.DefaultValue(false)]
		public bool show;
		[System.ComponentModel.DefaultValue("")]
		public string uiKey = string.Empty;

		/// <summary>
		/// Set only while the tag-34 block is being read or written, so the recursive ReadObject
		/// and Write calls handle keys 1 and 2 instead of the base keys.
		/// </summary>
		private bool _wbase;

		public ActivateUiAction()
		{
		}

		public ActivateUiAction(ValvivexRoot root) : base(root)
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			if (_wbase)
			{
				switch (_key)
				{
					case 1:
						uiKey = _input.ReadString();
						break;
					case 2:
						show = _input.ReadBool();
						break;
					default:
						base.ReadKey(_key, _input);
						break;
				}
			}
			else if (_key == 34)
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
				_output.Write(34, this);
				this._wbase = false;
			}
			else
			{
				if (!string.IsNullOrEmpty(uiKey))
				{
					_output.Write(1, uiKey);
				}
				// show is written only when true; a block without key 2 leaves it at false.
				if (show)
				{
					_output.Write(2, show);
				}
			}
		}
	}
}
