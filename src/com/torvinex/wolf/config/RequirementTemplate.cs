/*
 * Reads and writes a family of requirement records in a protobuf-style stream through the valvivex
 * ProtoInput and ProtoOutput types. The base type holds an id and key/value extensions. Each
 * subtype is marked by one field number in the base message (4 for castle level, 36 for troops,
 * and so on), and that field's payload is a nested message with only the subtype's own fields.
 * ReadAndCreate scans ahead for the first such number to pick the concrete class, rewinds, and
 * then reads the whole message into the new instance. Each subtype uses a private _wbase flag in
 * ReadKey and Write to tell the outer base message from its own nested one, because nested field
 * numbers reuse 1, 2 and up.
 */
using UnityEngine;
using System.Linq;

using valvivex;
using JsonFx.Json;


namespace com.torvinex.wolf.config
{
    /// <summary>
    /// Base of the requirement hierarchy, and the type used when a message names no subtype. Its
    /// own message keeps id in field 1 and extensions in field 2; each other field number it
    /// recognises marks the nested message of one subtype.
    /// </summary>
    public class RequirementTemplate : ValvivexItem, DerivedValvivexItem 
    {
        #region ProtoBuf Fields
        
        /// <summary>
        /// Written only when non-empty, so an empty id and a missing field 1 read back the same.
        /// </summary>
        [System.ComponentModel.DefaultValueAttribute("")]
        public string id = string.Empty;
        /// <summary>
        /// Starts as an empty array rather than null. Write emits it whenever it is not null, so
        /// only a null array is left out of the output.
        /// </summary>
        public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[ 0 ];
        #endregion
    
        #region Constructors / Clone
        /// <summary>
        /// Parameterless constructor passing a null root to the base item. The parameterless
        /// constructors of the subtypes chain to this one, so every instance ReadAndCreate builds
        /// starts with a null root.
        /// </summary>
        public RequirementTemplate() : base( null ) {}
        /// <summary>
        /// Subtype constructors that take a root forward it here unchanged.
        /// </summary>
        public RequirementTemplate( ValvivexRoot root ): base( root ) {}
        #endregion
        
        #region protobuf read and write functions
        /// <summary>
        /// Handles one field of the base message. Fields 1 and 2 fill id and extensions. Each
        /// listed subtype number reads its nested payload back into this same object through
        /// ReadObject(this), so the nested keys come back into ReadKey. In a plain
        /// RequirementTemplate, nested keys 1 and 2 therefore land on id and extensions. Subtypes
        /// catch their own number before it gets here.
        /// </summary>
        protected override void ReadKey( int _key, ProtoInput _input ) 
        {
            switch ( _key )
            {
                case 1:
                    id = _input.ReadString();
                    break;
                case 2:
                    extensions = (StringKeyStringValuePair[])_input.ReadObjects( typeof(StringKeyStringValuePair) );
                    break;
                // When a subtype instance meets another subtype's number, its own ReadKey still
                // sees each nested key, but with _wbase false, so those keys are read as base
                // fields. Example: a TroopRequirement given field 4 reads nested key 1 into id.
                case 4:
                    _input.ReadObject( this );
                    break;
                case 5:
                    _input.ReadObject( this );
                    break;
                case 6:
                    _input.ReadObject( this );
                    break;
                case 7:
                    _input.ReadObject( this );
                    break;
                case 8:
                    _input.ReadObject( this );
                    break;
                case 9:
                    _input.ReadObject( this );
                    break;
                case 10:
                    _input.ReadObject( this );
                    break;
                case 11:
                    _input.ReadObject( this );
                    break;
                case 12:
                    _input.ReadObject( this );
                    break;
                case 13:
                    _input.ReadObject( this );
                    break;
                case 14:
                    _input.ReadObject( this );
                    break;
                case 15:
                    _input.ReadObject( this );
                    break;
                case 16:
                    _input.ReadObject( this );
                    break;
                case 17:
                    _input.ReadObject( this );
                    break;
                case 18:
                    _input.ReadObject( this );
                    break;
                case 19:
                    _input.ReadObject( this );
                    break;
                case 21:
                    _input.ReadObject( this );
                    break;
                case 22:
                    _input.ReadObject( this );
                    break;
                case 24:
                    _input.ReadObject( this );
                    break;
                case 25:
                    _input.ReadObject( this );
                    break;
                case 28:
                    _input.ReadObject( this );
                    break;
                case 29:
                    _input.ReadObject( this );
                    break;
                case 30:
                    _input.ReadObject( this );
                    break;
                case 31:
                    _input.ReadObject( this );
                    break;
                case 32:
                    _input.ReadObject( this );
                    break;
                case 33:
                    _input.ReadObject( this );
                    break;
                case 34:
                    _input.ReadObject( this );
                    break;
                case 35:
                    _input.ReadObject( this );
                    break;
                case 36:
                    _input.ReadObject( this );
                    break;
                case 37:
                    _input.ReadObject( this );
                    break;
                case 38:
                    _input.ReadObject( this );
                    break;
                case 39:
                    _input.ReadObject( this );
                    break;
                // Unlisted numbers, such as 3, 20, 23, 26, 27 or anything above 39, are skipped,
                // so the rest of the message can still be read.
                default:
                    _input.Skip();
                    break;
            }
        }
        
