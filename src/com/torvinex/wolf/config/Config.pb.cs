/*
 * Holds game-configuration records that each read themselves from a keyed binary stream and write
 * themselves back to it. Every class derives from ValvivexItem. ReadKey is called once per key,
 * with the input positioned at that key's value; it stores the value in a field or calls Skip for
 * keys it does not know. Write emits the fields in ascending key order and leaves out values equal
 * to their defaults. References to other records are stored as string ids in the `_id` fields,
 * looked up on demand through GetDb<GameConfig>(), and cached in private fields. The JsonIgnore
 * attribute keeps those resolved objects out of JSON, so only the ids are serialized.
 */
namespace com.torvinex.wolf.config {

    /// <summary>
    /// Entity stats, costs, multipliers and attachment sockets, all held inline rather than by id,
    /// so nothing in this class calls the GameConfig lookups.
    /// </summary>
    public class EntityTemplate : valvivex.ValvivexItem {
        [global::System.ComponentModel.DefaultValueAttribute(((int)(0)))]
        public int hp = 0;

        [global::System.ComponentModel.DefaultValueAttribute(((int)(0)))]
        public int level = 0;

        [global::System.ComponentModel.DefaultValueAttribute(((int)(0)))]
        public int upgradeSecs = 0;

        /// <summary>
        /// The arrays start empty, not null. Because Write tests only for null, a freshly built
        /// template still writes keys 11, 14 and 111, each as an empty array.
        /// </summary>
        public com.torvinex.wolf.config.EntityStat[] stats = new com.torvinex.wolf.config.EntityStat[0];

        public Resource[] costs = new Resource[0];

        /// <summary>
        /// The default here is 1f rather than 0, and the attribute, the field initializer and the
        /// comparison in Write must all agree. For example, 1.5f is written under key 105, while 1f
        /// is left out, and on reading, the initializer restores 1f for the missing key.
        /// </summary>
        [global::System.ComponentModel.DefaultValueAttribute(1f)]
        public float damageMultiplier = 1f;

        [global::System.ComponentModel.DefaultValueAttribute(1f)]
        public float durationMultiplier = 1f;

        public com.torvinex.wolf.config.AttachmentSocketTemplate[] attachments = new com.torvinex.wolf.config.AttachmentSocketTemplate[0];

        /// <summary>
        /// Both constructors only pass the root on to ValvivexItem; the parameterless one passes
        /// null.
        /// </summary>
        public EntityTemplate()
                : base(null) {
        }

        public EntityTemplate(valvivex.ValvivexRoot root)
                : base(root) {
        }

        /// <summary>
        /// The key numbers are wire tags and must stay in step with Write. Unused numbers such as
        /// 2–4, 7–10 and 12–13 reach the default branch and are skipped, so data carrying those
        /// keys is read past rather than rejected. A key that appears twice leaves the last value
        /// read.
        /// </summary>
        protected override void ReadKey(int _key, valvivex.ProtoInput _input) {
            switch (_key) {
            case 1:
                // Integers are read with ReadIntZ to pair with WriteZ in Write. Changing one side
                // without the other would make the two sides disagree on the format of the value.
                hp = _input.ReadIntZ();
                break;
            case 5:
                level = _input.ReadIntZ();
                break;
            case 6:
                upgradeSecs = _input.ReadIntZ();
                break;
            case 11:
                // ReadObjects is given the element Type and its result is cast to that same array
                // type. The typeof argument and the cast must name the same class, or the cast
                // throws InvalidCastException.
                stats = ((com.torvinex.wolf.config.EntityStat[])(_input.ReadObjects(typeof(com.torvinex.wolf.config.EntityStat))));
                break;
            case 14:
                costs = ((Resource[])(_input.ReadObjects(typeof(Resource))));
                break;
            case 105:
                damageMultiplier = _input.ReadFloat();
                break;
            case 110:
                durationMultiplier = _input.ReadFloat();
                break;
            case 111:
                attachments = ((com.torvinex.wolf.config.AttachmentSocketTemplate[])(_input.ReadObjects(typeof(com.torvinex.wolf.config.AttachmentSocketTemplate))));
                break;

            // Skip consumes the unknown key's value so the next key starts at the right place.
            // Without it, the reader would lose its position for every key after an unknown one.
            default:
                _input.Skip();
                break;
            }
        }

        /// <summary>
        /// A field is written only when it differs from its initializer. Reading back such a stream
        /// leaves the initializer in place, so the round trip keeps the same values.
        /// </summary>
        public override void Write(valvivex.ProtoOutput _output) {
            if ((hp != 0)) {
                _output.WriteZ(1, hp);
            }
            if ((level != 0)) {
                _output.WriteZ(5, level);
            }
            if ((upgradeSecs != 0)) {
                _output.WriteZ(6, upgradeSecs);
            }
            if ((stats != null)) {
                _output.Write(11, stats);
            }
            if ((costs != null)) {
                _output.Write(14, costs);
            }
            // Exact float comparison: a value such as 0.99999994f counts as different from 1f and
            // is written.
            if ((damageMultiplier != 1f)) {
                _output.Write(105, damageMultiplier);
            }
            if ((durationMultiplier != 1f)) {
                _output.Write(110, durationMultiplier);
            }
            if ((attachments != null)) {
                _output.Write(111, attachments);
            }
        }
    }

