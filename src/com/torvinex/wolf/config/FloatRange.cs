/*
 * Holds a min and a max float under keys 1 and 2. They are stored as given, with no check that min
 * is below max.
 */
using valvivex;
using JsonFx.Json;
using System.ComponentModel;
namespace com.torvinex.wolf.config {
    public class FloatRange:ValvivexItem{
        [DefaultValue(0f)]

        public float min=0F;
        [DefaultValue(0f)]

        public float max=0F;
        
        public FloatRange():base(null){
        }
        
        public FloatRange(ValvivexRoot root):base(root){
        }
        
        override protected void ReadKey(int _key, ProtoInput _input) {
            switch(_key){
                case 1:
                    this.min=_input.ReadFloat();
                    break;
                case 2:
                    this.max=_input.ReadFloat();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }
        
        override public void Write(ProtoOutput _output) {
            // Zero bounds are omitted and restored by the initializers; for min 0 and max 5, only
            // key 2 is written. -0f counts as 0.
            if(this.min!=0) {
                _output.Write(1, this.min);
            }
            if(this.max!=0) {
                _output.Write(2, this.max);
            }
        }
    }
}