        /// <summary>
        /// Creates the right concrete type for a message and fills it. The first pass only looks at
        /// field headers: fields that name no subtype are skipped, and the first one that does sets
        /// the class. Example: a message with field 1 (id) and then field 36 skips the id, stops at
        /// 36 and creates a TroopRequirement. The stream is then rewound and read in full, so the
        /// skipped id is still filled in. Declared new, so it hides rather than overrides a base
        /// ReadAndCreate.
        /// </summary>
        public static new RequirementTemplate ReadAndCreate( ProtoInput _input ) 
        {
            // Marks the start of the message so the scan below can be undone.
            ProtoInput.CheckpointItem cp = _input.StartCheckPoint();
            RequirementTemplate ret = null;
            // Loops until a subtype is chosen; the break on a zero header is the only other exit.
            while ( ret == null )
            {
                int _tag = _input.ReadFieldHeader();
                // A zero header ends the scan, which happens when the message has no subtype field
                // at all.
                if( _tag == 0) break;
                
                // These numbers must match the subtype cases in ReadKey and the number each
                // subtype passes in its Write; adding a subtype means keeping all three in step.
                switch ( _tag )
                {
                    case 4:
                        ret = new CastleLevelRequirement();
                        break;
                    case 5:
                        ret = new ResourceRequirement();
                        break;
                    case 6:
                        ret = new RequirementCombinator();
                        break;
                    case 7:
                        ret = new AllianceRoleRequirement();
                        break;
                    case 8:
                        ret = new AllianceProjectRequirement();
                        break;
                    case 9:
                        ret = new AllianceLevelRequirement();
                        break;
                    case 10:
                        ret = new SwitchRequirement();
                        break;
                    case 11:
                        ret = new ContextRequirement();
                        break;
                    case 12:
                        ret = new BuildingRequirement();
                        break;
                    case 13:
                        ret = new WorldVariableRequirement();
                        break;
                    case 14:
                        ret = new ProfileRequirement();
                        break;
                    case 15:
                        ret = new AllianceMembersRequirement();
                        break;
                    case 16:
                        ret = new ContestRequirement();
                        break;
                    case 17:
                        ret = new ManaRequirement();
                        break;
                    case 18:
                        ret = new AllianceLeagueLevelRequirement();
                        break;
                    case 19:
                        ret = new PlayerLeagueLevelRequirement();
                        break;
                    case 21:
                        ret = new StatRequirement();
                        break;
                    case 22:
                        ret = new FreeBuilderRequirement();
                        break;
                    case 24:
                        ret = new TutorialGroupRequirement();
                        break;
                    case 25:
                        ret = new GlobalRequirement();
                        break;
                    case 28:
                        ret = new PerkModifierRequirement();
                        break;
                    case 29:
                        ret = new QuestStateRequirement();
                        break;
                    case 30:
                        ret = new BattleBoostRequirement();
                        break;
                    case 31:
                        ret = new BattleInactiveRequirement();
                        break;
                    case 32:
                        ret = new DateTimeRequirement();
                        break;
                    case 33:
                        ret = new FactionRequirement();
                        break;
                    case 34:
                        ret = new PlayerLevelRequirement();
                        break;
                    case 35:
                        ret = new CampaignCompleteRequirement();
                        break;
                    case 36:
                        ret = new TroopRequirement();
                        break;
                    case 37:
                        ret = new StatByTimeRequirement();
                        break;
                    case 38:
                        ret = new WorldTroopRequirement();
                        break;
                    case 39:
                        ret = new ChestRequirement();
                        break;
                    // Skipping moves past the field's value, so the next ReadFieldHeader lands on
                    // the next field and not inside this one.
                    default:
                        _input.Skip();
                        break;
                }
            }
            
            // With no subtype field found, the message is read as a bare RequirementTemplate.
            if ( ret == null) ret = new RequirementTemplate();
            
            // The scan has used up the subtype header and any fields before it. Without rewinding,
            // ReadObject would start partway through the message and miss those fields.
            _input.RestoreCheckpoint( cp );
            // ReadKey is virtual, so ret's own override gets each field, and the concrete type can
            // catch its subtype number.
            _input.ReadObject( ret );
            return ret;
        }
        
        /// <summary>
        /// Writes only the base fields. Subtypes call this first from their outer Write and then
        /// add their nested message, so id and extensions come before the subtype field in the
        /// output.
        /// </summary>
        public override void Write( ProtoOutput _output )
        {
            if (!string.IsNullOrEmpty(id)) _output.Write( 1, id );
            if (extensions != null) _output.Write( 2, extensions );
        }
    
        
        #endregion
    }
    
    /// <summary>
    /// Subtype under field 14 of the base message; its nested message carries three
    /// BooleanOrDontCare flags in fields 1 to 3.
    /// </summary>
    public class ProfileRequirement : RequirementTemplate 
    {
        #region ProtoBuf Fields
        
        /// <summary>
        /// Each flag defaults to False and is written only when it differs, so a False flag and a
        /// missing field read back the same.
        /// </summary>
        [System.ComponentModel.DefaultValueAttribute(BooleanOrDontCare.False)]
        public BooleanOrDontCare hasName = BooleanOrDontCare.False;
        [System.ComponentModel.DefaultValueAttribute(BooleanOrDontCare.False)]
        public BooleanOrDontCare hasFlag = BooleanOrDontCare.False;
        [System.ComponentModel.DefaultValueAttribute(BooleanOrDontCare.False)]
        public BooleanOrDontCare hasAlliance = BooleanOrDontCare.False;
        #endregion
    