    /// <summary>
    /// A named variant whose abilities and effects are stored as arrays of ids and resolved into
    /// template arrays only when a property is first read.
    /// </summary>
    public class EntityVariantTemplate : valvivex.ValvivexItem {
        /// <summary>
        /// These four caches stay null until the matching property getter runs, and nothing in this
        /// class sets them back to null.
        /// </summary>
        private com.torvinex.wolf.config.AbilityTemplate[] _abilities;
        private com.torvinex.wolf.config.AbilityTemplate[] _abilitiesOnDestroy;
        private com.torvinex.wolf.config.EffectTemplate[] _passiveEffects;
        private com.torvinex.wolf.config.AbilityTemplate[] _abilitiesProjectileWithinProximity;
        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string name = string.Empty;

        /// <summary>
        /// The id arrays are filled only by ReadStrings or by direct assignment; each one feeds
        /// exactly one lazy property below.
        /// </summary>
        public string[] abilities_id = new string[0];

        public string[] abilitiesOnDestroy_id = new string[0];

        public string[] passiveEffects_id = new string[0];

        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string viewName = string.Empty;

        public string[] abilitiesProjectileWithinProximity_id = new string[0];

        public EntityVariantTemplate()
                : base(null) {
        }

        public EntityVariantTemplate(valvivex.ValvivexRoot root)
                : base(root) {
        }

        /// <summary>
        /// On the first read the getter resolves abilities_id through GetAbilitiesList and stores
        /// the result. After that, the stored array is returned as is, so assigning abilities_id
        /// later does not change what this property returns.
        /// </summary>
        [JsonFx.Json.JsonIgnore()]
        public com.torvinex.wolf.config.AbilityTemplate[] abilities {
            get {
                if ((this._abilities == null)) {
                    this._abilities = base.GetDb<com.torvinex.wolf.config.GameConfig>().GetAbilitiesList(this.abilities_id);
                }
                return this._abilities;
            }
        }

        /// <summary>
        /// Same lazy pattern as abilities, reading abilitiesOnDestroy_id and caching the result on
        /// the first read.
        /// </summary>
        [JsonFx.Json.JsonIgnore()]
        public com.torvinex.wolf.config.AbilityTemplate[] abilitiesOnDestroy {
            get {
                if ((this._abilitiesOnDestroy == null)) {
                    this._abilitiesOnDestroy = base.GetDb<com.torvinex.wolf.config.GameConfig>().GetAbilitiesList(this.abilitiesOnDestroy_id);
                }
                return this._abilitiesOnDestroy;
            }
        }

        /// <summary>
        /// Resolves through GetEffectsList rather than GetAbilitiesList because these ids name
        /// effects; the result is cached on the first read.
        /// </summary>
        [JsonFx.Json.JsonIgnore()]
        public com.torvinex.wolf.config.EffectTemplate[] passiveEffects {
            get {
                if ((this._passiveEffects == null)) {
                    this._passiveEffects = base.GetDb<com.torvinex.wolf.config.GameConfig>().GetEffectsList(this.passiveEffects_id);
                }
                return this._passiveEffects;
            }
        }

        /// <summary>
        /// Same null-check caching as the other ability lists, reading
        /// abilitiesProjectileWithinProximity_id.
        /// </summary>
        [JsonFx.Json.JsonIgnore()]
        public com.torvinex.wolf.config.AbilityTemplate[] abilitiesProjectileWithinProximity {
            get {
                if ((this._abilitiesProjectileWithinProximity == null)) {
                    this._abilitiesProjectileWithinProximity = base.GetDb<com.torvinex.wolf.config.GameConfig>().GetAbilitiesList(this.abilitiesProjectileWithinProximity_id);
                }
                return this._abilitiesProjectileWithinProximity;
            }
        }

        /// <summary>
        /// Keys 1–6 are contiguous here. The string-array keys replace the whole field with the
        /// array ReadStrings returns rather than appending to it.
        /// </summary>
        protected override void ReadKey(int _key, valvivex.ProtoInput _input) {
            switch (_key) {
            case 1:
                name = _input.ReadString();
                break;
            case 2:
                abilities_id = _input.ReadStrings();
                break;
            case 3:
                abilitiesOnDestroy_id = _input.ReadStrings();
                break;
            case 4:
                passiveEffects_id = _input.ReadStrings();
                break;
            case 5:
                viewName = _input.ReadString();
                break;
            case 6:
                abilitiesProjectileWithinProximity_id = _input.ReadStrings();
                break;

            default:
                _input.Skip();
                break;
            }
        }

        /// <summary>
        /// Unlike the string fields, the four id arrays at keys 2, 3, 4 and 6 are passed to Write
        /// with no guard, so empty arrays are always handed to the output.
        /// </summary>
        public override void Write(valvivex.ProtoOutput _output) {
            if (!string.IsNullOrEmpty(name)) {
                _output.Write(1, name);
            }
            _output.Write(2, abilities_id);
            _output.Write(3, abilitiesOnDestroy_id);
            _output.Write(4, passiveEffects_id);
            if (!string.IsNullOrEmpty(viewName)) {
                _output.Write(5, viewName);
            }
            _output.Write(6, abilitiesProjectileWithinProximity_id);
        }
    }

