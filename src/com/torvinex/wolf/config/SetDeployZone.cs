/*
 * Reads and writes an action holding two IntRange values, x and y, placed in a nested block under
 * outer key 28 after the base fields.
 */
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
    public class SetDeployZone: BaseAction
    {
        public SetDeployZone()
        {
        }
        public SetDeployZone(ValvivexRoot root): base(root)
        {
        }
        
        /// <summary>
        /// There is no initializer, so both ranges start null. Null means absent: Write skips it,
        /// and ReadKey assigns a range only when its key is present.
        /// </summary>
        [System.ComponentModel.DefaultValue(null)]
        public IntRange x;
        
        [System.ComponentModel.DefaultValue(null)]
        public IntRange y;

        private bool _wbase;
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            if(_wbase)
            {
                switch(_key)
                {
                    case 1:
                        // Each range is read as its own object and cast to IntRange.
                        x = (IntRange)_input.ReadObject(typeof(IntRange));
                        break;
                    case 2:
                        y = (IntRange)_input.ReadObject(typeof(IntRange));
                        break;
                    default:
                        base.ReadKey(_key,_input);
                        break;
                }
            }else if(_key==28)
            {                
                // _wbase must be set before ReadObject(this) so that keys 1 and 2 inside the block
                // map to x and y rather than to base class keys.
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
                _output.Write(28, this);
                _wbase = false;
            }else
            {
                if (this.x != null)
                {
                    _output.Write(1, x);
                }
                if (this.y != null)
                {
                    _output.Write(2, y);
                }
            }
        }
    }
}