        #region Constructors / Clone
        public ProfileRequirement() {}
        public ProfileRequirement( ValvivexRoot root ): base( root ) {}
        #endregion
        
        #region protobuf read and write functions
        /// <summary>
        /// True only while this object's nested field 14 message is being read or written. It tells
        /// ReadKey and Write which level's numbers apply, since nested 1 to 3 would otherwise clash
        /// with id and extensions. It is set just before the nested call and cleared right after
        /// it.
        /// </summary>
        bool _wbase = false;
        /// <summary>
        /// At the outer level, field 14 switches to nested mode and reads its payload into this
        /// object, and other fields go to the base. In nested mode keys 1 to 3 set the flags and
        /// any other key falls back to the base reader. Example: base message [field 1, field 14
        /// {field 2}] sets id from the outer 1, then hasFlag from the nested 2 instead of
        /// extensions.
        /// </summary>
        protected override void ReadKey( int _key, ProtoInput _input ) 
        {
            if (_wbase) {
                switch ( _key )
                {
                    case 1:
                        // Read as unsigned, then cast through int to the enum; Write casts the
                        // enum back to uint, which keeps the two sides in step.
                        hasName = (BooleanOrDontCare)(int)_input.ReadUint();
                        break;
                    case 2:
                        hasFlag = (BooleanOrDontCare)(int)_input.ReadUint();
                        break;
                    case 3:
                        hasAlliance = (BooleanOrDontCare)(int)_input.ReadUint();
                        break;
                    default:
                        base.ReadKey(_key, _input);
                        break;
                }
            } else if (_key == 14) {
                _wbase = true;
                _input.ReadObject( this );
                _wbase = false;
            } else base.ReadKey(_key, _input);
        }
        
        /// <summary>
        /// The outer call writes the base fields and then writes this object as field 14. That
        /// nested write comes back into this Write with _wbase true and so emits only the three
        /// flags. Clearing the flag afterwards lets the next top-level Write start at the outer
        /// level again.
        /// </summary>
        public override void Write( ProtoOutput _output )
        {
            if (!_wbase) {
                base.Write(_output);
                _wbase = true;
                _output.Write( 14, this );
                _wbase = false;
            } else {
                // Only flags that are not False are written, matching the field initializers the
                // reader falls back on.
                if (hasName != BooleanOrDontCare.False) _output.Write( 1, (uint)hasName );
                if (hasFlag != BooleanOrDontCare.False) _output.Write( 2, (uint)hasFlag );
                if (hasAlliance != BooleanOrDontCare.False) _output.Write( 3, (uint)hasAlliance );
            }
        }
    
        
        #endregion
    }
    
    /// <summary>
    /// Subtype under field 30 with no fields of its own, so the presence of field 30 in the base
    /// message is its whole content.
    /// </summary>
    public class BattleBoostRequirement : RequirementTemplate 
    {
    
        #region Constructors / Clone
        public BattleBoostRequirement() {}
        public BattleBoostRequirement( ValvivexRoot root ): base( root ) {}
        #endregion
        
        #region protobuf read and write functions
        bool _wbase = false;
        /// <summary>
        /// In nested mode every key falls back to the base reader, so a key 1 or 2 inside the field
        /// 30 payload sets id or extensions.
        /// </summary>
        protected override void ReadKey( int _key, ProtoInput _input ) 
        {
            if (_wbase) {
                switch ( _key )
                {
                    default: base.ReadKey(_key, _input);
                        break;
                }
            } else if (_key == 30) {
                _wbase = true;
                _input.ReadObject( this );
                _wbase = false;
            } else base.ReadKey(_key, _input);
        }
        
        /// <summary>
        /// Writes the base fields and then field 30 wrapping this object; the nested pass, with
        /// _wbase true, adds no fields.
        /// </summary>
        public override void Write( ProtoOutput _output )
        {
            if (!_wbase) {
                base.Write(_output);
                _wbase = true;
                _output.Write( 30, this );
                _wbase = false;
            }
        }
    
        
        #endregion
    }
    
    /// <summary>
    /// Subtype under field 36. Its nested message holds three IntRange limits and three string ids
    /// that name troop data in GameConfig.
    /// </summary>
    public class TroopRequirement : RequirementTemplate 
    {
        #region ProtoBuf Fields
        
        /// <summary>
        /// Null means no range is set; it is written only when set.
        /// </summary>
        [System.ComponentModel.DefaultValueAttribute(null)]
        public IntRange quantityRequired = null;
        
        /// <summary>
        /// Cache for troopIdentityRequired, filled from troopIdentityRequired_id on demand and not
        /// serialized itself.
        /// </summary>
        TroopIdentityTemplate _troopIdentityRequired = null;
        [System.ComponentModel.DefaultValueAttribute("")]
        public string troopIdentityRequired_id = string.Empty;
        /// <summary>
        /// The resolved object is kept out of JSON and only the id string is serialized. The
        /// property has no setter, so changing the requirement means changing the id.
        /// </summary>
        [JsonIgnore]
        public TroopIdentityTemplate troopIdentityRequired
        {
            get 
            {
                // Looks the object up again only when _IsPropertyDirty reports the cache stale for
                // the current id; otherwise the cached object is returned with no lookup.
                if (_IsPropertyDirty(_troopIdentityRequired, troopIdentityRequired_id))
                {
                    _troopIdentityRequired = GetDb<GameConfig>().GetTroopIdentityById(troopIdentityRequired_id);
                }
                return _troopIdentityRequired;
            }
        }
        
