/*
 * Holds a BuildingSelector for action type 11, stored as field 1 inside nested field 11; _wbase is
 * set only while that nested field is read or written, so key 1 is not mistaken for an outer key.
 */
using UnityEngine;
using System.ComponentModel;
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class HighlightBuildingAction : BaseAction
	{
		public HighlightBuildingAction() : base()
		{
			selector = null;
		}
		
		public HighlightBuildingAction(ValvivexRoot root) : base(root)
		{
			selector = null;
		}
		
		/// <summary>
		/// The highlighted building
		/// </summary>
		[DefaultValue(null)]
		public BuildingSelector selector;
		
		private bool _wbase;
		override protected void ReadKey(int _key, ProtoInput _input)
		{
			if(_wbase)
			{
				switch(_key)
				{
				case 1:
					// ReadObject builds the selector by type, and the cast requires it to be a
					// BuildingSelector.
					selector = (BuildingSelector)_input.ReadObject(typeof(BuildingSelector));
					break;
				default:
					base.ReadKey(_key, _input);
					break;
				}
			}
			else if(_key == 11)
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
				_output.Write(11, this);
				_wbase = false;
				return;
			}
			
			if(selector != null)
			{
				_output.Write(1, selector);
			}
		}
	}
}
