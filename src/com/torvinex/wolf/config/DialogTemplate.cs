/*
 * Names a dialog and points to its prefab asset by id, resolving the asset from the GameConfig
 * database when prefab is read. ReadKey and Write carry id, prefab_id and extensions under keys 1,
 * 2 and 100, and the resolved prefab is never serialized.
 */
namespace com.torvinex.wolf.config
{
    using System.ComponentModel;
    using JsonFx.Json;
    using valvivex;

    public class DialogTemplate : ValvivexItem
    {
        public DialogTemplate() : base(null) { }
        public DialogTemplate(ValvivexRoot root) : base(root) { }

        /// <summary>
        /// Id  
        /// </summary>
        [DefaultValue("")]
        public string 	id = string.Empty;
        
        /// <summary>
        /// Prefab  
        /// </summary>
        [DefaultValue("")]
        public string 	prefab_id = string.Empty;
        
        /// <summary>
        /// Cached asset, fetched again through GetUnityAssetById whenever _IsPropertyDirty(_prefab,
        /// prefab_id) returns true; JsonIgnore keeps it out of JSON so that only prefab_id is
        /// stored.
        /// </summary>
        private UnityAsset _prefab;
        [JsonIgnore]
        public UnityAsset prefab { get { if (_IsPropertyDirty(_prefab, prefab_id)) _prefab = GetDb<GameConfig>().GetUnityAssetById(prefab_id); return _prefab; } }
        
        /// <summary>
        /// Extensions  
        /// </summary>
        public StringKeyStringValuePair[] 	extensions = new StringKeyStringValuePair[0];
        
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1: id = _input.ReadString(); break;
                case 2: prefab_id = _input.ReadString(); break;
                case 100: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
                default: _input.Skip(); break;
            }
        }
        
        public override void Write(ProtoOutput _output)
        {
            if (!string.IsNullOrEmpty(id)) _output.Write(1, id);
            if (!string.IsNullOrEmpty(prefab_id)) _output.Write(2, prefab_id);
            if (extensions != null) _output.Write(100, extensions);
        }
    }
}