        TroopClass _troopClassRequired = null;
        [System.ComponentModel.DefaultValueAttribute("")]
        public string troopClassRequired_id = string.Empty;
        [JsonIgnore]
        public TroopClass troopClassRequired
        {
            get 
            {
                // Same lazy lookup as troopIdentityRequired, keyed on troopClassRequired_id.
                if (_IsPropertyDirty(_troopClassRequired, troopClassRequired_id))
                {
                    _troopClassRequired = GetDb<GameConfig>().GetTroopClasseById(troopClassRequired_id);
                }
                return _troopClassRequired;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(null)]
        public IntRange levelRangeRequired = null;
        
        [System.ComponentModel.DefaultValueAttribute(null)]
        public IntRange rarityStarRequired = null;
        
        TroopUpgradePath _specificTroopRequired = null;
        [System.ComponentModel.DefaultValueAttribute("")]
        public string specificTroopRequired_id = string.Empty;
        [JsonIgnore]
        public TroopUpgradePath specificTroopRequired
        {
            get 
            {
                // Same lazy lookup, keyed on specificTroopRequired_id and resolved through
                // GetTroopUpgradePathById.
                if (_IsPropertyDirty(_specificTroopRequired, specificTroopRequired_id))
                {
                    _specificTroopRequired = GetDb<GameConfig>().GetTroopUpgradePathById(specificTroopRequired_id);
                }
                return _specificTroopRequired;
            }
        }
        #endregion
    
        #region Constructors / Clone
        public TroopRequirement() {}
        public TroopRequirement( ValvivexRoot root ): base( root ) {}
        #endregion
        
        #region protobuf read and write functions
        /// <summary>
        /// Same two-level scheme as ProfileRequirement, with 36 as the subtype number.
        /// </summary>
        bool _wbase = false;
        protected override void ReadKey( int _key, ProtoInput _input ) 
        {
            if (_wbase) {
                switch ( _key )
                {
                    case 1:
                        // Each IntRange is read as a nested object of that type.
                        quantityRequired = (IntRange)_input.ReadObject( typeof(IntRange) );
                        break;
                    case 3:
                        troopIdentityRequired_id = _input.ReadString();
                        break;
                    case 4:
                        troopClassRequired_id = _input.ReadString();
                        break;
                    case 5:
                        levelRangeRequired = (IntRange)_input.ReadObject( typeof(IntRange) );
                        break;
                    case 6:
                        rarityStarRequired = (IntRange)_input.ReadObject( typeof(IntRange) );
                        break;
                    case 7:
                        specificTroopRequired_id = _input.ReadString();
                        break;
                    // Nested key 2 has no case here, so like any unlisted key it goes to the base
                    // reader, where 2 means extensions.
                    default:
                        base.ReadKey(_key, _input);
                        break;
                }
            } else if (_key == 36) {
                _wbase = true;
                _input.ReadObject( this );
                _wbase = false;
            } else base.ReadKey(_key, _input);
        }
        
        public override void Write( ProtoOutput _output )
        {
            if (!_wbase) {
                base.Write(_output);
                _wbase = true;
                _output.Write( 36, this );
                _wbase = false;
            } else {
                // Each field is written only when set, so null ranges and empty ids are left out.
                if (quantityRequired != null) _output.Write( 1, quantityRequired );
                if (!string.IsNullOrEmpty(troopIdentityRequired_id)) _output.Write( 3, troopIdentityRequired_id );
                if (!string.IsNullOrEmpty(troopClassRequired_id)) _output.Write( 4, troopClassRequired_id );
                if (levelRangeRequired != null) _output.Write( 5, levelRangeRequired );
                if (rarityStarRequired != null) _output.Write( 6, rarityStarRequired );
                if (!string.IsNullOrEmpty(specificTroopRequired_id)) _output.Write( 7, specificTroopRequired_id );
            }
        }
    
        
        #endregion
    }
    
    /// <summary>
    /// Subtype under field 38 with a quantity range and an attacker flag.
    /// </summary>
    public class WorldTroopRequirement : RequirementTemplate 
    {
        #region ProtoBuf Fields
        
        [System.ComponentModel.DefaultValueAttribute(null)]
        public IntRange quantityRequired = null;
        
        [System.ComponentModel.DefaultValueAttribute(BooleanOrDontCare.False)]
        public BooleanOrDontCare ownerIsAttacker = BooleanOrDontCare.False;
        #endregion
    
        #region Constructors / Clone
        public WorldTroopRequirement() {}
        public WorldTroopRequirement( ValvivexRoot root ): base( root ) {}
        #endregion
        
        #region protobuf read and write functions
        bool _wbase = false;
        protected override void ReadKey( int _key, ProtoInput _input ) 
        {
            if (_wbase) {
                switch ( _key )
                {
                    case 1:
                        quantityRequired = (IntRange)_input.ReadObject( typeof(IntRange) );
                        break;
                    case 2:
                        // Same uint-to-enum cast as ProfileRequirement; Write casts back to uint.
                        ownerIsAttacker = (BooleanOrDontCare)(int)_input.ReadUint();
                        break;
                    default:
                        base.ReadKey(_key, _input);
                        break;
                }
            } else if (_key == 38) {
                _wbase = true;
                _input.ReadObject( this );
                _wbase = false;
            } else base.ReadKey(_key, _input);
        }
        
