/*
 * A two-float vector, read and written as keys 1 (x) and 2 (y). A zero component is not written,
 * so on read it keeps its initial 0. For example, (3, 0) writes only key 1, and reading that back
 * gives x = 3, y = 0.
 */
using valvivex;
using System;
using System.ComponentModel;
namespace com.torvinex.wolf.config {
    /** 
    unity vector2f
    */
    [Serializable]
    public class Vector2f: ValvivexItem {
        [DefaultValue(0f)]
        public float x =  0;
        [DefaultValue(0f)]
        public float y =  0;
        public Vector2f(): base(null) {}
        
        public Vector2f(ValvivexRoot root): base(root) {}
        
        protected override void ReadKey(int _key, ProtoInput _input) {
            switch (_key) {
            case 1:
                x = _input.ReadFloat();
                break;
            case 2:
                y = _input.ReadFloat();
                break;
            default:
                _input.Skip();
                break;
            }
        }
        
        public override void Write(ProtoOutput _output) {
            if (x != 0)
                _output.Write(1, x);
            if (y != 0)
                _output.Write(2, y);
        }
    }
}
