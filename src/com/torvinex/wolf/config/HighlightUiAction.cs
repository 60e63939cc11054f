/*
 * Keeps one string key for action type 10, written as field 1 inside nested field 10 when it is
 * not empty or null; on reading, a missing field 1 leaves key as string.Empty.
 */
using UnityEngine;
using System.ComponentModel;
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class HighlightUiAction : BaseAction
	{
		public HighlightUiAction() : base()
		{
			key = string.Empty;
		}
		
		public HighlightUiAction(ValvivexRoot root) : base(root)
		{
			key = string.Empty;
		}
		
		[DefaultValue("")]
		public string key;
		
		/// <summary>
		/// Set only during the nested read or write, so that inner key 1 maps to key here and not
		/// to BaseAction.
		/// </summary>
		private bool _wbase;
		override protected void ReadKey(int _key, ProtoInput _input)
		{
			if(_wbase)
			{
				switch(_key)
				{
				case 1:
					key = _input.ReadString();
					break;
				default:
					base.ReadKey(_key, _input);
					break;
				}
			}
			else if(_key == 10)
			{
				_wbase = true;
				_input.ReadObject(this);
				_wbase = false;
			}
			else
			{
				base.ReadKey(_key, _input);
			}
		}
		
		override public void Write(ProtoOutput _output)
		{
			if(!_wbase)
			{
				base.Write(_output);
				_wbase = true;
				_output.Write(10, this);
				_wbase = false;
				return;
			}
			
			if(string.IsNullOrEmpty(key) == false)
			{
				_output.Write(1, key);
			}
		}
	}
}