        public override void Write( ProtoOutput _output )
        {
            if (!_wbase) {
                base.Write(_output);
                _wbase = true;
                _output.Write( 38, this );
                _wbase = false;
            } else {
                if (quantityRequired != null) _output.Write( 1, quantityRequired );
                // ownerIsAttacker is written only when not False, its initial value.
                if (ownerIsAttacker != BooleanOrDontCare.False) _output.Write( 2, (uint)ownerIsAttacker );
            }
        }
    
        
        #endregion
    }
    
    /// <summary>
    /// Subtype under field 11 holding a single ClientContext.
    /// </summary>
    public class ContextRequirement : RequirementTemplate 
    {
        #region ProtoBuf Fields
        
        [System.ComponentModel.DefaultValueAttribute(null)]
        public ClientContext context = null;
        #endregion
    
        #region Constructors / Clone
        public ContextRequirement() {}
        public ContextRequirement( ValvivexRoot root ): base( root ) {}
        #endregion
        
        #region protobuf read and write functions
        bool _wbase = false;
        protected override void ReadKey( int _key, ProtoInput _input ) 
        {
            if (_wbase) {
                switch ( _key )
                {
                    case 1:
                        // The context comes from ClientContext.ReadAndCreate, which returns the
                        // object to assign, instead of ReadObject with a fixed type.
                        context = ClientContext.ReadAndCreate(_input);
                        break;
                    default:
                        base.ReadKey(_key, _input);
                        break;
                }
            } else if (_key == 11) {
                _wbase = true;
                _input.ReadObject( this );
                _wbase = false;
            } else base.ReadKey(_key, _input);
        }
        
        public override void Write( ProtoOutput _output )
        {
            if (!_wbase) {
                base.Write(_output);
                _wbase = true;
                _output.Write( 11, this );
                _wbase = false;
            } else {
                // Left out when null, so a missing field 1 reads back as null.
                if (context != null) _output.Write( 1, context );
            }
        }
    
        
        #endregion
    }
    
    /// <summary>
    /// Subtype under field 34 with one minimum player level.
    /// </summary>
    public class PlayerLevelRequirement : RequirementTemplate 
    {
        #region ProtoBuf Fields
        
        [System.ComponentModel.DefaultValueAttribute((int) 0)]
        public int minPlayerLevel = 0;
        #endregion
    
        #region Constructors / Clone
        public PlayerLevelRequirement() {}
        public PlayerLevelRequirement( ValvivexRoot root ): base( root ) {}
        #endregion
        
        #region protobuf read and write functions
        bool _wbase = false;
        protected override void ReadKey( int _key, ProtoInput _input ) 
        {
            if (_wbase) {
                switch ( _key )
                {
                    case 1:
                        // Read with ReadIntZ to match the WriteZ in Write; the Z read and Z write
                        // must stay paired for this field.
                        minPlayerLevel = _input.ReadIntZ();
                        break;
                    default:
                        base.ReadKey(_key, _input);
                        break;
                }
            } else if (_key == 34) {
                _wbase = true;
                _input.ReadObject( this );
                _wbase = false;
            } else base.ReadKey(_key, _input);
        }
        
        public override void Write( ProtoOutput _output )
        {
            if (!_wbase) {
                base.Write(_output);
                _wbase = true;
                _output.Write( 34, this );
                _wbase = false;
            } else {
                // Zero is the initial value and is not written, so a level of 0 and a missing
                // field are the same on reading.
                if (minPlayerLevel != 0) _output.WriteZ( 1, minPlayerLevel );
            }
        }
    
        
        #endregion
    }
    
    /// <summary>
    /// Subtype under field 32 with two ulong bounds, each written only when non-zero.
    /// </summary>
    public class DateTimeRequirement : RequirementTemplate 
    {
        #region ProtoBuf Fields
        
        [System.ComponentModel.DefaultValueAttribute((ulong) 0)]
        public ulong startTime = 0;
        
        [System.ComponentModel.DefaultValueAttribute((ulong) 0)]
        public ulong endTime = 0;
        #endregion
    
        #region Constructors / Clone
        public DateTimeRequirement() {}
        public DateTimeRequirement( ValvivexRoot root ): base( root ) {}
        #endregion
        
        #region protobuf read and write functions
        bool _wbase = false;
        protected override void ReadKey( int _key, ProtoInput _input ) 
        {
            if (_wbase) {
                switch ( _key )
                {
                    case 1:
                        // Read with ReadUlong to match the ulong Write overload used for these
                        // fields.
                        startTime = _input.ReadUlong();
                        break;
                    case 2:
                        endTime = _input.ReadUlong();
                        break;
                    default:
                        base.ReadKey(_key, _input);
                        break;
                }
            } else if (_key == 32) {
                _wbase = true;
                _input.ReadObject( this );
                _wbase = false;
            } else base.ReadKey(_key, _input);
        }
        
        public override void Write( ProtoOutput _output )
        {
            if (!_wbase) {
                base.Write(_output);
                _wbase = true;
                _output.Write( 32, this );
                _wbase = false;
            } else {
                if (startTime != 0) _output.Write( 1, startTime );
                if (endTime != 0) _output.Write( 2, endTime );
            }
        }
    
        
        #endregion
    }
    
    /// <summary>
    /// Subtype under field 37: a PlayerStat id plus min, days and max integers, each written only
    /// when non-zero.
    /// </summary>
    public class StatByTimeRequirement : RequirementTemplate 
    {
        #region ProtoBuf Fields
        
