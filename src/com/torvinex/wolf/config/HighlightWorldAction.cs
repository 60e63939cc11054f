/*
 * Gives a world position x, y for action type 24, kept as fields 2 and 3 inside nested field 24;
 * field 1 is not used by this type and goes to BaseAction.ReadKey.
 */
using UnityEngine;
using System.ComponentModel;
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class HighlightWorldAction : BaseAction
	{
		public HighlightWorldAction() : base()
		{
		}
		
		public HighlightWorldAction(ValvivexRoot root) : base(root)
		{
		}
		
		[DefaultValue(0f)]
		public float x;
		[DefaultValue(0f)]
		public float y;

		private bool _wbase;
		override protected void ReadKey(int _key, ProtoInput _input)
		{
			if(_wbase)
			{
				switch(_key)
				{
				
				case 2:
					x = (float)_input.ReadFloat();
					break;
				case 3:
					y = (float)_input.ReadFloat();
					break;
				default:
					base.ReadKey(_key, _input);
					break;
				}
			}
			else if(_key == 24)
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
				_output.Write(24, this);
				_wbase = false;
				return;
			}
			
			// Zero coordinates are omitted, so writing x = 0, y = 5 emits only field 3, and
			// reading it back leaves x at 0.
			if(x != 0f)
			{
				_output.Write(2, x);
			}
			
			if(y != 0f)
			{
				_output.Write(3, y);
			}
		}
	}
}
