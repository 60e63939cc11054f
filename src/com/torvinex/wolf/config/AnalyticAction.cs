/*
 * An action that carries an event name and an array of KeyValuePair parameters, stored as keys 1
 * and 2 of a nested block under tag 39. On read, the parameters array is replaced with what
 * ReadObjects returns. On write, the array is emitted whenever it is not null.
 */
using System.Collections.Generic;
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class AnalyticAction : BaseAction
	{
		[System.ComponentModel.DefaultValue("")]
		public string eventName = string.Empty;
		/// <summary>
		/// Starts as an empty array, so a message with no key 2 leaves parameters empty rather than
		/// null.
		/// </summary>
		public KeyValuePair[] parameters = new KeyValuePair[] { };

		private bool _wbase;

		public AnalyticAction()
		{
		}

		public AnalyticAction(ValvivexRoot root) : base(root)
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			if (_wbase)
			{
				switch (_key)
				{
					case 1:
						eventName = _input.ReadString();
						break;
					case 2:
						parameters = (KeyValuePair[])_input.ReadObjects(typeof (KeyValuePair));
						break;
					default:
						base.ReadKey(_key, _input);
						break;
				}
			}
			else if (_key == 39)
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
				_output.Write(39, this);
				this._wbase = false;
			}
			else
			{
				if (!string.IsNullOrEmpty(eventName))
				{
					_output.Write(1, eventName);
				}
				// Unlike the string, an empty array is still passed to Write; only null is
				// skipped.
				if (parameters != null)
				{
					_output.Write(2, parameters);
				}
			}
		}
	}
}