    /// <summary>
    /// Movement and targeting settings plus one optional form-change reference held by id. Keys 100
    /// and up carry free-form extensions.
    /// </summary>
    public class EntranceTemplate : valvivex.ValvivexItem {
        /// <summary>
        /// Cache for the changeForm lookup, kept alongside changeForm_id.
        /// </summary>
        private com.torvinex.wolf.config.FormChangeTemplate _changeForm;
        [global::System.ComponentModel.DefaultValueAttribute(((float)(0f)))]
        public float height = 0f;

        [global::System.ComponentModel.DefaultValueAttribute(((float)(0f)))]
        public float moveSpeed = 0f;

        [global::System.ComponentModel.DefaultValueAttribute(((float)(0f)))]
        public float driftFactor = 0f;

        [global::System.ComponentModel.DefaultValueAttribute(false)]
        public bool ignoresWalls = false;

        [global::System.ComponentModel.DefaultValueAttribute(false)]
        public bool ignoredByDefences = false;

        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string id = string.Empty;

        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string changeForm_id = string.Empty;

        /// <summary>
        /// Extra key/value strings written under key 100, after every typed field.
        /// </summary>
        public valvivex.StringKeyStringValuePair[] extensions = new valvivex.StringKeyStringValuePair[0];

        public EntranceTemplate()
                : base(null) {
        }

        public EntranceTemplate(valvivex.ValvivexRoot root)
                : base(root) {
        }

        /// <summary>
        /// Unlike the array properties, the decision to look up again is handed to
        /// _IsPropertyDirty. It receives both the cached object and the current changeForm_id on
        /// every access, instead of relying on a plain null check.
        /// </summary>
        [JsonFx.Json.JsonIgnore()]
        public com.torvinex.wolf.config.FormChangeTemplate changeForm {
            get {
                if (this._IsPropertyDirty(this._changeForm, this.changeForm_id)) {
                    this._changeForm = base.GetDb<com.torvinex.wolf.config.GameConfig>().GetFormChangeById(this.changeForm_id);
                }
                return this._changeForm;
            }
        }

        /// <summary>
        /// Ids use keys 1–2, floats use 5–7, bools use 8–9, and extensions use 100. Keys 3–4 and
        /// everything else are skipped.
        /// </summary>
        protected override void ReadKey(int _key, valvivex.ProtoInput _input) {
            switch (_key) {
            case 1:
                id = _input.ReadString();
                break;
            case 2:
                changeForm_id = _input.ReadString();
                break;
            case 5:
                height = _input.ReadFloat();
                break;
            case 6:
                moveSpeed = _input.ReadFloat();
                break;
            case 7:
                driftFactor = _input.ReadFloat();
                break;
            case 8:
                ignoresWalls = _input.ReadBool();
                break;
            case 9:
                ignoredByDefences = _input.ReadBool();
                break;
            case 100:
                extensions = ((valvivex.StringKeyStringValuePair[])(_input.ReadObjects(typeof(valvivex.StringKeyStringValuePair))));
                break;

            default:
                _input.Skip();
                break;
            }
        }

        /// <summary>
        /// Booleans are written only when true, so false and absent mean the same thing after a
        /// round trip.
        /// </summary>
        public override void Write(valvivex.ProtoOutput _output) {
            if (!string.IsNullOrEmpty(id)) {
                _output.Write(1, id);
            }
            if (!string.IsNullOrEmpty(changeForm_id)) {
                _output.Write(2, changeForm_id);
            }
            if ((height != 0f)) {
                _output.Write(5, height);
            }
            if ((moveSpeed != 0f)) {
                _output.Write(6, moveSpeed);
            }
            if ((driftFactor != 0f)) {
                _output.Write(7, driftFactor);
            }
            if ((ignoresWalls != false)) {
                _output.Write(8, ignoresWalls);
            }
            if ((ignoredByDefences != false)) {
                _output.Write(9, ignoredByDefences);
            }
            if ((extensions != null)) {
                _output.Write(100, extensions);
            }
        }
    }

    /// <summary>
    /// A visual effect with a spawn chance and an optional list of child effects of the same type,
    /// which together form a tree.
    /// </summary>
    public class EnvironmentalEffectTemplate : valvivex.ValvivexItem {
        private UnityAsset _vfxPrefab;
        [global::System.ComponentModel.DefaultValueAttribute(((int)(0)))]
        public int spawnChance = 0;

        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string vfxPrefab_id = string.Empty;

        /// <summary>
        /// Children are of this same class, so the depth of the tree is set entirely by the data.
        /// Each child's own subEnvironmentalEffects is read and written through the same key 3.
        /// </summary>
        public EnvironmentalEffectTemplate[] subEnvironmentalEffects = new EnvironmentalEffectTemplate[0];

        public EnvironmentalEffectTemplate()
                : base(null) {
        }

        public EnvironmentalEffectTemplate(valvivex.ValvivexRoot root)
                : base(root) {
        }

        /// <summary>
        /// The prefab is found by vfxPrefab_id through GetUnityAssetById, and _IsPropertyDirty
        /// decides when to repeat the lookup.
        /// </summary>
        [JsonFx.Json.JsonIgnore()]
        public UnityAsset vfxPrefab {
            get {
                if (this._IsPropertyDirty(this._vfxPrefab, this.vfxPrefab_id)) {
                    this._vfxPrefab = base.GetDb<com.torvinex.wolf.config.GameConfig>().GetUnityAssetById(this.vfxPrefab_id);
                }
                return this._vfxPrefab;
            }
        }

