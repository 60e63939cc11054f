/*
 * Config records that travel through a keyed binary stream. ReadKey decodes one field per numeric
 * key and skips unknown keys. Write encodes the fields and leaves out any that equal their
 * initializer, so a reader starting from a fresh object gets the same value back. Fields ending in
 * _id hold references that lazy properties resolve through GetDb<GameConfig>() and cache.
 * ClientContext and ContestConfigTemplate choose their concrete subtype in ReadAndCreate by
 * peeking for a subtype key, rewinding, then reading the whole message. Each ClientContext subtype
 * keeps its own fields in a nested message under its tag, and a per-instance _wbase flag marks
 * which level ReadKey and Write are on.
 */
using System.ComponentModel;
using valvivex;

namespace com.torvinex.wolf.config
{
    /// <summary>
    /// Adjusts a cast through a tag, two multipliers and two id lists, which are resolved into
    /// effect and troop templates on first access. Keys 4 and 5 have no case in ReadKey and are
    /// skipped if present.
    /// </summary>
    public class CastModifier : ValvivexItem
    {
        /// <summary>
        /// Caches for the two resolved arrays. Null means not resolved yet, or the last lookup
        /// returned null.
        /// </summary>
        private EffectTemplate[] _troopSpawnPassiveEffects = null;
        
        private TroopTemplate[] _overrideSpawnTroops = null;
        
        /// <summary>
        /// Empty string is the default. Write omits a null or empty tag, so both read back as
        /// empty.
        /// </summary>
        [DefaultValue("")]
        public string tag = string.Empty;
        
        /// <summary>
        /// 1 is the neutral value. Write skips the field at exactly 1f, and the reader's
        /// initializer restores it.
        /// </summary>
        [DefaultValue(1f)]
        public float damageMultiplier = 1f;
        
        [DefaultValue(1f)]
        public float effectTimeMultiplier = 1f;
        
        /// <summary>
        /// Raw ids that feed troopSpawnPassiveEffects. Write always emits this array, even when it
        /// is empty.
        /// </summary>
        public string[] troopSpawnPassiveEffects_id = new string[0];
        
        public string[] overrideSpawnTroops_id = new string[0];
        
        public CastModifier() : 
            base(null)
        {
        }
        
        public CastModifier(ValvivexRoot root) : 
            base(root)
        {
        }

        /// <summary>
        /// JsonIgnore keeps the resolved array out of JSON, leaving the id array as the stored
        /// form.
        /// </summary>
        [JsonFx.Json.JsonIgnore]
        public EffectTemplate[] troopSpawnPassiveEffects
        {
            get
            {
                // Resolves only while the cache is null. Edits to troopSpawnPassiveEffects_id
                // after the first non-null lookup are therefore not seen, and a null result is
                // fetched again on every access.
                if ((this._troopSpawnPassiveEffects == null))
                {
                    // The whole id array is resolved in one call on the GameConfig returned by
                    // GetDb.
                    this._troopSpawnPassiveEffects = this.GetDb<GameConfig>().GetEffectsList(this.troopSpawnPassiveEffects_id);
                }
                return this._troopSpawnPassiveEffects;
            }
        }
        
        [JsonFx.Json.JsonIgnore]
        public TroopTemplate[] overrideSpawnTroops
        {
            get
            {
                // Same null-check caching as troopSpawnPassiveEffects, applied to
                // overrideSpawnTroops_id.
                if ((this._overrideSpawnTroops == null))
                {
                    this._overrideSpawnTroops = this.GetDb<GameConfig>().GetTroopsList(this.overrideSpawnTroops_id);
                }
                return this._overrideSpawnTroops;
            }
        }

        /// <summary>
        /// Called once per field key, and the key numbers must match those used in Write. Keys
        /// without a case go to Skip, so the stream stays aligned on the next field.
        /// </summary>
        override protected void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    this.tag = _input.ReadString();
                    break;
                case 2:
                    this.damageMultiplier = _input.ReadFloat();
                    break;
                case 3:
                    this.effectTimeMultiplier = _input.ReadFloat();
                    break;
                // The list read here replaces the current array rather than adding to it.
                case 6:
                    this.troopSpawnPassiveEffects_id = _input.ReadStrings();
                    break;
                case 7:
                    this.overrideSpawnTroops_id = _input.ReadStrings();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }
        
