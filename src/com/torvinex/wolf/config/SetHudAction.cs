/*
 * Describes an action that picks a HudType and sets two flags, canExit and hidden. These sit in a
 * nested block under outer key 16 after the base fields.
 */
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
    public class SetHudAction: BaseAction
    {
        public SetHudAction()
        {
        }
        public SetHudAction(ValvivexRoot root): base(root)
        {
        }
        
        /// <summary>
        /// The default is NoHud. Write compares enum values as uint and omits this one, and a
        /// reader that never sees key 5 keeps NoHud.
        /// </summary>
        [System.ComponentModel.DefaultValue(HudType.NoHud)]
        public HudType type = HudType.NoHud;
        
        /// <summary>
        /// Defaults to true, so only a false value reaches the stream. For example, canExit = false
        /// writes key 6 with false, while true writes nothing and reads back as true.
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        public bool canExit = true;
        
        [System.ComponentModel.DefaultValue(false)]
        public bool hidden = false;

        private bool _wbase;
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            if(_wbase)
            {
                switch(_key)
                {
                    case 5:
                        // The uint from the stream is cast to HudType without a range check, so a
                        // number outside the enum still becomes the field's value.
                        type = (HudType)_input.ReadUint();
                        break;
                    case 6:
                        canExit = _input.ReadBool();
                        break;
                    case 7:
                        hidden = _input.ReadBool();
                        break;
                    default:
                        base.ReadKey(_key,_input);
                        break;
                }
            }else if(_key==16)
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
                _output.Write(16, this);
                _wbase = false;
            }else
            {
                if ((uint)this.type != (uint)HudType.NoHud)
                {
                    _output.Write(5, (uint)this.type);
                }
                if (this.canExit != true)
                {
                    _output.Write(6, this.canExit);
                }
                if (this.hidden != false)
                {
                    _output.Write(7, this.hidden);
                }
            }
        }
    }
}
