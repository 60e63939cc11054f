/*
 * Describes a downloadable asset by id and path, plus the id of the bundle that holds it, and
 * moves it to and from a key-tagged binary format. ReadKey fills one field per key, and Write
 * emits the same keys. Fields absent from the input keep their initial values, and Write leaves
 * out empty strings, so empty values survive a round trip. The bundle property turns bundle_id
 * into a UnityAssetBundle taken from the GameConfig database and caches it in _bundle.
 */
using valvivex;
using System;
using System.ComponentModel;
namespace com.torvinex.wolf.config {
    /** 
    A unity resource that can be auto-downloaded
    */
    [Serializable]
    public class UnityAsset: ValvivexItem {
        private UnityAssetBundle  _bundle;
        [DefaultValue("")]
        public string id =  string.Empty;
        [DefaultValue("")]
        public string path =  string.Empty;
        /// <summary>
        /// Written even when left at "extra", since Write only omits an empty bundle_id.
        /// </summary>
        [DefaultValue("extra")]
        public string bundle_id =  "extra";
        public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];
        public UnityAsset(): base(null) {}
        
        public UnityAsset(ValvivexRoot root): base(root) {}
        [JsonFx.Json.JsonIgnoreAttribute()]
        public UnityAssetBundle bundle {
            get {
                if (_IsPropertyDirty(_bundle, bundle_id))	_bundle = GetDb<GameConfig>().GetUnityAssetBundleById(bundle_id);
                return _bundle;
            }
        }
        
        protected override void ReadKey(int _key, ProtoInput _input) {
            switch (_key) {
            case 1:
                id = _input.ReadString();
                break;
            case 2:
                path = _input.ReadString();
                break;
            case 3:
                bundle_id = _input.ReadString();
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
            if (false == String.IsNullOrEmpty(path))
                _output.Write(2, path);
            if (false == String.IsNullOrEmpty(bundle_id))
                _output.Write(3, bundle_id);
            if (null != extensions)
                _output.Write(1000, extensions);
        }
    }
}
