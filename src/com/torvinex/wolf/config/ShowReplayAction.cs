/*
 * Holds an action that refers to a replay by two strings and a BattleType. These are placed in a
 * nested block under outer key 52 after the base fields.
 */
using System;

using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
    public class ShowReplayAction: BaseAction
    {
        public ShowReplayAction()
        {
        }
        public ShowReplayAction(ValvivexRoot root): base(root)
        {
        }
        
        /// <summary>
        /// Read from key 1 and written only when not empty.
        /// </summary>
        [System.ComponentModel.DefaultValue("")]
        public string attackerClide = string.Empty;
        
        [System.ComponentModel.DefaultValue("")]
        public string replayId = string.Empty;
        
        /// <summary>
        /// BTUnknown is the default and is never written. Write compares the enum directly and
        /// casts to uint only when writing.
        /// </summary>
        [System.ComponentModel.DefaultValue(BattleType.BTUnknown)]
        public BattleType battleType = BattleType.BTUnknown;

        private bool _wbase;
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            if(_wbase)
            {
                switch(_key)
                {
                    case 1:
                        attackerClide = _input.ReadString();
                        break;
                    case 2:
                        replayId = _input.ReadString();
                        break;
                    case 3:
                        // Cast from a raw uint without checking that the number is a defined
                        // BattleType member.
                        battleType = (BattleType)_input.ReadUint();
                        break;
                    default:
                        base.ReadKey(_key,_input);
                        break;
                }
            }else if(_key==52)
            {                
                // Reads the nested block into this same instance. _wbase is then cleared, so later
                // outer keys, including a second 52, take the outer path again.
                _wbase = true;
                _input.ReadObject(this);
                _wbase = false;
            }else
            {
                base.ReadKey(_key,_input);
            }
        }

        public override void Write(ProtoOutput _output)
        {
            if(!_wbase)
            {
                base.Write(_output);
                _wbase = true;
                _output.Write(52, this);
                _wbase = false;
            }else
            {
                // Each string is skipped when null or empty, so an absent one reads back as an
                // empty string.
                if (!String.IsNullOrEmpty(attackerClide))
                {
                    _output.Write(1, attackerClide);
                }
                if (!String.IsNullOrEmpty(replayId))
                {
                    _output.Write(2, replayId);
                }
                if (battleType != BattleType.BTUnknown)
                {
                    _output.Write(3, (uint)battleType);
                }
            }
        }
    }
}
