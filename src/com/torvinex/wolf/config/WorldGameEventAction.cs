/*
 * Carries one WorldGameEventType in a nested block under outer key 26, after the base fields.
 */
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
    public class WorldGameEventAction: BaseAction
    {
        public WorldGameEventAction()
        {
        }
        public WorldGameEventAction(ValvivexRoot root): base(root)
        {
        }
        
        /// <summary>
        /// Init is the default. Write leaves it out by comparing as uint, and a reader with no key
        /// 1 keeps Init.
        /// </summary>
        [System.ComponentModel.DefaultValue(WorldGameEventType.Init)]
        public WorldGameEventType type = WorldGameEventType.Init;

        private bool _wbase;
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            if(_wbase)
            {
                switch(_key)
                {
                    case 1:
                        // The stream value is a uint cast to WorldGameEventType without a check
                        // that it names a defined member.
                        type = (WorldGameEventType)_input.ReadUint();
                        break;
                    default:
                        base.ReadKey(_key,_input);
                        break;
                }
            }else if(_key==26)
            {                
                // _wbase stays set only for the ReadObject call, so an outer key 1 still goes to
                // the base class.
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
                _output.Write(26, this);
                _wbase = false;
            }else
            {
                if ((uint)this.type != (uint)WorldGameEventType.Init)
                {
                    _output.Write(1, (uint)this.type);
                }
            }
        }
    }
}
