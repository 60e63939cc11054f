using UnityEngine;
using System.ComponentModel;
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class EndBattleAction : BaseAction
	{
		public EndBattleAction() : base()
		{
			// The default is True, not the enum's zero value. Readers rely on the constructor for
			// it, because True is never written.
			attackerWon = BooleanOrDontCare.True;
		}
		
		public EndBattleAction(ValvivexRoot root) : base(root)
		{
			attackerWon = BooleanOrDontCare.True;
		}
		
		/// <summary>
		/// True if this level should be lost, because we won but wont won't, can be used as 'damage condition' action. Attacker is the local player door defender is the other one in battles, for campaigns attacker is always the campaign owner
		/// </summary>
		[DefaultValue(BooleanOrDontCare.True)]
		public BooleanOrDontCare attackerWon;
		
		/// <summary>
		/// Marks the tag-47 block, where key 1 is the outcome.
		/// </summary>
		private bool _wbase;
		override protected void ReadKey(int _key, ProtoInput _input)
		{
			if(_wbase)
			{
				switch(_key)
				{
				case 1:
					// Stored as the enum's unsigned value. Renumbering BooleanOrDontCare changes
					// the meaning of stored data.
					attackerWon = (BooleanOrDontCare)_input.ReadUint();
					break;
				default:
					base.ReadKey(_key, _input);
					break;
				}
			}
			else if(_key == 47)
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
				_output.Write(47, this);
				_wbase = false;
				return;
			}
			
			// Only a value other than True is written. A missing key must mean True, which matches
			// the constructor default.
			if(attackerWon != BooleanOrDontCare.True)
			{
				_output.Write(1, (uint)attackerWon);
			}
		}
	}
}