        /// <summary>
        /// Key 1 is the prefab id, key 2 the integer chance and key 3 the nested children; any
        /// other key is skipped.
        /// </summary>
        protected override void ReadKey(int _key, valvivex.ProtoInput _input) {
            switch (_key) {
            case 1:
                vfxPrefab_id = _input.ReadString();
                break;
            case 2:
                spawnChance = _input.ReadIntZ();
                break;
            case 3:
                subEnvironmentalEffects = ((EnvironmentalEffectTemplate[])(_input.ReadObjects(typeof(EnvironmentalEffectTemplate))));
                break;

            default:
                _input.Skip();
                break;
            }
        }

        /// <summary>
        /// Children are written whenever the array is non-null, so an empty child list still
        /// produces key 3.
        /// </summary>
        public override void Write(valvivex.ProtoOutput _output) {
            if (!string.IsNullOrEmpty(vfxPrefab_id)) {
                _output.Write(1, vfxPrefab_id);
            }
            if ((spawnChance != 0)) {
                _output.WriteZ(2, spawnChance);
            }
            if ((subEnvironmentalEffects != null)) {
                _output.Write(3, subEnvironmentalEffects);
            }
        }
    }

    /// <summary>
    /// One boolean value tagged with environment, buildEnv, platform and envGroup strings. The Int,
    /// Long, Seconds and String classes below use the same key layout: 1 environment, 2 value, 3
    /// buildEnv, 4 platform, 5 envGroup.
    /// </summary>
    public class EnvironmentBool : valvivex.ValvivexItem {
        [global::System.ComponentModel.DefaultValueAttribute(false)]
        public bool value = false;

        /// <summary>
        /// The platform is stored on the wire as an unsigned integer and converted to
        /// DevicePlatform on read.
        /// </summary>
        [global::System.ComponentModel.DefaultValueAttribute(DevicePlatform.UnknownPlatform)]
        public DevicePlatform platform = DevicePlatform.UnknownPlatform;

        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string environment = string.Empty;

        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string buildEnv = string.Empty;

        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string envGroup = string.Empty;

        public EnvironmentBool()
                : base(null) {
        }

        public EnvironmentBool(valvivex.ValvivexRoot root)
                : base(root) {
        }

        /// <summary>
        /// The five keys are read in any order they arrive. Each one overwrites its field, and
        /// unknown keys are skipped.
        /// </summary>
        protected override void ReadKey(int _key, valvivex.ProtoInput _input) {
            switch (_key) {
            case 1:
                environment = _input.ReadString();
                break;
            case 2:
                value = _input.ReadBool();
                break;
            case 3:
                buildEnv = _input.ReadString();
                break;
            case 4:
                // The cast from uint to the enum is not range-checked, so a number with no named
                // DevicePlatform member is still stored as is.
                platform = ((DevicePlatform)(_input.ReadUint()));
                break;
            case 5:
                envGroup = _input.ReadString();
                break;

            default:
                _input.Skip();
                break;
            }
        }

        /// <summary>
        /// The platform is compared with 0, not with UnknownPlatform, so it is left out only when
        /// its numeric value is 0.
        /// </summary>
        public override void Write(valvivex.ProtoOutput _output) {
            if (!string.IsNullOrEmpty(environment)) {
                _output.Write(1, environment);
            }
            if ((value != false)) {
                _output.Write(2, value);
            }
            if (!string.IsNullOrEmpty(buildEnv)) {
                _output.Write(3, buildEnv);
            }
            if ((platform != 0)) {
                _output.Write(4, ((uint)(platform)));
            }
            if (!string.IsNullOrEmpty(envGroup)) {
                _output.Write(5, envGroup);
            }
        }
    }

    /// <summary>
    /// Same layout as EnvironmentBool, but the value is an int read with ReadIntZ and written with
    /// WriteZ, and it is left out when it is 0.
    /// </summary>
    public class EnvironmentInt : valvivex.ValvivexItem {
        [global::System.ComponentModel.DefaultValueAttribute(((int)(0)))]
        public int value = 0;

        [global::System.ComponentModel.DefaultValueAttribute(DevicePlatform.UnknownPlatform)]
        public DevicePlatform platform = DevicePlatform.UnknownPlatform;

        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string environment = string.Empty;

        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string buildEnv = string.Empty;

        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string envGroup = string.Empty;

        public EnvironmentInt()
                : base(null) {
        }

        public EnvironmentInt(valvivex.ValvivexRoot root)
                : base(root) {
        }

        protected override void ReadKey(int _key, valvivex.ProtoInput _input) {
            switch (_key) {
            case 1:
                environment = _input.ReadString();
                break;
            case 2:
                value = _input.ReadIntZ();
                break;
            case 3:
                buildEnv = _input.ReadString();
                break;
            case 4:
                platform = ((DevicePlatform)(_input.ReadUint()));
                break;
            case 5:
                envGroup = _input.ReadString();
                break;

            default:
                _input.Skip();
                break;
            }
        }

