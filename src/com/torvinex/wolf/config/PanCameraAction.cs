using UnityEngine;
using System.ComponentModel;
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class PanCameraAction : BaseAction
	{
		public PanCameraAction() : base()
		{
		}
		
		public PanCameraAction(ValvivexRoot root) : base(root)
		{
		}
		
		/// <summary>
		/// The x and y will be ignored if a selector is specified. The x position to center on, this will be clamped to the maximum world sizeThe y position to center on, this will be clamped to the maximum world size
		/// </summary>
		[DefaultValue(0f)]
		public float x;
		[DefaultValue(0f)]
		public float y;
		[DefaultValue(null)]
		public EntitySelector selector;
		/// <summary>
		/// The duration of the pan in seconds, will default to the default pan duration if set to zero
		/// </summary>
		[DefaultValue(0f)]
		public float seconds;
		/// <summary>
		/// If zero or let assume a default or that we should not zoom in, otherwise, zoom to the specfied value
		/// </summary>
		[DefaultValue(0f)]
		public float zoomHeight;

		/// <summary>
		/// Marks the tag-21 block, which holds keys 2 to 6. Key 1 is not used.
		/// </summary>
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
				case 4:
					// The selector is read as a nested object. Per the field note, when it is
					// present x and y are ignored.
					selector = (EntitySelector)_input.ReadObject(typeof(EntitySelector));
					break;
				case 5:
					seconds = (float)_input.ReadFloat();
					break;
				case 6:
					zoomHeight = (float)_input.ReadFloat();
					break;
				default:
					base.ReadKey(_key, _input);
					break;
				}
			}
			else if(_key == 21)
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
				_output.Write(21, this);
				_wbase = false;
				return;
			}
			
			// Every zero value is omitted. A zero seconds or zoomHeight therefore reads back as
			// zero, which the field notes treat as "use the default".
			if(x != 0f)
			{
				_output.Write(2, x);
			}
			
			if(y != 0f)
			{
				_output.Write(3, y);
			}
			
			// The selector is written only when set. A null selector leaves x and y in effect.
			if(selector != null)
			{
				_output.Write(4, selector);
			}
			
			if(seconds != 0f)
			{
				_output.Write(5, seconds);
			}
			
			if(zoomHeight != 0f)
			{
				_output.Write(6, zoomHeight);
			}
		}
	}
}
