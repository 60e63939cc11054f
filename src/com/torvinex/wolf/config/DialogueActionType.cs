/*
 * Defines a dialogue action by id, holding a prefab asset and an opposite action as id strings
 * that are resolved through the GameConfig database when read. ReadKey and Write use keys 1 to 3
 * for the ids and key 1000 for extensions, where the other templates here use 100.
 */
namespace com.torvinex.wolf.config
{
    using System.ComponentModel;
    using JsonFx.Json;
    using valvivex;

    /// <summary>
    /// Dialogue action type.  
    /// </summary>
    public class DialogueActionType : ValvivexItem
    {
        public DialogueActionType() : base(null) { }
        public DialogueActionType(ValvivexRoot root) : base(root) { }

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
        
        private UnityAsset _prefab;
        [JsonIgnore]
        public UnityAsset prefab { get { if (_IsPropertyDirty(_prefab, prefab_id)) _prefab = GetDb<GameConfig>().GetUnityAssetById(prefab_id); return _prefab; } }

        /// <summary>
        /// Opposite  
        /// </summary>
        [DefaultValue("")]
        public string 	opposite_id = string.Empty;
        
        /// <summary>
        /// opposite is itself a DialogueActionType looked up by opposite_id, so two actions can
        /// name each other; the lookup runs again only when _IsPropertyDirty(_opposite,
        /// opposite_id) returns true.
        /// </summary>
        private DialogueActionType _opposite;
        [JsonIgnore]
        public DialogueActionType opposite { get { if (_IsPropertyDirty(_opposite, opposite_id)) _opposite = GetDb<GameConfig>().GetDialogueActionTypeById(opposite_id); return _opposite; } }
        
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
                case 3: opposite_id = _input.ReadString(); break;
                // Extensions use key 1000 in both ReadKey and Write, so an extensions field stored
                // under 100 for this type would be skipped.
                case 1000: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
                default: _input.Skip(); break;
            }
        }
        
        public override void Write(ProtoOutput _output)
        {
            if (!string.IsNullOrEmpty(id)) _output.Write(1, id);
            if (!string.IsNullOrEmpty(prefab_id)) _output.Write(2, prefab_id);
            if (!string.IsNullOrEmpty(opposite_id)) _output.Write(3, opposite_id);
            if (extensions != null) _output.Write(1000, extensions);
        }
    }
}