        /// <summary>
        /// Key order and default handling match EnvironmentBool.Write; only key 2 uses the Z
        /// integer writer.
        /// </summary>
        public override void Write(valvivex.ProtoOutput _output) {
            if (!string.IsNullOrEmpty(environment)) {
                _output.Write(1, environment);
            }
            if ((value != 0)) {
                _output.WriteZ(2, value);
            }
            if (!string.IsNullOrEmpty(buildEnv)) {
                _output.Write(3, buildEnv);
            }
            if ((platform != 0)) {
                _output.Write(4, ((uint)(platform)));
            }
            if (!string.IsNullOrEmpty(envGroup)) {
                _output.Write(5, envGroup);
            }
        }
    }

    /// <summary>
    /// Same layout again, with a long value. Key 2 pairs ReadLongZ with the long overload of
    /// WriteZ, and the value is left out when it is 0L.
    /// </summary>
    public class EnvironmentLong : valvivex.ValvivexItem {
        [global::System.ComponentModel.DefaultValueAttribute(0L)]
        public long value = 0L;

        [global::System.ComponentModel.DefaultValueAttribute(DevicePlatform.UnknownPlatform)]
        public DevicePlatform platform = DevicePlatform.UnknownPlatform;

        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string environment = string.Empty;

        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string buildEnv = string.Empty;

        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string envGroup = string.Empty;

        public EnvironmentLong()
                : base(null) {
        }

        public EnvironmentLong(valvivex.ValvivexRoot root)
                : base(root) {
        }

        protected override void ReadKey(int _key, valvivex.ProtoInput _input) {
            switch (_key) {
            case 1:
                environment = _input.ReadString();
                break;
            case 2:
                value = _input.ReadLongZ();
                break;
            case 3:
                buildEnv = _input.ReadString();
                break;
            case 4:
                platform = ((DevicePlatform)(_input.ReadUint()));
                break;
            case 5:
                envGroup = _input.ReadString();
                break;

            default:
                _input.Skip();
                break;
            }
        }

        public override void Write(valvivex.ProtoOutput _output) {
            if (!string.IsNullOrEmpty(environment)) {
                _output.Write(1, environment);
            }
            if ((value != 0L)) {
                _output.WriteZ(2, value);
            }
            if (!string.IsNullOrEmpty(buildEnv)) {
                _output.Write(3, buildEnv);
            }
            if ((platform != 0)) {
                _output.Write(4, ((uint)(platform)));
            }
            if (!string.IsNullOrEmpty(envGroup)) {
                _output.Write(5, envGroup);
            }
        }
    }

    /// <summary>
    /// The code and key layout match EnvironmentInt exactly; the value is an int in the same Z
    /// format, so the two types differ only in their C# type.
    /// </summary>
    public class EnvironmentSeconds : valvivex.ValvivexItem {
        [global::System.ComponentModel.DefaultValueAttribute(((int)(0)))]
        public int value = 0;

        [global::System.ComponentModel.DefaultValueAttribute(DevicePlatform.UnknownPlatform)]
        public DevicePlatform platform = DevicePlatform.UnknownPlatform;

        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string environment = string.Empty;

        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string buildEnv = string.Empty;

        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string envGroup = string.Empty;

        public EnvironmentSeconds()
                : base(null) {
        }

        public EnvironmentSeconds(valvivex.ValvivexRoot root)
                : base(root) {
        }

        protected override void ReadKey(int _key, valvivex.ProtoInput _input) {
            switch (_key) {
            case 1:
                environment = _input.ReadString();
                break;
            case 2:
                value = _input.ReadIntZ();
                break;
            case 3:
                buildEnv = _input.ReadString();
                break;
            case 4:
                platform = ((DevicePlatform)(_input.ReadUint()));
                break;
            case 5:
                envGroup = _input.ReadString();
                break;

            default:
                _input.Skip();
                break;
            }
        }

        public override void Write(valvivex.ProtoOutput _output) {
            if (!string.IsNullOrEmpty(environment)) {
                _output.Write(1, environment);
            }
            if ((value != 0)) {
                _output.WriteZ(2, value);
            }
            if (!string.IsNullOrEmpty(buildEnv)) {
                _output.Write(3, buildEnv);
            }
            if ((platform != 0)) {
                _output.Write(4, ((uint)(platform)));
            }
            if (!string.IsNullOrEmpty(envGroup)) {
                _output.Write(5, envGroup);
            }
        }
    }

    /// <summary>
    /// The value is a string under key 2. Because it is written only when it is neither null nor
    /// empty, an empty value and a missing one read back the same way.
    /// </summary>
    public class EnvironmentString : valvivex.ValvivexItem {
        [global::System.ComponentModel.DefaultValueAttribute(DevicePlatform.UnknownPlatform)]
        public DevicePlatform platform = DevicePlatform.UnknownPlatform;

        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string environment = string.Empty;

        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string value = string.Empty;

        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string buildEnv = string.Empty;

        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string envGroup = string.Empty;

        public EnvironmentString()
                : base(null) {
        }

        public EnvironmentString(valvivex.ValvivexRoot root)
                : base(root) {
        }

        protected override void ReadKey(int _key, valvivex.ProtoInput _input) {
            switch (_key) {
            case 1:
                environment = _input.ReadString();
                break;
            case 2:
                value = _input.ReadString();
                break;
            case 3:
                buildEnv = _input.ReadString();
                break;
            case 4:
                platform = ((DevicePlatform)(_input.ReadUint()));
                break;
            case 5:
                envGroup = _input.ReadString();
                break;

            default:
                _input.Skip();
                break;
            }
        }

