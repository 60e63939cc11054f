/*
 * Holds a key/value pair of floats and writes each one under key 1 or 2 only when it is not 0. An
 * absent key reads back as the 0 initializer.
 */
using valvivex;
using JsonFx.Json;
using System.ComponentModel;
namespace com.torvinex.wolf.config {
    public class FloatPair:ValvivexItem{
        [DefaultValue(0f)]

        public float key=0F;
        [DefaultValue(0f)]

        public float value=0F;
        
        public FloatPair():base(null){
        }
        
        public FloatPair(ValvivexRoot root):base(root){
        }
        
        override protected void ReadKey(int _key, ProtoInput _input) {
            switch(_key){
                case 1:
                    this.key=_input.ReadFloat();
                    break;
                case 2:
                    this.value=_input.ReadFloat();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }
        
        override public void Write(ProtoOutput _output) {
            // -0f compares equal to 0, so it is omitted and reads back as 0; NaN compares unequal
            // and is written.
            if(this.key!=0) {
                _output.Write(1, this.key);
            }
            if(this.value!=0) {
                _output.Write(2, this.value);
            }
        }
    }
}
