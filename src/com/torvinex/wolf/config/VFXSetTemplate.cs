/*
 * Collects the VFXTemplate entries that make up one set under an id, plus string extensions, and
 * maps them to keys 1, 2 and 10 of the binary format. Reading replaces each array wholesale, and
 * keys it does not know are skipped.
 */
using valvivex;
using System;
namespace com.torvinex.wolf.config {
    /** 
    Factory of creature vfx
    */
    [Serializable]
    public class VFXSetTemplate: ValvivexItem {
        public string id =  string.Empty;
        /** 
        Templates for all vfx events on the creature
        */
        public VFXTemplate[] vfx = new VFXTemplate[0];
        public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];
        public VFXSetTemplate(): base(null) {}
        
        public VFXSetTemplate(ValvivexRoot root): base(root) {}
        
        protected override void ReadKey(int _key, ProtoInput _input) {
            switch (_key) {
            case 1:
                id = _input.ReadString();
                break;
            case 2:
                vfx = _input.ReadObjects(typeof(VFXTemplate)) as VFXTemplate[];
                break;
            case 10:
                extensions = _input.ReadObjects(typeof(StringKeyStringValuePair)) as StringKeyStringValuePair[];
                break;
            default:
                _input.Skip();
                break;
            }
        }
        
        public override void Write(ProtoOutput _output) {
            // The id is written even when empty, so key 1 is present in every written set.
            _output.Write(1, id);
            if (null != vfx)
                _output.Write(2, vfx);
            if (null != extensions)
                _output.Write(10, extensions);
        }
    }
}
