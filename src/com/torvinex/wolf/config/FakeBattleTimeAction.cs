/*
 * Represents action type 51, which has no fields: Write emits the base data and then an empty
 * nested field 51, and ReadKey sets _wbase while reading that field.
 */
using UnityEngine;
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class FakeBattleTimeAction : BaseAction
	{
		public FakeBattleTimeAction() : base()
		{
		}
		
		public FakeBattleTimeAction(ValvivexRoot root) : base(root)
		{
		}
		

		private bool _wbase;
		override protected void ReadKey(int _key, ProtoInput _input)
		{
			if(_wbase)
			{
				switch(_key)
				{
				// There are no keys of its own, so every inner key falls through to
				// BaseAction.ReadKey.
				default:
					base.ReadKey(_key, _input);
					break;
				}
			}
			else if(_key == 51)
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
				_output.Write(51, this);
				_wbase = false;
				return;
			}
		}
	}
}
