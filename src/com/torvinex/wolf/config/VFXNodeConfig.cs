/*
 * Groups VFXNodeNames entries with optional string extensions and serializes them under keys 1 and
 * 200; any other key is skipped on read. Each array starts empty, and Write guards only against
 * null, so an empty array is still handed to the output.
 */
using valvivex;
using System;
namespace com.torvinex.wolf.config {
    /** 
    vfx faction node config
    */
    [Serializable]
    public class VFXNodeConfig: ValvivexItem {
        public VFXNodeNames[] vfxNodeNames = new VFXNodeNames[0];
        public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];
        public VFXNodeConfig(): base(null) {}
        
        public VFXNodeConfig(ValvivexRoot root): base(root) {}
        
        protected override void ReadKey(int _key, ProtoInput _input) {
            switch (_key) {
            case 1:
                // Replaces the whole array rather than adding to it.
                vfxNodeNames = _input.ReadObjects(typeof(VFXNodeNames)) as VFXNodeNames[];
                break;
            case 200:
                extensions = _input.ReadObjects(typeof(StringKeyStringValuePair)) as StringKeyStringValuePair[];
                break;
            default:
                _input.Skip();
                break;
            }
        }
        
        public override void Write(ProtoOutput _output) {
            if (null != vfxNodeNames)
                _output.Write(1, vfxNodeNames);
            if (null != extensions)
                _output.Write(200, extensions);
        }
    }
}
