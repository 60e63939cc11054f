/*
 * Holds one defensive ability's display data as plain fields and moves it to and from the keyed
 * binary format through ProtoInput and ProtoOutput. ReadKey receives one field key at a time and
 * stores what it reads, and Write emits the same key numbers, leaving out most fields that still
 * hold their empty default. The ability and uiImage properties turn the stored id strings into
 * objects from the GameConfig database when they are read, so only the ids are serialized and the
 * resolved objects stay out of JSON.
 */
namespace com.torvinex.wolf.config
{
    using System.ComponentModel;
    using JsonFx.Json;
    using valvivex;

    /// <summary>
    /// Defensive Ability Template
    /// </summary>
    public class DefensiveAbilityTemplate : ValvivexItem
    {
        public DefensiveAbilityTemplate() : base(null) { }
        public DefensiveAbilityTemplate(ValvivexRoot root) : base(root) { }

        /// <summary>
        /// Id  
        /// </summary>
        [DefaultValue("")]
        public string 	        id = string.Empty;
        
        /// <summary>
        /// Ability  
        /// </summary>
        [DefaultValue("")]
        public string 	        ability_id = string.Empty;
        
        /// <summary>
        /// Cache behind ability: the getter looks the template up again by ability_id through
        /// GetDb&lt;GameConfig&gt;() only when _IsPropertyDirty(_ability, ability_id) returns true,
        /// and otherwise returns the object it already holds.
        /// </summary>
        private AbilityTemplate _ability;
        [JsonIgnore]
        public AbilityTemplate  ability { get { if (_IsPropertyDirty(_ability, ability_id)) _ability = GetDb<GameConfig>().GetAbilityById(ability_id); return _ability; } }

        /// <summary>
        /// Colour  
        /// </summary>
        [DefaultValue("")]
        public string 	        colour = string.Empty;
        
        /// <summary>
        /// Title  
        /// </summary>
        [DefaultValue("")]
        public string 	        title = string.Empty;
        
        /// <summary>
        /// Description  
        /// </summary>
        [DefaultValue("")]
        public string 	        desc = string.Empty;
        
        /// <summary>
        /// Ui Image  
        /// </summary>
        [DefaultValue("")]
        public string 	        uiImage_id = string.Empty;
        
        /// <summary>
        /// Same caching scheme as _ability, keyed by uiImage_id and resolved with
        /// GetUnityAssetById.
        /// </summary>
        private UnityAsset _uiImage;
        [JsonIgnore]
        public UnityAsset       uiImage { get { if (_IsPropertyDirty(_uiImage, uiImage_id)) _uiImage = GetDb<GameConfig>().GetUnityAssetById(uiImage_id); return _uiImage; } }

        /// <summary>
        /// Detail Text  
        /// </summary>
        [DefaultValue("")]
        public string 	        detailText = string.Empty;
        
        /// <summary>
        /// Display Damages  
        /// </summary>
        public DamageInfo[] 	displayDamages = new DamageInfo[0];
        
        /// <summary>
        /// Display Durations  
        /// </summary>
        public float[] 	        displayDurations = new float[0];
        
        /// <summary>
        /// Extensions  
        /// </summary>
        public StringKeyStringValuePair[] 	extensions = new StringKeyStringValuePair[0];
        
        /// <summary>
        /// Keys 1 to 9 follow the field order and 100 holds extensions; any other key goes to Skip,
        /// so input with unknown keys still loads and absent fields keep their initial values.
        /// </summary>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1: id = _input.ReadString(); break;
                case 2: ability_id = _input.ReadString(); break;
                case 3: colour = _input.ReadString(); break;
                case 4: title = _input.ReadString(); break;
                case 5: desc = _input.ReadString(); break;
                case 6: uiImage_id = _input.ReadString(); break;
                case 7: detailText = _input.ReadString(); break;
                case 8: displayDamages = (DamageInfo[])_input.ReadObjects(typeof(DamageInfo)); break;
                case 9: displayDurations = _input.ReadFloats(); break;
                case 100: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
                default: _input.Skip(); break;
            }
        }
        
        /// <summary>
        /// Null arrays and empty strings are not written, and a reader then keeps the field
        /// initialisers; displayDurations goes to key 9 as it stands, whatever its length.
        /// </summary>
        public override void Write(ProtoOutput _output)
        {
            if (!string.IsNullOrEmpty(id)) _output.Write(1, id);
            if (!string.IsNullOrEmpty(ability_id)) _output.Write(2, ability_id);
            if (!string.IsNullOrEmpty(colour)) _output.Write(3, colour);
            if (title != string.Empty) _output.Write(4, title);
            if (desc != string.Empty) _output.Write(5, desc);
            if (!string.IsNullOrEmpty(uiImage_id)) _output.Write(6, uiImage_id);
            if (detailText != string.Empty) _output.Write(7, detailText);
            if (displayDamages != null) _output.Write(8, displayDamages);
            _output.Write(9, displayDurations);
            if (extensions != null) _output.Write(100, extensions);
        }
    }
}
