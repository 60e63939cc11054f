/*
 * Wraps a DialogScript for action type 54, stored as field 8 inside nested field 54; no fields 1
 * to 7 are read or written here.
 */
using UnityEngine;
using System.ComponentModel;
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class DialogueAction : BaseAction
	{
		public DialogueAction() : base()
		{
			dialogueScript = null;
		}
		
		public DialogueAction(ValvivexRoot root) : base(root)
		{
			dialogueScript = null;
		}
		
		[DefaultValue(null)]
		public DialogScript dialogueScript;
		
		private bool _wbase;
		override protected void ReadKey(int _key, ProtoInput _input)
		{
			if(_wbase)
			{
				switch(_key)
				{
				case 8:
					// ReadObject builds the script from its type, and the cast requires the
					// returned object to be a DialogScript.
					dialogueScript = (DialogScript)_input.ReadObject(typeof(DialogScript));
					break;
				default:
					base.ReadKey(_key, _input);
					break;
				}
			}
			else if(_key == 54)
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
				_output.Write(54, this);
				_wbase = false;
				return;
			}
			
			// A null script writes nothing, leaving nested field 54 empty.
			if(dialogueScript != null)
			{
				_output.Write(8, dialogueScript);
			}
		}
	}
}
