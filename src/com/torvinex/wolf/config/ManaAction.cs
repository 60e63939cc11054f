/*
 * Holds an integer value and an add flag for action type 35, stored as fields 1 and 2 inside
 * nested field 35.
 */
using UnityEngine;
using System.ComponentModel;
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class ManaAction : BaseAction
	{
		public ManaAction() : base()
		{
			add = true;
		}
		
		public ManaAction(ValvivexRoot root) : base(root)
		{
			add = true;
		}
		
		[DefaultValue(0)]
		public int value;
		/// <summary>
		/// false: will remove
		/// </summary>
		[DefaultValue(true)]
		public bool add;
		
		private bool _wbase;
		override protected void ReadKey(int _key, ProtoInput _input)
		{
			if(_wbase)
			{
				switch(_key)
				{
				case 1:
					// ReadIntZ must match the WriteZ used for field 1, or the value decodes
					// wrongly.
					value = _input.ReadIntZ();
					break;
				case 2:
					add = _input.ReadBool();
					break;
				default:
					base.ReadKey(_key, _input);
					break;
				}
			}
			else if(_key == 35)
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
				_output.Write(35, this);
				_wbase = false;
				return;
			}
			
			if(value != 0)
			{
				_output.WriteZ(1, value);
			}
			
			// add defaults to true in both constructors, so only false is written; a record
			// without field 2 reads back as add = true.
			if(add == false)
			{
				_output.Write(2, add);
			}
		}
	}
}
