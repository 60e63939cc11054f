/*
 * Carries a tutorial gift id and a dialog flag for action type 57, stored as fields 1 and 2 inside
 * nested field 57; _wbase switches ReadKey and Write between the outer record and that nested
 * field.
 */
using UnityEngine;
using System.ComponentModel;
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class ClaimTutorialGiftAction : BaseAction
	{
		public ClaimTutorialGiftAction() : base()
		{
			gift_id = string.Empty;
		}
		
		public ClaimTutorialGiftAction(ValvivexRoot root) : base(root)
		{
			gift_id = string.Empty;
		}
		private TutorialGift _gift;
		[JsonIgnore]
		public TutorialGift gift
		{
			// Looks the gift up in GameConfig by gift_id only when _IsPropertyDirty reports the
			// cached object stale; otherwise it returns the cache.
			get { if (_IsPropertyDirty(_gift, gift_id)) { _gift = GetDb<GameConfig>().GetTutorialGiftById(gift_id); } return _gift; }
		}
		/// <summary>
		/// The gift to claim
		/// </summary>
		[DefaultValue("")]
		public string gift_id;
		/// <summary>
		/// True to show the dialog, false to skip it
		/// </summary>
		[DefaultValue(false)]
		public bool showDialog;
		
		private bool _wbase;
		override protected void ReadKey(int _key, ProtoInput _input)
		{
			if(_wbase)
			{
				switch(_key)
				{
				case 1:
					gift_id = _input.ReadString();
					break;
				case 2:
					showDialog = _input.ReadBool();
					break;
				default:
					base.ReadKey(_key, _input);
					break;
				}
			}
			else if(_key == 57)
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
				_output.Write(57, this);
				_wbase = false;
				return;
			}
			
			// An empty id and a false flag are not written; reading then leaves the constructor's
			// empty string and false in place.
			if(string.IsNullOrEmpty(gift_id) == false)
			{
				_output.Write(1, gift_id);
			}
			
			if(showDialog)
			{
				_output.Write(2, showDialog);
			}
		}
	}
}
