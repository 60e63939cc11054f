/*
 * Reads and writes an action that carries one string key, stored in a nested block under outer key
 * 33 after the base fields. _wbase tells ReadKey and Write which level they are at.
 */
using System;

using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
    public class RemoveUiPrefabAction: BaseAction
    {
        public RemoveUiPrefabAction()
        {
        }
        public RemoveUiPrefabAction(ValvivexRoot root): base(root)
        {
        }
        
        /// <summary>
        /// A plain string with no GameConfig lookup. The empty-string initializer, the DefaultValue
        /// attribute and the IsNullOrEmpty check in Write all agree that empty is the default.
        /// </summary>
        [System.ComponentModel.DefaultValue("")]
        public string key = string.Empty;

        private bool _wbase;
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            if(_wbase)
            {
                switch(_key)
                {
                    case 1:
                        key = _input.ReadString();
                        break;
                    default:
                        base.ReadKey(_key,_input);
                        break;
                }
            }else if(_key==33)
            {                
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
                _output.Write(33, this);
                _wbase = false;
            }else
            {
                // A null key is also skipped and reads back as empty.
                if (!String.IsNullOrEmpty(key))
                {
                    _output.Write(1, key);
                }
            }
        }
    }
}
