/*
 * Refers to a battle boost by id for action type 42, storing boost_id as field 1 inside nested
 * field 42 and exposing the resolved BattleBoost through the boost property.
 */
using UnityEngine;
using System.ComponentModel;
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class UseBoostAction : BaseAction
	{
		public UseBoostAction() : base()
		{
			boost_id = string.Empty;
		}
		
		public UseBoostAction(ValvivexRoot root) : base(root)
		{
			boost_id = string.Empty;
		}
		private BattleBoost _boost;
		[JsonIgnore]
		public BattleBoost boost
		{
			// GetBoostById runs again only when _IsPropertyDirty reports the cached boost stale
			// for boost_id.
			get { if (_IsPropertyDirty(_boost, boost_id)) { _boost = GetDb<GameConfig>().GetBoostById(boost_id); } return _boost; }
		}
		/// <summary>
		/// The debug boost
		/// </summary>
		[DefaultValue("")]
		public string boost_id;
		
		private bool _wbase;
		override protected void ReadKey(int _key, ProtoInput _input)
		{
			if(_wbase)
			{
				switch(_key)
				{
				case 1:
					boost_id = _input.ReadString();
					break;
				default:
					base.ReadKey(_key, _input);
					break;
				}
			}
			else if(_key == 42)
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
				_output.Write(42, this);
				_wbase = false;
				return;
			}
			
			// An empty or null id is skipped, so nested field 42 is empty and reading restores
			// string.Empty.
			if(string.IsNullOrEmpty(boost_id) == false)
			{
				_output.Write(1, boost_id);
			}
		}
	}
}
