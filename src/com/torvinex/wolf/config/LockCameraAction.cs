/*
 * Carries a single locked flag for action type 22, stored as field 1 inside nested field 22.
 */
using UnityEngine;
using System.ComponentModel;
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class LockCameraAction : BaseAction
	{
		public LockCameraAction() : base()
		{
		}
		
		public LockCameraAction(ValvivexRoot root) : base(root)
		{
		}
		
		/// <summary>
		/// If the camera should be locked or not
		/// </summary>
		[DefaultValue(false)]
		public bool locked;
		
		/// <summary>
		/// True only inside nested field 22, which routes key 1 to locked.
		/// </summary>
		private bool _wbase;
		override protected void ReadKey(int _key, ProtoInput _input)
		{
			if(_wbase)
			{
				switch(_key)
				{
				case 1:
					locked = _input.ReadBool();
					break;
				default:
					base.ReadKey(_key, _input);
					break;
				}
			}
			else if(_key == 22)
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
				_output.Write(22, this);
				_wbase = false;
				return;
			}
			
			// Only true is written; an absent field 1 reads back as the default false, so unlocked
			// and missing look the same in the encoded record.
			if(locked)
			{
				_output.Write(1, locked);
			}
		}
	}
}