        /// <summary>
        /// Emits fields in key order. Scalars are left out when they hold their default, so only
        /// non-default values take space and the reader restores the rest from the initializers.
        /// </summary>
        override public void Write(ProtoOutput _output)
        {
            if ((string.IsNullOrEmpty(this.tag) == false))
            {
                _output.Write(1, this.tag);
            }
            // The comparison is exact: 1.0001f is written, 1f is not.
            if ((this.damageMultiplier != 1f))
            {
                _output.Write(2, this.damageMultiplier);
            }
            if ((this.effectTimeMultiplier != 1f))
            {
                _output.Write(3, this.effectTimeMultiplier);
            }
            // Arrays 6 and 7 are written with no default check, unlike the scalars above.
            _output.Write(6, this.troopSpawnPassiveEffects_id);
            _output.Write(7, this.overrideSpawnTroops_id);
        }
    }
    
    /// <summary>
    /// Character record holding display strings, references to portrait prefabs, an animation and a
    /// faction, a portrait height, and free-form key/value extensions under key 1000.
    /// </summary>
    public class CharacterTemplate : ValvivexItem
    {
        /// <summary>
        /// Caches for the four lazy references below. Each one is refreshed only when
        /// _IsPropertyDirty returns true for it and its id.
        /// </summary>
        private UnityAsset _portrait3DPrefab = null;
        
        private TroopAnimationTemplate _animation = null;
        
        private FactionConfig _faction = null;
        
        private UnityAsset _portrait3DPrefabLow = null;
        
        [DefaultValue("")]
        public string id = string.Empty;
        
        [DefaultValue("")]
        public string name = string.Empty;
        
        [DefaultValue("")]
        public string portrait3DPrefab_id = string.Empty;
        
        [DefaultValue("")]
        public string animation_id = string.Empty;
        
        [DefaultValue("")]
        public string faction_id = string.Empty;
        
        [DefaultValue("")]
        public string portrait3DPrefabLow_id = string.Empty;
        
        /// <summary>
        /// 0 is the default, and Write omits the field at exactly 0f.
        /// </summary>
        [DefaultValue(0f)]
        public float portraitHeight = 0f;
        
        /// <summary>
        /// Extension pairs travel under the high key 1000, apart from the numbered fields 1 to 7.
        /// </summary>
        public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];
        
        public CharacterTemplate() : 
            base(null)
        {
        }
        
        public CharacterTemplate(ValvivexRoot root) : 
            base(root)
        {
        }

        /// <summary>
        /// JsonIgnore keeps the resolved asset out of JSON, and portrait3DPrefab_id carries the
        /// reference.
        /// </summary>
        [JsonFx.Json.JsonIgnore]
        public UnityAsset portrait3DPrefab
        {
            get
            {
                // Unlike CastModifier's null check, this passes both the cached value and the
                // current id to _IsPropertyDirty. It looks the id up only when that returns true,
                // and otherwise returns the cached asset as is.
                if ((this._IsPropertyDirty(this._portrait3DPrefab, this.portrait3DPrefab_id) == true))
                {
                    this._portrait3DPrefab = this.GetDb<GameConfig>().GetUnityAssetById(this.portrait3DPrefab_id);
                }
                return this._portrait3DPrefab;
            }
        }
        
        [JsonFx.Json.JsonIgnore]
        public TroopAnimationTemplate animation
        {
            get
            {
                // Same pattern as portrait3DPrefab, resolved through GetTroopAnimationById.
                if ((this._IsPropertyDirty(this._animation, this.animation_id) == true))
                {
                    this._animation = this.GetDb<GameConfig>().GetTroopAnimationById(this.animation_id);
                }
                return this._animation;
            }
        }
        
        [JsonFx.Json.JsonIgnore]
        public FactionConfig faction
        {
            get
            {
                // Same pattern, resolved through GetFactionConfigById from faction_id.
                if ((this._IsPropertyDirty(this._faction, this.faction_id) == true))
                {
                    this._faction = this.GetDb<GameConfig>().GetFactionConfigById(this.faction_id);
                }
                return this._faction;
            }
        }
        
        [JsonFx.Json.JsonIgnore]
        public UnityAsset portrait3DPrefabLow
        {
            get
            {
                // Uses the same GetUnityAssetById lookup as portrait3DPrefab, but with its own id
                // and its own cache.
                if ((this._IsPropertyDirty(this._portrait3DPrefabLow, this.portrait3DPrefabLow_id) == true))
                {
                    this._portrait3DPrefabLow = this.GetDb<GameConfig>().GetUnityAssetById(this.portrait3DPrefabLow_id);
                }
                return this._portrait3DPrefabLow;
            }
        }

        /// <summary>
        /// Keys 1 to 7 map to the scalar fields in declaration order and 1000 maps to extensions.
        /// Any other key is skipped.
        /// </summary>
        override protected void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    this.id = _input.ReadString();
                    break;
                case 2:
                    this.name = _input.ReadString();
                    break;
                case 3:
                    this.portrait3DPrefab_id = _input.ReadString();
                    break;
                case 4:
                    this.animation_id = _input.ReadString();
                    break;
                case 5:
                    this.faction_id = _input.ReadString();
                    break;
                case 6:
                    this.portrait3DPrefabLow_id = _input.ReadString();
                    break;
                case 7:
                    this.portraitHeight = _input.ReadFloat();
                    break;
                case 1000:
                    // ReadObjects receives the element type, and its result is cast to the array
                    // type, so the elements it produces must be StringKeyStringValuePair.
                    this.extensions = ((StringKeyStringValuePair[])(_input.ReadObjects(typeof(StringKeyStringValuePair))));
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }
        
        override public void Write(ProtoOutput _output)
        {
            if ((string.IsNullOrEmpty(this.id) == false))
            {
                _output.Write(1, this.id);
            }
            // name is compared to string.Empty only, so just an exact empty string is left out.
            // The id fields around it use IsNullOrEmpty instead.
            if ((this.name != string.Empty))
            {
                _output.Write(2, this.name);
            }
            if ((string.IsNullOrEmpty(this.portrait3DPrefab_id) == false))
            {
                _output.Write(3, this.portrait3DPrefab_id);
            }
            if ((string.IsNullOrEmpty(this.animation_id) == false))
            {
                _output.Write(4, this.animation_id);
            }
            if ((string.IsNullOrEmpty(this.faction_id) == false))
            {
                _output.Write(5, this.faction_id);
            }
            if ((string.IsNullOrEmpty(this.portrait3DPrefabLow_id) == false))
            {
                _output.Write(6, this.portrait3DPrefabLow_id);
            }
            // The comparison is exact: only 0f itself is omitted.
            if ((this.portraitHeight != 0f))
            {
                _output.Write(7, this.portraitHeight);
            }
            // Extensions are written whenever the array exists, including an empty one. Only null
            // is left out.
            if ((this.extensions != null))
            {
                _output.Write(1000, this.extensions);
            }
        }
    }
    
    /// <summary>
    /// Chest contents: a list of resource assets under key 3 and a boost asset reference under key
    /// 4. Keys 1 and 2 have no case and are skipped.
    /// </summary>
    public class ChestContentConfig : ValvivexItem
    {
        private UnityAsset _boostAsset = null;
        
        public ResourceAsset[] resourceAssets = new ResourceAsset[0];
        
        [DefaultValue("")]
        public string boostAsset_id = string.Empty;
        
        public ChestContentConfig() : 
            base(null)
        {
        }
        
        public ChestContentConfig(ValvivexRoot root) : 
            base(root)
        {
        }

        [JsonFx.Json.JsonIgnore]
        public UnityAsset boostAsset
        {
            get
            {
                // Looked up through GetUnityAssetById when _IsPropertyDirty returns true for the
                // cache and boostAsset_id.
                if ((this._IsPropertyDirty(this._boostAsset, this.boostAsset_id) == true))
                {
                    this._boostAsset = this.GetDb<GameConfig>().GetUnityAssetById(this.boostAsset_id);
                }
                return this._boostAsset;
            }
        }

        override protected void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 3:
                    this.resourceAssets = ((ResourceAsset[])(_input.ReadObjects(typeof(ResourceAsset))));
                    break;
                case 4:
                    this.boostAsset_id = _input.ReadString();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }
        
        override public void Write(ProtoOutput _output)
        {
            // A non-null resourceAssets array is always written, whether empty or not.
            if ((this.resourceAssets != null))
            {
                _output.Write(3, this.resourceAssets);
            }
            if ((string.IsNullOrEmpty(this.boostAsset_id) == false))
            {
                _output.Write(4, this.boostAsset_id);
            }
        }
    }
    
    /// <summary>
    /// Client-side chest record: ids, display text, a chest string, a frequency, a supply drop
    /// flag, and extensions under key 10. Key 9 has no case and is skipped.
    /// </summary>
    public class ClientChestTemplate : ValvivexItem
    {
        private UnityAsset _icon = null;
        
        private ScalingSprite _uiImage = null;
        
        [DefaultValue("")]
        public string id = string.Empty;
        
        [DefaultValue("")]
        public string icon_id = string.Empty;
        
        [DefaultValue("")]
        public string name = string.Empty;
        
        [DefaultValue("")]
        public string descr = string.Empty;
        
        /// <summary>
        /// Stored as a plain string with no lazy resolver, unlike the _id fields.
        /// </summary>
        [DefaultValue("")]
        public string chest = string.Empty;
        
        [DefaultValue("")]
        public string uiImage_id = string.Empty;
        
        /// <summary>
        /// Common is the default and is not written. The enum travels as its unsigned integer
        /// value.
        /// </summary>
        [DefaultValue(ChestFrequency.Common)]
        public ChestFrequency chestFrequency = ChestFrequency.Common;
        
        [DefaultValue(false)]
        public bool supplyDrop = false;
        
        public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];
        
        public ClientChestTemplate() : 
            base(null)
        {
        }
        
        public ClientChestTemplate(ValvivexRoot root) : 
            base(root)
        {
        }

        [JsonFx.Json.JsonIgnore]
        public UnityAsset icon
        {
            get
            {
                if ((this._IsPropertyDirty(this._icon, this.icon_id) == true))
                {
                    this._icon = this.GetDb<GameConfig>().GetUnityAssetById(this.icon_id);
                }
                return this._icon;
            }
        }
        
        [JsonFx.Json.JsonIgnore]
        public ScalingSprite uiImage
        {
            get
            {
                if ((this._IsPropertyDirty(this._uiImage, this.uiImage_id) == true))
                {
                    this._uiImage = this.GetDb<GameConfig>().GetScalingSpriteById(this.uiImage_id);
                }
                return this._uiImage;
            }
        }

        override protected void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    this.id = _input.ReadString();
                    break;
                case 2:
                    this.icon_id = _input.ReadString();
                    break;
                case 3:
                    this.name = _input.ReadString();
                    break;
                case 4:
                    this.descr = _input.ReadString();
                    break;
                case 5:
                    this.chest = _input.ReadString();
                    break;
                case 6:
                    this.uiImage_id = _input.ReadString();
                    break;
                case 7:
                    // The unsigned value is cast straight to ChestFrequency, so a number with no
                    // named member still becomes an enum value.
                    this.chestFrequency = ((ChestFrequency)(_input.ReadUint()));
                    break;
                case 8:
                    this.supplyDrop = _input.ReadBool();
                    break;
                case 10:
                    this.extensions = ((StringKeyStringValuePair[])(_input.ReadObjects(typeof(StringKeyStringValuePair))));
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }
        
        override public void Write(ProtoOutput _output)
        {
            if ((string.IsNullOrEmpty(this.id) == false))
            {
                _output.Write(1, this.id);
            }
            if ((string.IsNullOrEmpty(this.icon_id) == false))
            {
                _output.Write(2, this.icon_id);
            }
            // name and descr are compared to string.Empty directly, so only an exact empty string
            // is omitted, while the id-style fields use IsNullOrEmpty.
            if ((this.name != string.Empty))
            {
                _output.Write(3, this.name);
            }
            if ((this.descr != string.Empty))
            {
                _output.Write(4, this.descr);
            }
            if ((string.IsNullOrEmpty(this.chest) == false))
            {
                _output.Write(5, this.chest);
            }
            if ((string.IsNullOrEmpty(this.uiImage_id) == false))
            {
                _output.Write(6, this.uiImage_id);
            }
            if ((this.chestFrequency != ChestFrequency.Common))
            {
                // Cast to uint to match the ReadUint call on the reading side.
                _output.Write(7, ((uint)(this.chestFrequency)));
            }
            // Only true is written; false comes back from the initializer.
            if ((this.supplyDrop != false))
            {
                _output.Write(8, this.supplyDrop);
            }
            if ((this.extensions != null))
            {
                _output.Write(10, this.extensions);
            }
        }
    }

    /// <summary>
    /// Base of the client contexts, with no fields of its own. Each key names a subtype whose
    /// fields sit in a nested message, and ReadAndCreate uses the first such key to pick the
    /// concrete class.
    /// </summary>
    public class ClientContext : ValvivexItem, DerivedValvivexItem
    {
        public ClientContext() : 
            base(null)
        {
        }
        
        public ClientContext(ValvivexRoot root) : 
            base(root)
        {
        }

        /// <summary>
        /// For each subtype key, the nested message is read with this same object as the target
        /// rather than a new one. Keys 3 and 10 have no case and are skipped like unknown keys.
        /// </summary>
        override protected void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    _input.ReadObject(this);
                    break;
                case 2:
                    _input.ReadObject(this);
                    break;
                case 4:
                    _input.ReadObject(this);
                    break;
                case 5:
                    _input.ReadObject(this);
                    break;
                case 6:
                    _input.ReadObject(this);
                    break;
                case 7:
                    _input.ReadObject(this);
                    break;
                case 8:
                    _input.ReadObject(this);
                    break;
                case 9:
                    _input.ReadObject(this);
                    break;
                case 11:
                    _input.ReadObject(this);
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }
        
        /// <summary>
        /// Picks the runtime type before reading. A checkpoint marks the start, headers are scanned
        /// until one names a subtype, then the stream is rewound and the whole message is read into
        /// the new object, so the subtype sees its own key again in ReadKey. Example: keys 3 then 7
        /// skip 3, stop at 7, build AllianceMapContext, and re-read both keys. The new keyword
        /// hides the inherited ReadAndCreate, so this version runs only through this static type or
        /// its subtypes.
        /// </summary>
        new static public ClientContext ReadAndCreate(ProtoInput _input)
        {
            ProtoInput.CheckpointItem _checkpoint = _input.StartCheckPoint();
            ClientContext _result = null;
            // The loop stops at the first recognized subtype key, so if several are present the
            // earliest one decides the type.
            while ((_result == null))
            {
                int _key = _input.ReadFieldHeader();
                // A header of 0 ends the scan because the message holds no further keys.
                if ((_key == 0))
                {
                    break;
                }
                switch (_key)
                {
                    case 1:
                        _result = new MyCanvasContext();
                        break;
                    case 2:
                        _result = new InShopContext();
                        break;
                    case 4:
                        _result = new DialogTypeContext();
                        break;
                    case 5:
                        _result = new InBattleContext();
                        break;
                    case 6:
                        _result = new PreWorldLoadContext();
                        break;
                    case 7:
                        _result = new AllianceMapContext();
                        break;
                    case 8:
                        _result = new WarMapContext();
                        break;
                    case 9:
                        _result = new WorldMapContext();
                        break;
                    case 11:
                        _result = new CampaignMapContext();
                        break;
                    // Non-subtype keys are skipped so the scan can reach later headers.
                    default:
                        _input.Skip();
                        break;
                }
            }
            // No subtype key was found, so the result falls back to a plain ClientContext.
            if ((_result == null))
            {
                _result = new ClientContext();
            }
            // The rewind is required because the scan consumed the subtype key and skipped
            // everything before it. Without it, those fields would never reach the result.
            _input.RestoreCheckpoint(_checkpoint);
            _input.ReadObject(_result);
            return _result;
        }
        
        /// <summary>
        /// Empty because the base has no fields; each subtype writes its nested message itself.
        /// </summary>
        override public void Write(ProtoOutput _output)
        {
        }
    }
    
    /// <summary>
    /// Alliance map context stored under key 7, holding a throne room open state and a throne room
    /// role reference inside the nested message.
    /// </summary>
    public class AllianceMapContext : ClientContext
    {
        /// <summary>
        /// False is the default and is not written.
        /// </summary>
        [DefaultValue(BooleanOrDontCare.False)]
        public BooleanOrDontCare throneRoomOpen = BooleanOrDontCare.False;
        
        private AllianceRole _throneRoomRole = null;
        
        [DefaultValue("")]
        public string throneRoomRole_id = string.Empty;
        
        /// <summary>
        /// The parameterless constructor chains to ClientContext(), which gives a null root.
        /// </summary>
        public AllianceMapContext()
        {
        }
        
        public AllianceMapContext(ValvivexRoot root) : 
                base(root)
        {
        }

        [JsonFx.Json.JsonIgnore]
        public AllianceRole throneRoomRole
        {
            get
            {
                if ((this._IsPropertyDirty(this._throneRoomRole, this.throneRoomRole_id) == true))
                {
                    this._throneRoomRole = this.GetDb<GameConfig>().GetAllianceRoleConfigById(this.throneRoomRole_id);
                }
                return this._throneRoomRole;
            }
        }

        /// <summary>
        /// True only while the nested message under key 7 is being read or written. ReadKey and
        /// Write use it to tell the nested fields apart from the outer subtype keys, and it is
        /// reset after each nested call, so it is false between operations.
        /// </summary>
        private bool _wbase = false;
                
        override protected void ReadKey(int _key, ProtoInput _input)
        {
            // Inside the nested message, key 1 means throneRoomOpen and key 2 means the role id,
            // even though key 1 selects MyCanvasContext at the outer level. Other nested keys fall
            // through to the base handling.
            if (this._wbase)
            {
                switch (_key)
                {
                    case 1:
                        this.throneRoomOpen = ((BooleanOrDontCare)(_input.ReadUint()));
                        break;
                    case 2:
                        this.throneRoomRole_id = _input.ReadString();
                        break;
                    default:
                        base.ReadKey(_key, _input);
                        break;
                }
            }
            else if ((_key == 7))
            {
                // This is the object's own tag at the outer level. The flag is raised so the
                // nested message is decoded by the branch above, then lowered so later outer keys
                // go to the base again.
                this._wbase = true;
                _input.ReadObject(this);
                this._wbase = false;
            }
            else
            {
                // Other outer keys get the base handling for subtype keys, or are skipped.
                base.ReadKey(_key, _input);
            }
        }
        
        /// <summary>
        /// Two-level write. At the outer level the base fields are written (none for
        /// ClientContext), then this object is written as a nested item under key 7 with the flag
        /// raised. If that nested write calls back into Write, the raised flag sends it to the else
        /// branch, which emits the own fields instead of nesting again.
        /// </summary>
        override public void Write(ProtoOutput _output)
        {
            if ((this._wbase == false))
            {
                base.Write(_output);
                this._wbase = true;
                _output.Write(7, this);
                this._wbase = false;
            }
            else
            {
                // Inside the nested message, defaults are left out just as at the top level.
                if ((this.throneRoomOpen != BooleanOrDontCare.False))
                {
                    _output.Write(1, ((uint)(this.throneRoomOpen)));
                }
                if ((string.IsNullOrEmpty(this.throneRoomRole_id) == false))
                {
                    _output.Write(2, this.throneRoomRole_id);
                }
            }
        }
    }
    
    /// <summary>
    /// War map context under key 8. It has no fields of its own, so the nested message only marks
    /// the type.
    /// </summary>
    public class WarMapContext : ClientContext
    {
        public WarMapContext()
        {
        }
        
        public WarMapContext(ValvivexRoot root) : 
                base(root)
        {
        }

        private bool _wbase = false;
                
        /// <summary>
        /// Inside the nested message every key goes to the base handling, because there are no own
        /// fields to match.
        /// </summary>
        override protected void ReadKey(int _key, ProtoInput _input)
        {
            if (this._wbase)
            {
                switch (_key)
                {
                    default:
                        base.ReadKey(_key, _input);
                        break;
                }
            }
            else if ((_key == 8))
            {
                this._wbase = true;
                _input.ReadObject(this);
                this._wbase = false;
            }
            else
            {
                base.ReadKey(_key, _input);
            }
        }
        
        /// <summary>
        /// With the flag raised there is nothing to write, so the nested item under key 8 is empty.
        /// Its presence alone lets ReadAndCreate choose WarMapContext.
        /// </summary>
        override public void Write(ProtoOutput _output)
        {
            if ((this._wbase == false))
            {
                base.Write(_output);
                this._wbase = true;
                _output.Write(8, this);
                this._wbase = false;
            }
        }
    }
    
    /// <summary>
    /// World map context under key 9, built like WarMapContext with no own fields.
    /// </summary>
    public class WorldMapContext : ClientContext
    {
        public WorldMapContext()
        {
        }
        
        public WorldMapContext(ValvivexRoot root) : 
                base(root)
        {
        }

        private bool _wbase = false;
                
        override protected void ReadKey(int _key, ProtoInput _input)
        {
            if (this._wbase)
            {
                switch (_key)
                {
                    default:
                        base.ReadKey(_key, _input);
                        break;
                }
            }
            else if ((_key == 9))
            {
                this._wbase = true;
                _input.ReadObject(this);
                this._wbase = false;
            }
            else
            {
                base.ReadKey(_key, _input);
            }
        }
        
        /// <summary>
        /// Writes an empty nested item under key 9 that only marks the type.
        /// </summary>
        override public void Write(ProtoOutput _output)
        {
            if ((this._wbase == false))
            {
                base.Write(_output);
                this._wbase = true;
                _output.Write(9, this);
                this._wbase = false;
            }
        }
    }
    
    /// <summary>
    /// Canvas context under key 1, with edit mode, a building selector, a selection state and a tab
    /// index inside the nested message.
    /// </summary>
    public class MyCanvasContext : ClientContext
    {
        [DefaultValue(false)]
        public bool editMode = false;
        
        /// <summary>
        /// Nested object whose default is null; a null selector is not written.
        /// </summary>
        [DefaultValue(null)]
        public BuildingSelector buildingSelectedTest = null;
        
        [DefaultValue(BooleanOrDontCare.False)]
        public BooleanOrDontCare selected = BooleanOrDontCare.False;
        
        /// <summary>
        /// Read with ReadIntZ and written with WriteZ, and reading and writing must keep using that
        /// matching pair.
        /// </summary>
        [DefaultValue(0)]
        public int contextTab = 0;
        
        public MyCanvasContext()
        {
        }
        
        public MyCanvasContext(ValvivexRoot root) : 
                base(root)
        {
        }

        private bool _wbase = false;
                
        /// <summary>
        /// The outer tag and the first nested field share the number 1, so the flag decides the
        /// meaning. With the flag down, key 1 opens the nested message; with it up, key 1 is
        /// editMode.
        /// </summary>
        override protected void ReadKey(int _key, ProtoInput _input)
        {
            if (this._wbase)
            {
                switch (_key)
                {
                    case 1:
                        this.editMode = _input.ReadBool();
                        break;
                    case 2:
                        // The nested BuildingSelector is read by type and then cast.
                        this.buildingSelectedTest = ((BuildingSelector)(_input.ReadObject(typeof(BuildingSelector))));
                        break;
                    case 3:
                        this.selected = ((BooleanOrDontCare)(_input.ReadUint()));
                        break;
                    case 4:
                        this.contextTab = _input.ReadIntZ();
                        break;
                    default:
                        base.ReadKey(_key, _input);
                        break;
                }
            }
            else if ((_key == 1))
            {
                this._wbase = true;
                _input.ReadObject(this);
                this._wbase = false;
            }
            else
            {
                base.ReadKey(_key, _input);
            }
        }
        
        /// <summary>
        /// Same two-level write as AllianceMapContext, nesting under key 1. Inside, the four fields
        /// are emitted only when they differ from their defaults.
        /// </summary>
        override public void Write(ProtoOutput _output)
        {
            if ((this._wbase == false))
            {
                base.Write(_output);
                this._wbase = true;
                _output.Write(1, this);
                this._wbase = false;
            }
            else
            {
                if ((this.editMode != false))
                {
                    _output.Write(1, this.editMode);
                }
                if ((this.buildingSelectedTest != null))
                {
                    _output.Write(2, this.buildingSelectedTest);
                }
                if ((this.selected != BooleanOrDontCare.False))
                {
                    _output.Write(3, ((uint)(this.selected)));
                }
                // 0 is the default and is left out; any other value, negative ones included, goes
                // through WriteZ.
                if ((this.contextTab != 0))
                {
                    _output.WriteZ(4, this.contextTab);
                }
            }
        }
    }
    
    /// <summary>
    /// Battle context under key 5, holding a battle stage and a dragging state as unsigned enum
    /// values inside the nested message.
    /// </summary>
    public class InBattleContext : ClientContext
    {
        /// <summary>
        /// NotStarted and AnyDraggingState are the defaults that Write leaves out.
        /// </summary>
        [DefaultValue(BattleDirectorStage.NotStarted)]
        public BattleDirectorStage inBattleStage = BattleDirectorStage.NotStarted;
        
        [DefaultValue(BattleDraggingState.AnyDraggingState)]
        public BattleDraggingState draggingDeploy = BattleDraggingState.AnyDraggingState;
        
        public InBattleContext()
        {
        }
        
        public InBattleContext(ValvivexRoot root) : 
                base(root)
        {
        }

        private bool _wbase = false;
                
        /// <summary>
        /// Nested keys 1 and 2 are the stage and the dragging state, and the outer key 5 opens the
        /// nested message.
        /// </summary>
        override protected void ReadKey(int _key, ProtoInput _input)
        {
            if (this._wbase)
            {
                switch (_key)
                {
                    case 1:
                        this.inBattleStage = ((BattleDirectorStage)(_input.ReadUint()));
                        break;
                    case 2:
                        this.draggingDeploy = ((BattleDraggingState)(_input.ReadUint()));
                        break;
                    default:
                        base.ReadKey(_key, _input);
                        break;
                }
            }
            else if ((_key == 5))
            {
                this._wbase = true;
                _input.ReadObject(this);
                this._wbase = false;
            }
            else
            {
                base.ReadKey(_key, _input);
            }
        }
        
        override public void Write(ProtoOutput _output)
        {
            if ((this._wbase == false))
            {
                base.Write(_output);
                this._wbase = true;
                _output.Write(5, this);
                this._wbase = false;
            }
            else
            {
                if ((this.inBattleStage != BattleDirectorStage.NotStarted))
                {
                    _output.Write(1, ((uint)(this.inBattleStage)));
                }
                if ((this.draggingDeploy != BattleDraggingState.AnyDraggingState))
                {
                    _output.Write(2, ((uint)(this.draggingDeploy)));
                }
            }
        }
    }
    
    /// <summary>
    /// Shop context under key 2, holding a shop category reference in the nested message.
    /// </summary>
    public class InShopContext : ClientContext
    {
        private ShopCategory _inShopCategory = null;
        
        [DefaultValue("")]
        public string inShopCategory_id = string.Empty;
        
        public InShopContext()
        {
        }
        
        public InShopContext(ValvivexRoot root) : 
                base(root)
        {
        }

        [JsonFx.Json.JsonIgnore]
        public ShopCategory inShopCategory
        {
            get
            {
                // Looked up through GetShopCategoryById when _IsPropertyDirty returns true for the
                // cache and inShopCategory_id.
                if ((this._IsPropertyDirty(this._inShopCategory, this.inShopCategory_id) == true))
                {
                    this._inShopCategory = this.GetDb<GameConfig>().GetShopCategoryById(this.inShopCategory_id);
                }
                return this._inShopCategory;
            }
        }

        private bool _wbase = false;
                
        override protected void ReadKey(int _key, ProtoInput _input)
        {
            if (this._wbase)
            {
                switch (_key)
                {
                    case 1:
                        this.inShopCategory_id = _input.ReadString();
                        break;
                    default:
                        base.ReadKey(_key, _input);
                        break;
                }
            }
            else if ((_key == 2))
            {
                this._wbase = true;
                _input.ReadObject(this);
                this._wbase = false;
            }
            else
            {
                base.ReadKey(_key, _input);
            }
        }
        
        override public void Write(ProtoOutput _output)
        {
            if ((this._wbase == false))
            {
                base.Write(_output);
                this._wbase = true;
                _output.Write(2, this);
                this._wbase = false;
            }
            else
            {
                if ((string.IsNullOrEmpty(this.inShopCategory_id) == false))
                {
                    _output.Write(1, this.inShopCategory_id);
                }
            }
        }
    }
    
    /// <summary>
    /// Campaign map context under key 11: a campaign reference plus current and selected level
    /// strings, which stay plain strings with no lookup.
    /// </summary>
    public class CampaignMapContext : ClientContext
    {
        private CampaignGroup _campaign = null;
        
        [DefaultValue("")]
        public string campaign_id = string.Empty;
        
        [DefaultValue("")]
        public string currentLevel = string.Empty;
        
        [DefaultValue("")]
        public string selectedLevel = string.Empty;
        
        public CampaignMapContext()
        {
        }
        
        public CampaignMapContext(ValvivexRoot root) : 
                base(root)
        {
        }

        [JsonFx.Json.JsonIgnore]
        public CampaignGroup campaign
        {
            get
            {
                // Looked up through GetCampaignGroupById when _IsPropertyDirty returns true for
                // the cache and campaign_id.
                if ((this._IsPropertyDirty(this._campaign, this.campaign_id) == true))
                {
                    this._campaign = this.GetDb<GameConfig>().GetCampaignGroupById(this.campaign_id);
                }
                return this._campaign;
            }
        }

        private bool _wbase = false;
                
        /// <summary>
        /// Nested keys 1 to 3 are the campaign id, current level and selected level, and the outer
        /// key 11 opens the nested message.
        /// </summary>
        override protected void ReadKey(int _key, ProtoInput _input)
        {
            if (this._wbase)
            {
                switch (_key)
                {
                    case 1:
                        this.campaign_id = _input.ReadString();
                        break;
                    case 2:
                        this.currentLevel = _input.ReadString();
                        break;
                    case 3:
                        this.selectedLevel = _input.ReadString();
                        break;
                    default:
                        base.ReadKey(_key, _input);
                        break;
                }
            }
            else if ((_key == 11))
            {
                this._wbase = true;
                _input.ReadObject(this);
                this._wbase = false;
            }
            else
            {
                base.ReadKey(_key, _input);
            }
        }
        
        /// <summary>
        /// Each of the three strings is omitted when it is null or empty.
        /// </summary>
        override public void Write(ProtoOutput _output)
        {
            if ((this._wbase == false))
            {
                base.Write(_output);
                this._wbase = true;
                _output.Write(11, this);
                this._wbase = false;
            }
            else
            {
                if ((string.IsNullOrEmpty(this.campaign_id) == false))
                {
                    _output.Write(1, this.campaign_id);
                }
                if ((string.IsNullOrEmpty(this.currentLevel) == false))
                {
                    _output.Write(2, this.currentLevel);
                }
                if ((string.IsNullOrEmpty(this.selectedLevel) == false))
                {
                    _output.Write(3, this.selectedLevel);
                }
            }
        }
    }
    
    /// <summary>
    /// Pre-world-load context under key 6 holding a world type. UnknownWorldType is the default and
    /// is not written.
    /// </summary>
    public class PreWorldLoadContext : ClientContext
    {
        [DefaultValue(WorldType.UnknownWorldType)]
        public WorldType worldType = WorldType.UnknownWorldType;
        
        public PreWorldLoadContext()
        {
        }
        
        public PreWorldLoadContext(ValvivexRoot root) : 
                base(root)
        {
        }

        private bool _wbase = false;
                
        /// <summary>
        /// Nested key 1 is the world type, read as unsigned and cast to WorldType.
        /// </summary>
        override protected void ReadKey(int _key, ProtoInput _input)
        {
            if (this._wbase)
            {
                switch (_key)
                {
                    case 1:
                        this.worldType = ((WorldType)(_input.ReadUint()));
                        break;
                    default:
                        base.ReadKey(_key, _input);
                        break;
                }
            }
            else if ((_key == 6))
            {
                this._wbase = true;
                _input.ReadObject(this);
                this._wbase = false;
            }
            else
            {
                base.ReadKey(_key, _input);
            }
        }
        
        override public void Write(ProtoOutput _output)
        {
            if ((this._wbase == false))
            {
                base.Write(_output);
                this._wbase = true;
                _output.Write(6, this);
                this._wbase = false;
            }
            else
            {
                if ((this.worldType != WorldType.UnknownWorldType))
                {
                    _output.Write(1, ((uint)(this.worldType)));
                }
            }
        }
    }
    
    /// <summary>
    /// Dialog context under key 4, with a dialog class name and a content string in the nested
    /// message.
    /// </summary>
    public class DialogTypeContext : ClientContext
    {
        [DefaultValue("")]
        public string dialogClass = string.Empty;
        
        [DefaultValue("")]
        public string content = string.Empty;
        
        public DialogTypeContext()
        {
        }
        
        public DialogTypeContext(ValvivexRoot root) : 
                base(root)
        {
        }

        private bool _wbase = false;
                
        /// <summary>
        /// Nested keys 1 and 2 are dialogClass and content. At the outer level, only key 4 opens
        /// the nested message.
        /// </summary>
        override protected void ReadKey(int _key, ProtoInput _input)
        {
            if (this._wbase)
            {
                switch (_key)
                {
                    case 1:
                        this.dialogClass = _input.ReadString();
                        break;
                    case 2:
                        this.content = _input.ReadString();
                        break;
                    default:
                        base.ReadKey(_key, _input);
                        break;
                }
            }
            else if ((_key == 4))
            {
                this._wbase = true;
                _input.ReadObject(this);
                this._wbase = false;
            }
            else
            {
                base.ReadKey(_key, _input);
            }
        }
        
        override public void Write(ProtoOutput _output)
        {
            if ((this._wbase == false))
            {
                base.Write(_output);
                this._wbase = true;
                _output.Write(4, this);
                this._wbase = false;
            }
            else
            {
                if ((string.IsNullOrEmpty(this.dialogClass) == false))
                {
                    _output.Write(1, this.dialogClass);
                }
                if ((string.IsNullOrEmpty(this.content) == false))
                {
                    _output.Write(2, this.content);
                }
            }
        }
    }
    
    /// <summary>
    /// Feature switch record: id, separate enabled flags for debug and non-debug, a requirement
    /// reference, and extensions under key 100.
    /// </summary>
    public class ClientFeatureTemplate : ValvivexItem
    {
        private RequirementTemplate _requirement = null;
        
        /// <summary>
        /// Has no DefaultValue attribute, and Write emits it even when it is empty.
        /// </summary>
        public string id = string.Empty;
        
        [DefaultValue(false)]
        public bool enabledNonDebug = false;
        
        [DefaultValue(false)]
        public bool enabledDebug = false;
        
        [DefaultValue("")]
        public string requirement_id = string.Empty;
        
        public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];
        
        public ClientFeatureTemplate() : 
            base(null)
        {
        }
        
        public ClientFeatureTemplate(ValvivexRoot root) : 
            base(root)
        {
        }

        [JsonFx.Json.JsonIgnore]
        public RequirementTemplate requirement
        {
            get
            {
                // Looked up through GetRequirementById when _IsPropertyDirty returns true for the
                // cache and requirement_id.
                if ((this._IsPropertyDirty(this._requirement, this.requirement_id) == true))
                {
                    this._requirement = this.GetDb<GameConfig>().GetRequirementById(this.requirement_id);
                }
                return this._requirement;
            }
        }

        override protected void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    this.id = _input.ReadString();
                    break;
                case 2:
                    this.enabledNonDebug = _input.ReadBool();
                    break;
                case 3:
                    this.enabledDebug = _input.ReadBool();
                    break;
                case 4:
                    this.requirement_id = _input.ReadString();
                    break;
                case 100:
                    this.extensions = ((StringKeyStringValuePair[])(_input.ReadObjects(typeof(StringKeyStringValuePair))));
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }
        
        override public void Write(ProtoOutput _output)
        {
            // id is written unconditionally, unlike the other fields, so an empty id still
            // produces key 1.
            _output.Write(1, this.id);
            if ((this.enabledNonDebug != false))
            {
                _output.Write(2, this.enabledNonDebug);
            }
            if ((this.enabledDebug != false))
            {
                _output.Write(3, this.enabledDebug);
            }
            if ((string.IsNullOrEmpty(this.requirement_id) == false))
            {
                _output.Write(4, this.requirement_id);
            }
            if ((this.extensions != null))
            {
                _output.Write(100, this.extensions);
            }
        }
    }
    
    /// <summary>
    /// Base of the contest configs. Its own fields are id and extensions under keys 1 and 2, and
    /// keys 4 to 7 each name a subtype whose data sits in a nested message.
    /// </summary>
    public class ContestConfigTemplate : ValvivexItem, DerivedValvivexItem
    {
        [DefaultValue("")]
        public string id = string.Empty;
        
        public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];
        
        public ContestConfigTemplate() : 
            base(null)
        {
        }
        
        public ContestConfigTemplate(ValvivexRoot root) : 
            base(root)
        {
        }

        /// <summary>
        /// Keys 1 and 2 fill the base fields. For keys 4 to 7, the nested message is read with this
        /// same object as the target.
        /// </summary>
        override protected void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    this.id = _input.ReadString();
                    break;
                case 2:
                    this.extensions = ((StringKeyStringValuePair[])(_input.ReadObjects(typeof(StringKeyStringValuePair))));
                    break;
                case 4:
                    _input.ReadObject(this);
                    break;
                case 5:
                    _input.ReadObject(this);
                    break;
                case 6:
                    _input.ReadObject(this);
                    break;
                case 7:
                    _input.ReadObject(this);
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }
        
        /// <summary>
        /// Same peek, rewind and read scheme as ClientContext.ReadAndCreate. Example: headers 1, 2,
        /// then 6 skip id and extensions, stop at 6 and build KingdomLeagueConfig, which reads all
        /// three keys after the rewind.
        /// </summary>
        new static public ContestConfigTemplate ReadAndCreate(ProtoInput _input)
        {
            ProtoInput.CheckpointItem _checkpoint = _input.StartCheckPoint();
            ContestConfigTemplate _result = null;
            while ((_result == null))
            {
                int _key = _input.ReadFieldHeader();
                if ((_key == 0))
                {
                    break;
                }
                switch (_key)
                {
                    case 4:
                        _result = new PersonalTournamentConfig();
                        break;
                    case 5:
                        _result = new AllianceWarConfig();
                        break;
                    case 6:
                        _result = new KingdomLeagueConfig();
                        break;
                    case 7:
                        _result = new EliteModeConfig();
                        break;
                    // Base fields 1 and 2 land here during the scan and are skipped; they are read
                    // properly after the rewind.
                    default:
                        _input.Skip();
                        break;
                }
            }
            // Without a subtype key, the result is a plain ContestConfigTemplate.
            if ((_result == null))
            {
                _result = new ContestConfigTemplate();
            }
            _input.RestoreCheckpoint(_checkpoint);
            _input.ReadObject(_result);
            return _result;
        }
        
        /// <summary>
        /// Writes only the base fields; no subtype key or nested message is emitted here.
        /// </summary>
        override public void Write(ProtoOutput _output)
        {
            if ((string.IsNullOrEmpty(this.id) == false))
            {
                _output.Write(1, this.id);
            }
            if ((this.extensions != null))
            {
                _output.Write(2, this.extensions);
            }
        }
    }
}
