/*
 * Stores which dialog to close, or a flag to close all of them, for action type 36: the dialog
 * name is field 1 and the flag is field 2 inside nested field 36, reached by toggling _wbase
 * around the nested read and write.
 */
using UnityEngine;
using System.ComponentModel;
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class CloseDialogAction : BaseAction
	{
		public CloseDialogAction() : base()
		{
			dialog = string.Empty;
		}
		
		public CloseDialogAction(ValvivexRoot root) : base(root)
		{
			dialog = string.Empty;
		}
		
		/// <summary>
		/// The component to remove
		/// </summary>
		[DefaultValue("")]
		public string dialog;
		/// <summary>
		/// True to close all dialogs
		/// </summary>
		[DefaultValue(false)]
		public bool allDialogs;
		
		private bool _wbase;
		override protected void ReadKey(int _key, ProtoInput _input)
		{
			if(_wbase)
			{
				switch(_key)
				{
				case 1:
					dialog = _input.ReadString();
					break;
				case 2:
					allDialogs = _input.ReadBool();
					break;
				default:
					base.ReadKey(_key, _input);
					break;
				}
			}
			else if(_key == 36)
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
				_output.Write(36, this);
				_wbase = false;
				return;
			}
			
			// Both fields follow the omit-when-default rule, so an action with no dialog and
			// allDialogs false writes an empty nested field 36.
			if(string.IsNullOrEmpty(dialog) == false)
			{
				_output.Write(1, dialog);
			}
			
			if(allDialogs)
			{
				_output.Write(2, allDialogs);
			}
		}
	}
}
