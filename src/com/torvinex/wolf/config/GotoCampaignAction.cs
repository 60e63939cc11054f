/*
 * Names a campaign level for action type 15; its id travels as field 5 inside nested field 15, and
 * the level property resolves that id through GameConfig.
 */
using UnityEngine;
using System.ComponentModel;
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class GotoCampaignAction : BaseAction
	{
		public GotoCampaignAction() : base()
		{
			level_id = string.Empty;
		}
		
		public GotoCampaignAction(ValvivexRoot root) : base(root)
		{
			level_id = string.Empty;
		}
		private CampaignLevel _level;
		[JsonIgnore]
		public CampaignLevel level
		{
			// Calls GetCampaignLevelById again only when _IsPropertyDirty reports the cached level
			// stale for level_id; otherwise the cached level is returned.
			get { if (_IsPropertyDirty(_level, level_id)) { _level = GetDb<GameConfig>().GetCampaignLevelById(level_id); } return _level; }
		}
		/// <summary>
		/// The campaign level
		/// </summary>
		[DefaultValue("")]
		public string level_id;
		
		private bool _wbase;
		override protected void ReadKey(int _key, ProtoInput _input)
		{
			if(_wbase)
			{
				switch(_key)
				{
				case 5:
					level_id = _input.ReadString();
					break;
				default:
					base.ReadKey(_key, _input);
					break;
				}
			}
			else if(_key == 15)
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
				_output.Write(15, this);
				_wbase = false;
				return;
			}
			
			// An empty or null level_id is omitted, so a read action keeps its constructor value
			// of string.Empty.
			if(string.IsNullOrEmpty(level_id) == false)
			{
				_output.Write(5, level_id);
			}
		}
	}
}
