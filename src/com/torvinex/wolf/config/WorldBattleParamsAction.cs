/*
 * Carries three battle settings, each a BooleanOrDontCare, in a nested block under outer key 44
 * after the base fields.
 */
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
    public class WorldBattleParamsAction: BaseAction
    {
        public WorldBattleParamsAction()
        {
        }
        public WorldBattleParamsAction(ValvivexRoot root): base(root)
        {
        }
        
        /// <summary>
        /// DontCare is the default for all three. Only settings changed from it are written, so a
        /// setting left at DontCare sends no key.
        /// </summary>
        [System.ComponentModel.DefaultValue(BooleanOrDontCare.DontCare)]
        public BooleanOrDontCare loseIfNoTroopsLeft = BooleanOrDontCare.DontCare;
        
        [System.ComponentModel.DefaultValue(BooleanOrDontCare.DontCare)]
        public BooleanOrDontCare showResultScreen = BooleanOrDontCare.DontCare;
        
        [System.ComponentModel.DefaultValue(BooleanOrDontCare.DontCare)]
        public BooleanOrDontCare winFromCastleDestroy = BooleanOrDontCare.DontCare;

        private bool _wbase;
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            if(_wbase)
            {
                switch(_key)
                {
                    case 1:
                        // Each setting is a raw uint cast to BooleanOrDontCare with no range
                        // check.
                        loseIfNoTroopsLeft = (BooleanOrDontCare)_input.ReadUint();
                        break;
                    case 2:
                        showResultScreen = (BooleanOrDontCare)_input.ReadUint();
                        break;
                    case 3:
                        winFromCastleDestroy = (BooleanOrDontCare)_input.ReadUint();
                        break;
                    default:
                        base.ReadKey(_key,_input);
                        break;
                }
            }else if(_key==44)
            {                
                // Setting _wbase first makes keys 1 to 3 inside the block go to these settings
                // rather than to the base class's own key numbering.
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
                _output.Write(44, this);
                _wbase = false;
            }else
            {
                // For example, if loseIfNoTroopsLeft is changed from DontCare and the other two
                // are left at it, only key 1 is written, and a reader keeps DontCare for keys 2
                // and 3.
                if ((uint)this.loseIfNoTroopsLeft != (uint)BooleanOrDontCare.DontCare)
                {
                    _output.Write(1, (uint)this.loseIfNoTroopsLeft);
                }
                if ((uint)this.showResultScreen != (uint)BooleanOrDontCare.DontCare)
                {
                    _output.Write(2, (uint)this.showResultScreen);
                }
                if ((uint)this.winFromCastleDestroy != (uint)BooleanOrDontCare.DontCare)
                {
                    _output.Write(3, (uint)this.winFromCastleDestroy);
                }
            }
        }
    }
}
