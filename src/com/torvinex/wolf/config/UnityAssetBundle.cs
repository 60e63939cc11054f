/*
 * Holds a bundle's id, a core flag and an auto-download priority, and reads and writes them as
 * key-tagged binary fields; key 3 is not used. Write emits only values that differ from the
 * initial ones (a non-empty id, a true core flag, a non-zero priority). A key missing on read
 * therefore leaves that default in place.
 */
using valvivex;
using System;
using System.ComponentModel;
namespace com.torvinex.wolf.config {
    /** 
    A downloaded unity resource bundle
    */
    [Serializable]
    public class UnityAssetBundle: ValvivexItem {
        [DefaultValue(false)]
        public bool core =  false;
        [DefaultValue(0)]
        public int autoDownloadPriority =  0;
        [DefaultValue("")]
        public string id =  string.Empty;
        public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];
        public UnityAssetBundle(): base(null) {}
        
        public UnityAssetBundle(ValvivexRoot root): base(root) {}
        
        protected override void ReadKey(int _key, ProtoInput _input) {
            switch (_key) {
            case 1:
                id = _input.ReadString();
                break;
            case 2:
                core = _input.ReadBool();
                break;
            case 4:
                // Read with ReadIntZ to match the WriteZ in Write; changing one without the other
                // breaks the round trip.
                autoDownloadPriority = _input.ReadIntZ();
                break;
            case 1000:
                extensions = _input.ReadObjects(typeof(StringKeyStringValuePair)) as StringKeyStringValuePair[];
                break;
            default:
                _input.Skip();
                break;
            }
        }
        
        public override void Write(ProtoOutput _output) {
            if (false == String.IsNullOrEmpty(id))
                _output.Write(1, id);
            if (core)
                _output.Write(2, core);
            if (autoDownloadPriority != 0)
                _output.WriteZ(4, autoDownloadPriority);
            if (null != extensions)
                _output.Write(1000, extensions);
        }
    }
}
