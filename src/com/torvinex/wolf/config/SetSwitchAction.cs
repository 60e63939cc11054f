/*
 * Holds an action that sets a PlayerSwitch, named by key_id, to a bool value. Both fields sit in a
 * nested block under outer key 13 after the base fields.
 */
using System;

using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
    public class SetSwitchAction: BaseAction
    {
        public SetSwitchAction()
        {
        }
        public SetSwitchAction(ValvivexRoot root): base(root)
        {
        }
        
        [System.ComponentModel.DefaultValue("")]
        public string key_id = string.Empty;
        /// <summary>
        /// Cached result for the key property, filled from key_id.
        /// </summary>
        private PlayerSwitch _key;

        [JsonIgnore]
        public PlayerSwitch key
        {
            // Looks the switch up with GetPlayerSwitcheById only when _IsPropertyDirty says the
            // cache no longer fits key_id.
            get {
                if(_IsPropertyDirty(_key, key_id))
                    _key = this.GetDb<GameConfig>().GetPlayerSwitcheById(key_id);
                return _key;
            }
        }
        
        /// <summary>
        /// Defaults to true. Write emits key 2 only for false, and an absent key 2 reads back as
        /// true.
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        public bool value = true;

        private bool _wbase;
        /// <summary>
        /// Inside this method, _key means the int parameter, which hides the cached switch field of
        /// the same name.
        /// </summary>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            if(_wbase)
            {
                switch(_key)
                {
                    case 1:
                        key_id = _input.ReadString();
                        break;
                    case 2:
                        value = _input.ReadBool();
                        break;
                    default:
                        base.ReadKey(_key,_input);
                        break;
                }
            }else if(_key==13)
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
                _output.Write(13, this);
                _wbase = false;
            }else
            {
                if (!String.IsNullOrEmpty(key_id))
                {
                    _output.Write(1, key_id);
                }
                if (this.value != true)
                {
                    _output.Write(2, this.value);
                }
            }
        }
    }
}
