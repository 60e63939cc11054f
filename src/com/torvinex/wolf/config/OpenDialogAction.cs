/*
 * Selects a dialog for action type 25, together with optional asset and tutorial slide ids, stored
 * as fields 1, 2 and 3 inside nested field 25. The dialogAsset and tutorialSlide properties
 * resolve the two id strings lazily through GameConfig, and each keeps its own cached object.
 */
using UnityEngine;
using System.ComponentModel;
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class OpenDialogAction : BaseAction
	{
		public OpenDialogAction() : base()
		{
			dialogAsset_id = string.Empty;
			tutorialSlide_id = string.Empty;
		}
		
		public OpenDialogAction(ValvivexRoot root) : base(root)
		{
			dialogAsset_id = string.Empty;
			tutorialSlide_id = string.Empty;
		}
		private UnityAsset _dialogAsset;
		[JsonIgnore]
		public UnityAsset dialogAsset
		{
			// Looks the asset up by dialogAsset_id only when _IsPropertyDirty reports the cache
			// stale.
			get { if (_IsPropertyDirty(_dialogAsset, dialogAsset_id)) { _dialogAsset = GetDb<GameConfig>().GetUnityAssetById(dialogAsset_id); } return _dialogAsset; }
		}
		private TutorialSlide _tutorialSlide;
		[JsonIgnore]
		public TutorialSlide tutorialSlide
		{
			get { if (_IsPropertyDirty(_tutorialSlide, tutorialSlide_id)) { _tutorialSlide = GetDb<GameConfig>().GetTutorialSlideById(tutorialSlide_id); } return _tutorialSlide; }
		}

		/// <summary>
		/// The dialog
		/// </summary>
		[DefaultValue(DialogChoice.NoDialog)]
		public DialogChoice dialog;
		/// <summary>
		/// A generic asset to store for inspection by the dialog
		/// </summary>
		[DefaultValue("")]
		public string dialogAsset_id;
		[DefaultValue("")]
		public string tutorialSlide_id;
		
		private bool _wbase;
		override protected void ReadKey(int _key, ProtoInput _input)
		{
			if(_wbase)
			{
				switch(_key)
				{
				case 1:
					// The enum is stored as an unsigned number; Write casts it to uint and this
					// line casts it back.
					dialog = (DialogChoice)_input.ReadUint();
					break;
				case 2:
					dialogAsset_id = _input.ReadString();
					break;
				case 3:
					tutorialSlide_id = _input.ReadString();
					break;
				default:
					base.ReadKey(_key, _input);
					break;
				}
			}
			else if(_key == 25)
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
				_output.Write(25, this);
				_wbase = false;
				return;
			}
			
			// The constructors never set dialog, so it starts at the enum's zero value; zero is
			// omitted here, and a missing field 1 reads back as zero.
			if(dialog != 0)
			{
				_output.Write(1, (uint)dialog);
			}
			
			if(string.IsNullOrEmpty(dialogAsset_id) == false)
			{
				_output.Write(2, dialogAsset_id);
			}
			
			if(string.IsNullOrEmpty(tutorialSlide_id) == false)
			{
				_output.Write(3, tutorialSlide_id);
			}
		}
	}
}