        /// <summary>
        /// Cache for stat, resolved from stat_id through GameConfig whenever _IsPropertyDirty
        /// reports it stale.
        /// </summary>
        PlayerStat _stat = null;
        [System.ComponentModel.DefaultValueAttribute("")]
        public string stat_id = string.Empty;
        [JsonIgnore]
        public PlayerStat stat
        {
            get 
            {
                if (_IsPropertyDirty(_stat, stat_id))
                {
                    _stat = GetDb<GameConfig>().GetPlayerStatById(stat_id);
                }
                return _stat;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute((int) 0)]
        public int min = 0;
        
        [System.ComponentModel.DefaultValueAttribute((int) 0)]
        public int days = 0;
        
        [System.ComponentModel.DefaultValueAttribute((int) 0)]
        public int max = 0;
        #endregion
    
        #region Constructors / Clone
        public StatByTimeRequirement() {}
        public StatByTimeRequirement( ValvivexRoot root ): base( root ) {}
        #endregion
        
        #region protobuf read and write functions
        bool _wbase = false;
        protected override void ReadKey( int _key, ProtoInput _input ) 
        {
            if (_wbase) {
                switch ( _key )
                {
                    case 1:
                        stat_id = _input.ReadString();
                        break;
                    case 2:
                        // All three integers use the Z read, matching WriteZ in Write.
                        min = _input.ReadIntZ();
                        break;
                    case 3:
                        days = _input.ReadIntZ();
                        break;
                    case 4:
                        max = _input.ReadIntZ();
                        break;
                    default:
                        base.ReadKey(_key, _input);
                        break;
                }
            } else if (_key == 37) {
                _wbase = true;
                _input.ReadObject( this );
                _wbase = false;
            } else base.ReadKey(_key, _input);
        }
        
        public override void Write( ProtoOutput _output )
        {
            if (!_wbase) {
                base.Write(_output);
                _wbase = true;
                _output.Write( 37, this );
                _wbase = false;
            } else {
                if (!string.IsNullOrEmpty(stat_id)) _output.Write( 1, stat_id );
                // After a round trip, a zero min, days or max cannot be told apart from a missing
                // field.
                if (min != 0) _output.WriteZ( 2, min );
                if (days != 0) _output.WriteZ( 3, days );
                if (max != 0) _output.WriteZ( 4, max );
            }
        }
    
        
        #endregion
    }
    
    /// <summary>
    /// Subtype under field 21: a PlayerStat id and an unsigned value.
    /// </summary>
    public class StatRequirement : RequirementTemplate 
    {
        #region ProtoBuf Fields
        
        PlayerStat _stat = null;
        [System.ComponentModel.DefaultValueAttribute("")]
        public string stat_id = string.Empty;
        [JsonIgnore]
        public PlayerStat stat
        {
            get 
            {
                // Same lazy lookup as StatByTimeRequirement.stat, keyed on stat_id.
                if (_IsPropertyDirty(_stat, stat_id))
                {
                    _stat = GetDb<GameConfig>().GetPlayerStatById(stat_id);
                }
                return _stat;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute((uint) 0)]
        public uint value = 0;
        #endregion
    
        #region Constructors / Clone
        public StatRequirement() {}
        public StatRequirement( ValvivexRoot root ): base( root ) {}
        #endregion
        
        #region protobuf read and write functions
        bool _wbase = false;
        protected override void ReadKey( int _key, ProtoInput _input ) 
        {
            if (_wbase) {
                switch ( _key )
                {
                    case 1:
                        stat_id = _input.ReadString();
                        break;
                    case 2:
                        // value is unsigned and uses ReadUint, not the Z read used for the signed
                        // int fields in this file.
                        value = _input.ReadUint();
                        break;
                    default:
                        base.ReadKey(_key, _input);
                        break;
                }
            } else if (_key == 21) {
                _wbase = true;
                _input.ReadObject( this );
                _wbase = false;
            } else base.ReadKey(_key, _input);
        }
        
        public override void Write( ProtoOutput _output )
        {
            if (!_wbase) {
                base.Write(_output);
                _wbase = true;
                _output.Write( 21, this );
                _wbase = false;
            } else {
                if (!string.IsNullOrEmpty(stat_id)) _output.Write( 1, stat_id );
                // A value of 0 is left out, and the reader then keeps the initial 0.
                if (value != 0) _output.Write( 2, value );
            }
        }
    
        
        #endregion
    }
    
    /// <summary>
    /// Subtype under field 7 with a single role id, resolved through GetAllianceRoleConfigById.
    /// </summary>
    public class AllianceRoleRequirement : RequirementTemplate 
    {
        #region ProtoBuf Fields
        
        AllianceRole _role = null;
        [System.ComponentModel.DefaultValueAttribute("")]
        public string role_id = string.Empty;
        [JsonIgnore]
        public AllianceRole role
        {
            get 
            {
                // Looks the role up only when the cache is reported stale for role_id.
                if (_IsPropertyDirty(_role, role_id))
                {
                    _role = GetDb<GameConfig>().GetAllianceRoleConfigById(role_id);
                }
                return _role;
            }
        }
        #endregion
    
        #region Constructors / Clone
        public AllianceRoleRequirement() {}
        public AllianceRoleRequirement( ValvivexRoot root ): base( root ) {}
        #endregion
        
        #region protobuf read and write functions
        bool _wbase = false;
        protected override void ReadKey( int _key, ProtoInput _input ) 
        {
            if (_wbase) {
                switch ( _key )
                {
                    case 1:
                        role_id = _input.ReadString();
                        break;
                    default:
                        base.ReadKey(_key, _input);
                        break;
                }
            } else if (_key == 7) {
                _wbase = true;
                _input.ReadObject( this );
                _wbase = false;
            } else base.ReadKey(_key, _input);
        }
        
