/*
 * Holds a troop id resolved to TroopTemplate through GameConfig, an attacking flag, a position x,
 * y and a delay. All of these sit in a nested block under outer key 56 after the base fields.
 */
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
    public class WorldDeployTroopAction: BaseAction
    {
        public WorldDeployTroopAction()
        {
        }
        public WorldDeployTroopAction(ValvivexRoot root): base(root)
        {
        }
        
        [System.ComponentModel.DefaultValue("")]
        public string troop_id = string.Empty;
        private TroopTemplate _troop;

        [JsonIgnore]
        public TroopTemplate troop
        {
            // Fetches the TroopTemplate with GetTroopById only when _IsPropertyDirty reports the
            // cache stale for troop_id; otherwise it returns the cached one.
            get {
                if(_IsPropertyDirty(_troop, troop_id))
                    _troop = this.GetDb<GameConfig>().GetTroopById(troop_id);
                return _troop;
            }
        }
        
        [System.ComponentModel.DefaultValue(false)]
        public bool attacking = false;
        
        [System.ComponentModel.DefaultValue(0.0f)]
        public float x = 0.0f;
        
        [System.ComponentModel.DefaultValue(0.0f)]
        public float y = 0.0f;
        
        /// <summary>
        /// As with the other floats, zero is the default and is not written.
        /// </summary>
        [System.ComponentModel.DefaultValue(0.0f)]
        public float delay = 0.0f;

        private bool _wbase;
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            if(_wbase)
            {
                // Key order does not follow declaration order. troop_id, declared first, uses key
                // 5, while keys 1 to 4 are attacking, x, y and delay. ReadKey and Write must keep
                // the same numbers for values to read back.
                switch(_key)
                {
                    case 1:
                        attacking = _input.ReadBool();
                        break;
                    case 2:
                        x = _input.ReadFloat();
                        break;
                    case 3:
                        y = _input.ReadFloat();
                        break;
                    case 4:
                        delay = _input.ReadFloat();
                        break;
                    case 5:
                        troop_id = _input.ReadString();
                        break;
                    default:
                        base.ReadKey(_key,_input);
                        break;
                }
            }else if(_key==56)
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
                // Base fields go first, then this object under key 56. While _wbase is set, Write
                // on this object takes the else branch and emits only the fields below.
                base.Write(_output);
                _wbase = true;
                _output.Write(56, this);
                _wbase = false;
            }else
            {
                if (this.attacking != false)
                {
                    _output.Write(1, this.attacking);
                }
                if (this.x != 0.0f)
                {
                    _output.Write(2, this.x);
                }
                if (this.y != 0.0f)
                {
                    _output.Write(3, this.y);
                }
                // For example, delay = 0.5f writes key 4 with 0.5, while delay = 0 writes nothing
                // and reads back as 0 from the initializer.
                if (this.delay != 0.0f)
                {
                    _output.Write(4, this.delay);
                }
                if (!System.String.IsNullOrEmpty(troop_id))
                {
                    _output.Write(5, troop_id);
                }
            }
        }
    }
}
