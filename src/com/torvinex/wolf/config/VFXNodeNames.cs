/*
 * Maps a VFXNodeType and an id to a list of node names, read and written as keys 1 to 3. The type
 * travels as an unsigned integer cast to and from the enum. It is left out when it equals NoType,
 * and an empty id is left out too.
 */
using valvivex;
using System;
using System.ComponentModel;
namespace com.torvinex.wolf.config {
    /** 
    vfx faction node config
    */
    [Serializable]
    public class VFXNodeNames: ValvivexItem {
        [DefaultValue(VFXNodeType.NoType)]
        public VFXNodeType type =  0;
        [DefaultValue("")]
        public string id =  string.Empty;
        public string[] nodeNames = new string[0];
        public VFXNodeNames(): base(null) {}
        
        public VFXNodeNames(ValvivexRoot root): base(root) {}
        
        protected override void ReadKey(int _key, ProtoInput _input) {
            switch (_key) {
            case 1:
                id = _input.ReadString();
                break;
            case 2:
                type = (VFXNodeType)_input.ReadUint();
                break;
            case 3:
                nodeNames = _input.ReadStrings();
                break;
            default:
                _input.Skip();
                break;
            }
        }
        
        public override void Write(ProtoOutput _output) {
            if (false == String.IsNullOrEmpty(id))
                _output.Write(1, id);
            if (type != VFXNodeType.NoType)
                _output.Write(2, (uint)type);
            // nodeNames is passed to the output without a check, unlike the guarded fields above.
            _output.Write(3, nodeNames);
        }
    }
}
