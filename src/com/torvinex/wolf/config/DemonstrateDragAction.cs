/*
 * Describes a drag from start to finish with an optional sprite for action type 40, kept as fields
 * 1, 2 and 3 inside nested field 40. While _wbase is true, ReadKey fills those fields; otherwise
 * it claims only key 40 and hands the rest to BaseAction.
 */
using UnityEngine;
using System.ComponentModel;
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class DemonstrateDragAction : BaseAction
	{
		public DemonstrateDragAction() : base()
		{
			start = null;
			finish = null;
			sprite_id = string.Empty;
		}
		
		public DemonstrateDragAction(ValvivexRoot root) : base(root)
		{
			start = null;
			finish = null;
			sprite_id = string.Empty;
		}
		private ScalingSprite _sprite;
		[JsonIgnore]
		public ScalingSprite sprite
		{
			// Fetches the sprite from GameConfig by sprite_id again only when _IsPropertyDirty
			// reports the cache stale.
			get { if (_IsPropertyDirty(_sprite, sprite_id)) { _sprite = GetDb<GameConfig>().GetScalingSpriteById(sprite_id); } return _sprite; }
		}

		[DefaultValue(null)]
		public DragPoint start;
		[DefaultValue(null)]
		public DragPoint finish;
		[DefaultValue("")]
		public string sprite_id;
		
		private bool _wbase;
		override protected void ReadKey(int _key, ProtoInput _input)
		{
			if(_wbase)
			{
				switch(_key)
				{
				case 1:
					// Each point is decoded by DragPoint.ReadAndCreate and cast, so a result that
					// is not a DragPoint throws.
					start = (DragPoint)DragPoint.ReadAndCreate(_input);
					break;
				case 2:
					finish = (DragPoint)DragPoint.ReadAndCreate(_input);
					break;
				case 3:
					sprite_id = _input.ReadString();
					break;
				default:
					base.ReadKey(_key, _input);
					break;
				}
			}
			else if(_key == 40)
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
				_output.Write(40, this);
				_wbase = false;
				return;
			}
			
			// Null points and an empty sprite_id are left out, so after reading they stay null or
			// empty unless their fields were present.
			if(start != null)
			{
				_output.Write(1, start);
			}
			
			if(finish != null)
			{
				_output.Write(2, finish);
			}
			
			if(string.IsNullOrEmpty(sprite_id) == false)
			{
				_output.Write(3, sprite_id);
			}
		}
	}
}