        public override void Write( ProtoOutput _output )
        {
            if (!_wbase) {
                base.Write(_output);
                _wbase = true;
                _output.Write( 7, this );
                _wbase = false;
            } else {
                if (!string.IsNullOrEmpty(role_id)) _output.Write( 1, role_id );
            }
        }
    
        
        #endregion
    }
    
    /// <summary>
    /// Subtype under field 10: a PlayerSwitch id and a bool value.
    /// </summary>
    public class SwitchRequirement : RequirementTemplate 
    {
        #region ProtoBuf Fields
        
        PlayerSwitch _switchId = null;
        [System.ComponentModel.DefaultValueAttribute("")]
        public string switchId_id = string.Empty;
        [JsonIgnore]
        public PlayerSwitch switchId
        {
            get 
            {
                // Same lazy lookup, resolved through GetPlayerSwitcheById.
                if (_IsPropertyDirty(_switchId, switchId_id))
                {
                    _switchId = GetDb<GameConfig>().GetPlayerSwitcheById(switchId_id);
                }
                return _switchId;
            }
        }
        
        /// <summary>
        /// Starts as true, unlike the other bools in this file. Write leaves out exactly this
        /// value, so the two must change together.
        /// </summary>
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool value = true;
        #endregion
    
        #region Constructors / Clone
        public SwitchRequirement() {}
        public SwitchRequirement( ValvivexRoot root ): base( root ) {}
        #endregion
        
        #region protobuf read and write functions
        bool _wbase = false;
        protected override void ReadKey( int _key, ProtoInput _input ) 
        {
            if (_wbase) {
                switch ( _key )
                {
                    case 1:
                        switchId_id = _input.ReadString();
                        break;
                    case 2:
                        // When field 2 is missing, value keeps its initial true.
                        value = _input.ReadBool();
                        break;
                    default:
                        base.ReadKey(_key, _input);
                        break;
                }
            } else if (_key == 10) {
                _wbase = true;
                _input.ReadObject( this );
                _wbase = false;
            } else base.ReadKey(_key, _input);
        }
        
        public override void Write( ProtoOutput _output )
        {
            if (!_wbase) {
                base.Write(_output);
                _wbase = true;
                _output.Write( 10, this );
                _wbase = false;
            } else {
                if (!string.IsNullOrEmpty(switchId_id)) _output.Write( 1, switchId_id );
                // Only false is written, and a true value comes back from the field initializer.
                // Example: value false writes field 2; value true writes nothing in the nested
                // message.
                if (!value) _output.Write( 2, value );
            }
        }
    
        
        #endregion
    }
    
    /// <summary>
    /// Subtype under field 4, the lowest subtype number, with one minimum castle level.
    /// </summary>
    public class CastleLevelRequirement : RequirementTemplate 
    {
        #region ProtoBuf Fields
        
        [System.ComponentModel.DefaultValueAttribute((int) 0)]
        public int minCastleLevel = 0;
        #endregion
    
        #region Constructors / Clone
        public CastleLevelRequirement() {}
        public CastleLevelRequirement( ValvivexRoot root ): base( root ) {}
        #endregion
        
        #region protobuf read and write functions
        bool _wbase = false;
        protected override void ReadKey( int _key, ProtoInput _input ) 
        {
            if (_wbase) {
                switch ( _key )
                {
                    case 1:
                        // Z read paired with the WriteZ in Write.
                        minCastleLevel = _input.ReadIntZ();
                        break;
                    default:
                        base.ReadKey(_key, _input);
                        break;
                }
            } else if (_key == 4) {
                _wbase = true;
                _input.ReadObject( this );
                _wbase = false;
            } else base.ReadKey(_key, _input);
        }
        
        public override void Write( ProtoOutput _output )
        {
            if (!_wbase) {
                base.Write(_output);
                _wbase = true;
                _output.Write( 4, this );
                _wbase = false;
            } else {
                // A level of 0 is not written.
                if (minCastleLevel != 0) _output.WriteZ( 1, minCastleLevel );
            }
        }
    
        
        #endregion
    }
    
    /// <summary>
    /// Subtype under field 24 with one tutorial group number.
    /// </summary>
    public class TutorialGroupRequirement : RequirementTemplate 
    {
        #region ProtoBuf Fields
        
        [System.ComponentModel.DefaultValueAttribute((int) 0)]
        public int tutorialGroup = 0;
        #endregion
    
        #region Constructors / Clone
        public TutorialGroupRequirement() {}
        public TutorialGroupRequirement( ValvivexRoot root ): base( root ) {}
        #endregion
        
        #region protobuf read and write functions
        bool _wbase = false;
        protected override void ReadKey( int _key, ProtoInput _input ) 
        {
            if (_wbase) {
                switch ( _key )
                {
                    case 1:
                        // Z read paired with WriteZ; a group of 0 is never written and reads back
                        // from the initializer.
                        tutorialGroup = _input.ReadIntZ();
                        break;
                    default:
                        base.ReadKey(_key, _input);
                        break;
                }
            } else if (_key == 24) {
                _wbase = true;
                _input.ReadObject( this );
                _wbase = false;
            } else base.ReadKey(_key, _input);
        }
        
