/*
 * Handles an action with no fields of its own. It still claims outer key 46, and its nested block
 * is written empty.
 */
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
    public class RandomNameAction: BaseAction
    {
        public RandomNameAction()
        {
        }
        public RandomNameAction(ValvivexRoot root): base(root)
        {
        }

        private bool _wbase;
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            if(_wbase)
            {
                // With no cases of its own, every key inside the nested block is handed to the
                // base class.
                switch(_key)
                {
                    default:
                        base.ReadKey(_key,_input);
                        break;
                }
            }else if(_key==46)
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
                // Key 46 is written even though the else branch adds nothing, so it appears in the
                // output with an empty body.
                _output.Write(46, this);
                _wbase = false;
            }else
            {
            }
        }
    }
}
