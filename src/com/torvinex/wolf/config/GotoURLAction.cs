/*
 * Reads and writes an action that holds an array of EnvironmentString values, nested under key 49
 * after the base class fields, with _wbase switching ReadKey and Write between outer and nested
 * handling.
 */
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
    public class GotoURLAction: BaseAction
    {
        public GotoURLAction()
        {
        }
        public GotoURLAction(ValvivexRoot root): base(root)
        {
        }
        
        public EnvironmentString[] url = new EnvironmentString[0];

        private bool _wbase;
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            if(_wbase)
            {
                switch(_key)
                {
                    case 1:
                        // The result of ReadObjects is cast to EnvironmentString[], so it must be
                        // an array of exactly that type.
                        url = (EnvironmentString[])_input.ReadObjects(typeof(EnvironmentString));
                        break;
                    default:
                        base.ReadKey(_key,_input);
                        break;
                }
            }else if(_key==49)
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
                _output.Write(49, this);
                _wbase = false;
            }else
            {
                // Only a null array is skipped, so the default empty array is still written under
                // key 1.
                if (url != null)
                {
                    _output.Write(1, url);
                }
            }
        }
    }
}