        public override void Write( ProtoOutput _output )
        {
            if (!_wbase) {
                base.Write(_output);
                _wbase = true;
                _output.Write( 24, this );
                _wbase = false;
            } else {
                if (tutorialGroup != 0) _output.WriteZ( 1, tutorialGroup );
            }
        }
    
        
        #endregion
    }
    
    /// <summary>
    /// Subtype under field 25: a global name, a required value string and a containsAsTag flag.
    /// </summary>
    public class GlobalRequirement : RequirementTemplate 
    {
        #region ProtoBuf Fields
        
        [System.ComponentModel.DefaultValueAttribute("")]
        public string globalName = string.Empty;
        
        [System.ComponentModel.DefaultValueAttribute("")]
        public string requiredValue = string.Empty;
        
        /// <summary>
        /// Written only when true, because false is the initial value.
        /// </summary>
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool containsAsTag = false;
        #endregion
    
        #region Constructors / Clone
        public GlobalRequirement() {}
        public GlobalRequirement( ValvivexRoot root ): base( root ) {}
        #endregion
        
        #region protobuf read and write functions
        bool _wbase = false;
        protected override void ReadKey( int _key, ProtoInput _input ) 
        {
            if (_wbase) {
                switch ( _key )
                {
                    case 1:
                        globalName = _input.ReadString();
                        break;
                    case 2:
                        requiredValue = _input.ReadString();
                        break;
                    case 3:
                        // When field 3 is missing, containsAsTag keeps its initial false.
                        containsAsTag = _input.ReadBool();
                        break;
                    default:
                        base.ReadKey(_key, _input);
                        break;
                }
            } else if (_key == 25) {
                _wbase = true;
                _input.ReadObject( this );
                _wbase = false;
            } else base.ReadKey(_key, _input);
        }
        
        public override void Write( ProtoOutput _output )
        {
            if (!_wbase) {
                base.Write(_output);
                _wbase = true;
                _output.Write( 25, this );
                _wbase = false;
            } else {
                // Empty strings are left out and read back as string.Empty from the initializers.
                if (!string.IsNullOrEmpty(globalName)) _output.Write( 1, globalName );
                if (!string.IsNullOrEmpty(requiredValue)) _output.Write( 2, requiredValue );
                if (containsAsTag) _output.Write( 3, containsAsTag );
            }
        }
    
        
        #endregion
    }
    
    /// <summary>
    /// Subtype under field 9 with one minimum alliance level.
    /// </summary>
    public class AllianceLevelRequirement : RequirementTemplate 
    {
        #region ProtoBuf Fields
        
        [System.ComponentModel.DefaultValueAttribute((int) 0)]
        public int minAllianceLevel = 0;
        #endregion
    
        #region Constructors / Clone
        public AllianceLevelRequirement() {}
        public AllianceLevelRequirement( ValvivexRoot root ): base( root ) {}
        #endregion
        
        #region protobuf read and write functions
        bool _wbase = false;
        protected override void ReadKey( int _key, ProtoInput _input ) 
        {
            if (_wbase) {
                switch ( _key )
                {
                    case 1:
                        // Z read paired with the WriteZ in Write; 0 is not written.
                        minAllianceLevel = _input.ReadIntZ();
                        break;
                    default:
                        base.ReadKey(_key, _input);
                        break;
                }
            } else if (_key == 9) {
                _wbase = true;
                _input.ReadObject( this );
                _wbase = false;
            } else base.ReadKey(_key, _input);
        }
        
        public override void Write( ProtoOutput _output )
        {
            if (!_wbase) {
                base.Write(_output);
                _wbase = true;
                _output.Write( 9, this );
                _wbase = false;
            } else {
                if (minAllianceLevel != 0) _output.WriteZ( 1, minAllianceLevel );
            }
        }
    
        
        #endregion
    }
    
    /// <summary>
    /// Subtype under field 22 with a builder count whose default is 1, not 0.
    /// </summary>
    public class FreeBuilderRequirement : RequirementTemplate 
    {
        #region ProtoBuf Fields
        
        /// <summary>
        /// Write leaves out 1, so a count of 1 comes back from this initializer when reading.
        /// Changing the default without changing Write would change what a missing field 1 means.
        /// </summary>
        [System.ComponentModel.DefaultValueAttribute(1)]
        public uint numberOfBuilders = 1;
        #endregion
    
        #region Constructors / Clone
        public FreeBuilderRequirement() {}
        public FreeBuilderRequirement( ValvivexRoot root ): base( root ) {}
        #endregion
        
        #region protobuf read and write functions
        bool _wbase = false;
        protected override void ReadKey( int _key, ProtoInput _input ) 
        {
            if (_wbase) {
                switch ( _key )
                {
                    case 1:
                        numberOfBuilders = _input.ReadUint();
                        break;
                    default:
                        base.ReadKey(_key, _input);
                        break;
                }
            } else if (_key == 22) {
                _wbase = true;
                _input.ReadObject( this );
                _wbase = false;
            } else base.ReadKey(_key, _input);
        }
        
        public override void Write( ProtoOutput _output )
        {
            if (!_wbase) {
                base.Write(_output);
                _wbase = true;
                _output.Write( 22, this );
                _wbase = false;
            } else {
                // Example: a count of 1 writes nothing in the nested message, 2 writes field 1
                // with 2, and 0 is written because it differs from 1.
                if (numberOfBuilders != 1) _output.Write( 1, numberOfBuilders );
            }
        }
    
        
        #endregion
    }
}