        public override void Write(valvivex.ProtoOutput _output) {
            if (!string.IsNullOrEmpty(environment)) {
                _output.Write(1, environment);
            }
            if (!string.IsNullOrEmpty(value)) {
                _output.Write(2, value);
            }
            if (!string.IsNullOrEmpty(buildEnv)) {
                _output.Write(3, buildEnv);
            }
            if ((platform != 0)) {
                _output.Write(4, ((uint)(platform)));
            }
            if (!string.IsNullOrEmpty(envGroup)) {
                _output.Write(5, envGroup);
            }
        }
    }

    /// <summary>
    /// Faction display text plus id references to assets, a rival faction, seeded troops,
    /// characters whose bundles are preloaded, and an SFX config. Extensions use key 999.
    /// </summary>
    public class FactionConfig : valvivex.ValvivexItem {
        private UnityAsset _icon;
        /// <summary>
        /// The rival is another FactionConfig, but it is held by id and resolved only when
        /// rivalFaction is read. Each read goes one step, so two factions that name each other do
        /// not loop.
        /// </summary>
        private FactionConfig _rivalFaction;
        private com.torvinex.wolf.config.TroopTemplate[] _seededTroops;
        private com.torvinex.wolf.config.CharacterTemplate[] _preloadBundlesByCharacter;
        private UnityAsset _defensiveTroopMarker;
        private FactionSFXConfig _sfxConfig;
        /// <summary>
        /// The only field here without a DefaultValueAttribute, and Write always emits it under key
        /// 1, even when it is empty.
        /// </summary>
        public string id = string.Empty;

        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string name = string.Empty;

        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string description = string.Empty;

        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string primaryColour = string.Empty;

        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string icon_id = string.Empty;

        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string joinButtonText = string.Empty;

        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string rivalFaction_id = string.Empty;

        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string audioPrefix = string.Empty;

        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string nameSingular = string.Empty;

        /// <summary>
        /// These two id arrays are resolved in bulk by GetTroopsList and GetCharacterTemplatesList,
        /// each on its first property read.
        /// </summary>
        public string[] seededTroops_id = new string[0];

        public string[] preloadBundlesByCharacter_id = new string[0];

        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string defensiveTroopMarker_id = string.Empty;

        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string sfxConfig_id = string.Empty;

        public valvivex.StringKeyStringValuePair[] extensions = new valvivex.StringKeyStringValuePair[0];

        public FactionConfig()
                : base(null) {
        }

        public FactionConfig(valvivex.ValvivexRoot root)
                : base(root) {
        }

        /// <summary>
        /// The icon, defensiveTroopMarker and sfxConfig getters below share this pattern: look up
        /// by id when _IsPropertyDirty says so, and otherwise return the cache.
        /// </summary>
        [JsonFx.Json.JsonIgnore()]
        public UnityAsset icon {
            get {
                if (this._IsPropertyDirty(this._icon, this.icon_id)) {
                    this._icon = base.GetDb<com.torvinex.wolf.config.GameConfig>().GetUnityAssetById(this.icon_id);
                }
                return this._icon;
            }
        }

        /// <summary>
        /// Resolves through GetFactionConfigById, the same lookup FactionPrefab and
        /// FactionScalingSprite use for their faction field.
        /// </summary>
        [JsonFx.Json.JsonIgnore()]
        public FactionConfig rivalFaction {
            get {
                if (this._IsPropertyDirty(this._rivalFaction, this.rivalFaction_id)) {
                    this._rivalFaction = base.GetDb<com.torvinex.wolf.config.GameConfig>().GetFactionConfigById(this.rivalFaction_id);
                }
                return this._rivalFaction;
            }
        }

        /// <summary>
        /// Cached on the first read by a null check, so later edits to seededTroops_id do not reach
        /// this array.
        /// </summary>
        [JsonFx.Json.JsonIgnore()]
        public com.torvinex.wolf.config.TroopTemplate[] seededTroops {
            get {
                if ((this._seededTroops == null)) {
                    this._seededTroops = base.GetDb<com.torvinex.wolf.config.GameConfig>().GetTroopsList(this.seededTroops_id);
                }
                return this._seededTroops;
            }
        }

        /// <summary>
        /// Uses the same null-check caching as seededTroops, resolving the ids through
        /// GetCharacterTemplatesList.
        /// </summary>
        [JsonFx.Json.JsonIgnore()]
        public com.torvinex.wolf.config.CharacterTemplate[] preloadBundlesByCharacter {
            get {
                if ((this._preloadBundlesByCharacter == null)) {
                    this._preloadBundlesByCharacter = base.GetDb<com.torvinex.wolf.config.GameConfig>().GetCharacterTemplatesList(this.preloadBundlesByCharacter_id);
                }
                return this._preloadBundlesByCharacter;
            }
        }

        [JsonFx.Json.JsonIgnore()]
        public UnityAsset defensiveTroopMarker {
            get {
                if (this._IsPropertyDirty(this._defensiveTroopMarker, this.defensiveTroopMarker_id)) {
                    this._defensiveTroopMarker = base.GetDb<com.torvinex.wolf.config.GameConfig>().GetUnityAssetById(this.defensiveTroopMarker_id);
                }
                return this._defensiveTroopMarker;
            }
        }

