/*
 * Holds a wait with a duration in seconds and a worldBound flag, both in a nested block under
 * outer key 31 after the base fields.
 */
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
    public class WaitAction: BaseAction
    {
        public WaitAction()
        {
        }
        public WaitAction(ValvivexRoot root): base(root)
        {
        }
        
        [System.ComponentModel.DefaultValue(0.0f)]
        public float seconds = 0.0f;
        
        /// <summary>
        /// Defaults to true, so Write emits key 3 only when it is false.
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        public bool worldBound = true;

        private bool _wbase;
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            if(_wbase)
            {
                switch(_key)
                {
                    // The keys used inside the block are 1 and 3; a 2 there goes to the base
                    // class.
                    case 1:
                        seconds = _input.ReadFloat();
                        break;
                    case 3:
                        worldBound = _input.ReadBool();
                        break;
                    default:
                        base.ReadKey(_key,_input);
                        break;
                }
            }else if(_key==31)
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
                _output.Write(31, this);
                _wbase = false;
            }else
            {
                // A zero duration is omitted. For example, seconds = 1.5f writes key 1 with 1.5,
                // while 0.0f or -0.0f writes nothing and reads back as 0.
                if (this.seconds != 0.0f)
                {
                    _output.Write(1, this.seconds);
                }
                if (this.worldBound != true)
                {
                    _output.Write(3, this.worldBound);
                }
            }
        }
    }
}
