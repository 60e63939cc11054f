/*
 * A three-float vector stored as keys 1, 2 and 3 for x, y and z. Write leaves out any component
 * equal to 0, and ReadKey assigns only the keys present, so an omitted component reads back as 0.
 * For example, (0, 0, 2) is written as key 3 alone. Unknown keys are skipped.
 */
using valvivex;
using System;
using System.ComponentModel;
namespace com.torvinex.wolf.config {
    /** 
    unity vector3f
    */
    [Serializable]
    public class Vector3f: ValvivexItem {
        [DefaultValue(0f)]
        public float x =  0;
        [DefaultValue(0f)]
        public float y =  0;
        [DefaultValue(0f)]
        public float z =  0;
        public Vector3f(): base(null) {}
        
        public Vector3f(ValvivexRoot root): base(root) {}
        
        protected override void ReadKey(int _key, ProtoInput _input) {
            switch (_key) {
            case 1:
                x = _input.ReadFloat();
                break;
            case 2:
                y = _input.ReadFloat();
                break;
            case 3:
                z = _input.ReadFloat();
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
            if (z != 0)
                _output.Write(3, z);
        }
    }
}