        [JsonFx.Json.JsonIgnore()]
        public FactionSFXConfig sfxConfig {
            get {
                if (this._IsPropertyDirty(this._sfxConfig, this.sfxConfig_id)) {
                    this._sfxConfig = base.GetDb<com.torvinex.wolf.config.GameConfig>().GetFactionSFXConfigById(this.sfxConfig_id);
                }
                return this._sfxConfig;
            }
        }

        /// <summary>
        /// Key 8 has no case and falls through to Skip along with any other unknown key. Extensions
        /// sit apart at 999.
        /// </summary>
        protected override void ReadKey(int _key, valvivex.ProtoInput _input) {
            switch (_key) {
            case 1:
                id = _input.ReadString();
                break;
            case 2:
                name = _input.ReadString();
                break;
            case 3:
                description = _input.ReadString();
                break;
            case 4:
                primaryColour = _input.ReadString();
                break;
            case 5:
                icon_id = _input.ReadString();
                break;
            case 6:
                joinButtonText = _input.ReadString();
                break;
            case 7:
                rivalFaction_id = _input.ReadString();
                break;
            case 9:
                audioPrefix = _input.ReadString();
                break;
            case 10:
                nameSingular = _input.ReadString();
                break;
            case 11:
                seededTroops_id = _input.ReadStrings();
                break;
            case 12:
                preloadBundlesByCharacter_id = _input.ReadStrings();
                break;
            case 13:
                defensiveTroopMarker_id = _input.ReadString();
                break;
            case 14:
                sfxConfig_id = _input.ReadString();
                break;
            case 999:
                extensions = ((valvivex.StringKeyStringValuePair[])(_input.ReadObjects(typeof(valvivex.StringKeyStringValuePair))));
                break;

            default:
                _input.Skip();
                break;
            }
        }

        /// <summary>
        /// The strings are guarded in two ways. IsNullOrEmpty leaves out both null and "", while
        /// the `!= string.Empty` checks on name, description, joinButtonText and nameSingular leave
        /// out only "".
        /// </summary>
        public override void Write(valvivex.ProtoOutput _output) {
            _output.Write(1, id);
            if ((name != string.Empty)) {
                _output.Write(2, name);
            }
            if ((description != string.Empty)) {
                _output.Write(3, description);
            }
            if (!string.IsNullOrEmpty(primaryColour)) {
                _output.Write(4, primaryColour);
            }
            if (!string.IsNullOrEmpty(icon_id)) {
                _output.Write(5, icon_id);
            }
            if ((joinButtonText != string.Empty)) {
                _output.Write(6, joinButtonText);
            }
            if (!string.IsNullOrEmpty(rivalFaction_id)) {
                _output.Write(7, rivalFaction_id);
            }
            if (!string.IsNullOrEmpty(audioPrefix)) {
                _output.Write(9, audioPrefix);
            }
            if ((nameSingular != string.Empty)) {
                _output.Write(10, nameSingular);
            }
            // Both id arrays are written unconditionally, as in EntityVariantTemplate.
            _output.Write(11, seededTroops_id);
            _output.Write(12, preloadBundlesByCharacter_id);
            if (!string.IsNullOrEmpty(defensiveTroopMarker_id)) {
                _output.Write(13, defensiveTroopMarker_id);
            }
            if (!string.IsNullOrEmpty(sfxConfig_id)) {
                _output.Write(14, sfxConfig_id);
            }
            // Extensions go last under key 999, after every typed key.
            if ((extensions != null)) {
                _output.Write(999, extensions);
            }
        }
    }

    /// <summary>
    /// Pairs a faction reference with a prefab asset reference, both held as ids and resolved on
    /// access.
    /// </summary>
    public class FactionPrefab : valvivex.ValvivexItem {
        private FactionConfig _faction;
        private UnityAsset _prefab;
        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string faction_id = string.Empty;

        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string prefab_id = string.Empty;

        public FactionPrefab()
                : base(null) {
        }

        public FactionPrefab(valvivex.ValvivexRoot root)
                : base(root) {
        }

        /// <summary>
        /// Looked up by faction_id through GetFactionConfigById, with _IsPropertyDirty deciding
        /// when to repeat the lookup.
        /// </summary>
        [JsonFx.Json.JsonIgnore()]
        public FactionConfig faction {
            get {
                if (this._IsPropertyDirty(this._faction, this.faction_id)) {
                    this._faction = base.GetDb<com.torvinex.wolf.config.GameConfig>().GetFactionConfigById(this.faction_id);
                }
                return this._faction;
            }
        }

        /// <summary>
        /// The prefab is found among the Unity assets by prefab_id.
        /// </summary>
        [JsonFx.Json.JsonIgnore()]
        public UnityAsset prefab {
            get {
                if (this._IsPropertyDirty(this._prefab, this.prefab_id)) {
                    this._prefab = base.GetDb<com.torvinex.wolf.config.GameConfig>().GetUnityAssetById(this.prefab_id);
                }
                return this._prefab;
            }
        }

        /// <summary>
        /// Only keys 1 and 2 are used; everything else is skipped.
        /// </summary>
        protected override void ReadKey(int _key, valvivex.ProtoInput _input) {
            switch (_key) {
            case 1:
                faction_id = _input.ReadString();
                break;
            case 2:
                prefab_id = _input.ReadString();
                break;

            default:
                _input.Skip();
                break;
            }
        }

