/*
 * Encodes action type 32 with no fields: after the base data it writes an empty nested field 32,
 * and reading that field with _wbase set passes every inner key to BaseAction.ReadKey.
 */
using UnityEngine;
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class InvalidateContextAction : BaseAction
	{
		public InvalidateContextAction() : base()
		{
		}
		
		public InvalidateContextAction(ValvivexRoot root) : base(root)
		{
		}
		

		private bool _wbase;
		override protected void ReadKey(int _key, ProtoInput _input)
		{
			if(_wbase)
			{
				switch(_key)
				{
				default:
					base.ReadKey(_key, _input);
					break;
				}
			}
			else if(_key == 32)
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
				_output.Write(32, this);
				_wbase = false;
				return;
			}
		}
	}
}
