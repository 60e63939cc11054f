/*
 * Reads and writes a prompt-style action with many optional settings. A prefab, a child prefab and
 * a faction are referenced by id and resolved through GameConfig when read. There are also
 * follow-up ActionItem entries in onClosed, a string array, flags and float offsets. On the wire
 * the base class fields come first, then this class's fields inside a nested block under outer key
 * 12. ReadKey and Write both branch on _wbase, which is set only while that nested block is read
 * or written, so the same method serves both levels. Fields equal to their defaults are left out
 * and come back as the initializer values.
 */
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
    public class PromptAction: BaseAction
    {
        public PromptAction()
        {
        }
        public PromptAction(ValvivexRoot root): base(root)
        {
        }
        
        [System.ComponentModel.DefaultValue("")]
        public string prefab_id = string.Empty;
        private UnityAsset _prefab;

        [JsonIgnore]
        public UnityAsset prefab
        {
            // The GetUnityAssetById lookup repeats only when _IsPropertyDirty reports the cache
            // stale for prefab_id; childPrefab and faction below follow the same pattern.
            get {
                if(_IsPropertyDirty(_prefab, prefab_id))
                    _prefab = this.GetDb<GameConfig>().GetUnityAssetById(prefab_id);
                return _prefab;
            }
        }
        
        /// <summary>
        /// Follow-up actions, read under key 3 and written whenever not null, including the default
        /// empty array.
        /// </summary>
        public ActionItem[] onClosed = new ActionItem[0];
        
        /// <summary>
        /// Written under key 4 with no null or empty check, unlike most other fields.
        /// </summary>
        public string[] strings = new string[0];
        
        [System.ComponentModel.DefaultValue(false)]
        public bool tappable = false;
        
        [System.ComponentModel.DefaultValue(false)]
        public bool pause = false;
        
        [System.ComponentModel.DefaultValue(0.0f)]
        public float offsetX = 0.0f;
        
        [System.ComponentModel.DefaultValue(0.0f)]
        public float offsetY = 0.0f;
        
        [System.ComponentModel.DefaultValue(false)]
        public bool once = false;
        
        [System.ComponentModel.DefaultValue(0.0f)]
        public float viewportX = 0.0f;
        
        [System.ComponentModel.DefaultValue(0.0f)]
        public float viewportY = 0.0f;
        
        [System.ComponentModel.DefaultValue("")]
        public string childPrefab_id = string.Empty;
        private UnityAsset _childPrefab;

        [JsonIgnore]
        public UnityAsset childPrefab
        {
            get {
                if(_IsPropertyDirty(_childPrefab, childPrefab_id))
                    _childPrefab = this.GetDb<GameConfig>().GetUnityAssetById(childPrefab_id);
                return _childPrefab;
            }
        }
        
        [System.ComponentModel.DefaultValue(false)]
        public bool speakingRemotely = false;
        
        [System.ComponentModel.DefaultValue("")]
        public string faction_id = string.Empty;
        private FactionConfig _faction;

        [JsonIgnore]
        public FactionConfig faction
        {
            get {
                if(_IsPropertyDirty(_faction, faction_id))
                    _faction = this.GetDb<GameConfig>().GetFactionConfigById(faction_id);
                return _faction;
            }
        }
        
        [System.ComponentModel.DefaultValue(0.0f)]
        public float childOffsetX = 0.0f;
        
        [System.ComponentModel.DefaultValue(0.0f)]
        public float childOffsetY = 0.0f;
        
        [System.ComponentModel.DefaultValue("")]
        public string prefabAnimationTrigger = string.Empty;

        /// <summary>
        /// True only while the nested block is being read or written. The flag belongs to each
        /// instance, so each action tracks its own nesting.
        /// </summary>
        private bool _wbase;
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            // Inside the nested block, keys start again at 1 and name this class's fields. Any key
            // the switch does not list goes on to the base class.
            if(_wbase)
            {
                switch(_key)
                {
                    case 1:
                        prefab_id = _input.ReadString();
                        break;
                    case 2:
                        tappable = _input.ReadBool();
                        break;
                    case 3:
                        onClosed = (ActionItem[])_input.ReadObjects(typeof(ActionItem));
                        break;
                    case 4:
                        strings = _input.ReadStrings();
                        break;
                    case 6:
                        pause = _input.ReadBool();
                        break;
                    case 8:
                        offsetX = _input.ReadFloat();
                        break;
                    case 9:
                        offsetY = _input.ReadFloat();
                        break;
                    case 10:
                        once = _input.ReadBool();
                        break;
                    case 11:
                        viewportX = _input.ReadFloat();
                        break;
                    // Key 12 here is viewportY, while the same number outside the block opens the
                    // block itself. The _wbase test above is what keeps the two apart: a 12 met
                    // with _wbase false starts the nested read, and a 12 met inside it reads a
                    // float.
                    case 12:
                        viewportY = _input.ReadFloat();
                        break;
                    case 16:
                        childPrefab_id = _input.ReadString();
                        break;
                    case 17:
                        speakingRemotely = _input.ReadBool();
                        break;
                    case 18:
                        faction_id = _input.ReadString();
                        break;
                    case 19:
                        childOffsetX = _input.ReadFloat();
                        break;
                    case 20:
                        childOffsetY = _input.ReadFloat();
                        break;
                    case 21:
                        prefabAnimationTrigger = _input.ReadString();
                        break;
                    default:
                        base.ReadKey(_key,_input);
                        break;
                }
            }else if(_key==12)
            {                
                // Setting _wbase before passing this instance to ReadObject sends the nested
                // block's keys to the switch above. Clearing it afterwards returns later outer
                // keys to the normal path.
                _wbase = true;
                _input.ReadObject(this);
                _wbase = false;
            }else
            {
                base.ReadKey(_key,_input);
            }
        }

        /// <summary>
        /// Writes the base fields, then this object under key 12. Any Write call on this object
        /// while _wbase is set takes the else branch and emits only the fields below.
        /// </summary>
        public override void Write(ProtoOutput _output)
        {
            if(!_wbase)
            {
                base.Write(_output);
                _wbase = true;
                _output.Write(12, this);
                _wbase = false;
            }else
            {
                // Each field below is compared with its initializer value and skipped when equal.
                // This keeps the block short and relies on the reader starting from the same
                // initializers.
                if (!System.String.IsNullOrEmpty(prefab_id))
                {
                    _output.Write(1, prefab_id);
                }
                if (this.tappable != false)
                {
                    _output.Write(2, this.tappable);
                }
                if (onClosed != null)
                {
                    _output.Write(3, onClosed);
                }
                // Unlike onClosed, strings is passed on with no null check and is written even
                // when empty.
                _output.Write(4, strings);
                if (this.pause != false)
                {
                    _output.Write(6, this.pause);
                }
                // The float checks use !=, so -0.0f counts as zero and is skipped, while NaN
                // differs from 0.0f and is written.
                if (this.offsetX != 0.0f)
                {
                    _output.Write(8, this.offsetX);
                }
                if (this.offsetY != 0.0f)
                {
                    _output.Write(9, this.offsetY);
                }
                if (this.once != false)
                {
                    _output.Write(10, this.once);
                }
                if (this.viewportX != 0.0f)
                {
                    _output.Write(11, this.viewportX);
                }
                if (this.viewportY != 0.0f)
                {
                    _output.Write(12, this.viewportY);
                }
                if (!System.String.IsNullOrEmpty(childPrefab_id))
                {
                    _output.Write(16, childPrefab_id);
                }
                if (this.speakingRemotely != false)
                {
                    _output.Write(17, this.speakingRemotely);
                }
                if (!System.String.IsNullOrEmpty(faction_id))
                {
                    _output.Write(18, faction_id);
                }
                if (this.childOffsetX != 0.0f)
                {
                    _output.Write(19, this.childOffsetX);
                }
                if (this.childOffsetY != 0.0f)
                {
                    _output.Write(20, this.childOffsetY);
                }
                if (!System.String.IsNullOrEmpty(prefabAnimationTrigger))
                {
                    _output.Write(21, prefabAnimationTrigger);
                }
            }
        }
    }
}