        /// <summary>
        /// Each id is written only when it is non-empty, so a blank record writes nothing at all.
        /// </summary>
        public override void Write(valvivex.ProtoOutput _output) {
            if (!string.IsNullOrEmpty(faction_id)) {
                _output.Write(1, faction_id);
            }
            if (!string.IsNullOrEmpty(prefab_id)) {
                _output.Write(2, prefab_id);
            }
        }
    }

    /// <summary>
    /// Pairs a faction reference with a ScalingSprite reference; the layout matches FactionPrefab
    /// except for the second lookup.
    /// </summary>
    public class FactionScalingSprite : valvivex.ValvivexItem {
        private FactionConfig _faction;
        private ScalingSprite _scalingSprite;
        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string faction_id = string.Empty;

        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string scalingSprite_id = string.Empty;

        public FactionScalingSprite()
                : base(null) {
        }

        public FactionScalingSprite(valvivex.ValvivexRoot root)
                : base(root) {
        }

        [JsonFx.Json.JsonIgnore()]
        public FactionConfig faction {
            get {
                if (this._IsPropertyDirty(this._faction, this.faction_id)) {
                    this._faction = base.GetDb<com.torvinex.wolf.config.GameConfig>().GetFactionConfigById(this.faction_id);
                }
                return this._faction;
            }
        }

        /// <summary>
        /// Resolved through GetScalingSpriteById rather than the Unity asset lookup used for
        /// FactionPrefab.prefab.
        /// </summary>
        [JsonFx.Json.JsonIgnore()]
        public ScalingSprite scalingSprite {
            get {
                if (this._IsPropertyDirty(this._scalingSprite, this.scalingSprite_id)) {
                    this._scalingSprite = base.GetDb<com.torvinex.wolf.config.GameConfig>().GetScalingSpriteById(this.scalingSprite_id);
                }
                return this._scalingSprite;
            }
        }

        /// <summary>
        /// Key 1 is the faction id and key 2 the sprite id; any other key is skipped.
        /// </summary>
        protected override void ReadKey(int _key, valvivex.ProtoInput _input) {
            switch (_key) {
            case 1:
                faction_id = _input.ReadString();
                break;
            case 2:
                scalingSprite_id = _input.ReadString();
                break;

            default:
                _input.Skip();
                break;
            }
        }

        public override void Write(valvivex.ProtoOutput _output) {
            if (!string.IsNullOrEmpty(faction_id)) {
                _output.Write(1, faction_id);
            }
            if (!string.IsNullOrEmpty(scalingSprite_id)) {
                _output.Write(2, scalingSprite_id);
            }
        }
    }

    /// <summary>
    /// Sound settings for a faction, referenced by FactionConfig.sfxConfig_id through its id field.
    /// The sfx entries are stored inline and the canvas asset by id.
    /// </summary>
    public class FactionSFXConfig : valvivex.ValvivexItem {
        private UnityAsset _canvas;
        /// <summary>
        /// Like FactionConfig.id, this field has no default attribute and is always written, since
        /// it is the key that GetFactionSFXConfigById is given.
        /// </summary>
        public string id = string.Empty;

        /// <summary>
        /// The entries are nested objects read whole through ReadObjects, not ids, so they need no
        /// database lookup.
        /// </summary>
        public FactionSFXEntry[] sfx = new FactionSFXEntry[0];

        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string canvas_id = string.Empty;

        public valvivex.StringKeyStringValuePair[] extensions = new valvivex.StringKeyStringValuePair[0];

        public FactionSFXConfig()
                : base(null) {
        }

        public FactionSFXConfig(valvivex.ValvivexRoot root)
                : base(root) {
        }

        /// <summary>
        /// The canvas asset is found by canvas_id through GetUnityAssetById and cached according to
        /// _IsPropertyDirty.
        /// </summary>
        [JsonFx.Json.JsonIgnore()]
        public UnityAsset canvas {
            get {
                if (this._IsPropertyDirty(this._canvas, this.canvas_id)) {
                    this._canvas = base.GetDb<com.torvinex.wolf.config.GameConfig>().GetUnityAssetById(this.canvas_id);
                }
                return this._canvas;
            }
        }

        /// <summary>
        /// Keys 1–3 hold the typed fields and 999 holds extensions, mirroring FactionConfig's
        /// numbering.
        /// </summary>
        protected override void ReadKey(int _key, valvivex.ProtoInput _input) {
            switch (_key) {
            case 1:
                id = _input.ReadString();
                break;
            case 2:
                sfx = ((FactionSFXEntry[])(_input.ReadObjects(typeof(FactionSFXEntry))));
                break;
            case 3:
                canvas_id = _input.ReadString();
                break;
            case 999:
                extensions = ((valvivex.StringKeyStringValuePair[])(_input.ReadObjects(typeof(valvivex.StringKeyStringValuePair))));
                break;

            default:
                _input.Skip();
                break;
            }
        }

        /// <summary>
        /// The id goes out unconditionally first, and the arrays are written whenever they are
        /// non-null, including when they are empty.
        /// </summary>
        public override void Write(valvivex.ProtoOutput _output) {
            _output.Write(1, id);
            if ((sfx != null)) {
                _output.Write(2, sfx);
            }
            if (!string.IsNullOrEmpty(canvas_id)) {
                _output.Write(3, canvas_id);
            }
            if ((extensions != null)) {
                _output.Write(999, extensions);
            }
        }
    }
}
