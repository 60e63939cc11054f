/*
 * Lists VFX prefab ids for an action and resolves them to UnityAsset entries through GameConfig.
 * The ids go in a nested block under outer key 53 after the base fields.
 */
using valvivex;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
    public class SpawnCanvasEnvironmentalVfxAction: BaseAction
    {
        public SpawnCanvasEnvironmentalVfxAction()
        {
        }
        public SpawnCanvasEnvironmentalVfxAction(ValvivexRoot root): base(root)
        {
        }
        
        public string[] vfxPrefabs_id = new string[0];
        private UnityAsset[] _vfxPrefabs;

        [JsonIgnore]
        public UnityAsset[] vfxPrefabs
        {
            // Unlike single-id properties, this caches on a null check only. The first access
            // fills the array, and later changes to vfxPrefabs_id, such as a ReadKey after that
            // access, leave the returned array as it was.
            get {
                if(_vfxPrefabs == null)
                    _vfxPrefabs = this.GetDb<GameConfig>().GetUnityAssetsList(vfxPrefabs_id);
                return _vfxPrefabs;
            }
        }
        private bool _wbase;
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            if(_wbase)
            {
                switch(_key)
                {
                    case 1:
                        vfxPrefabs_id = _input.ReadStrings();
                        break;
                    default:
                        base.ReadKey(_key,_input);
                        break;
                }
            }else if(_key==53)
            {                
                _wbase = true;
                _input.ReadObject(this);
                _wbase = false;
            }else
            {
                base.ReadKey(_key,_input);
            }
        }

        public override void Write(ProtoOutput _output)
        {
            if(!_wbase)
            {
                base.Write(_output);
                _wbase = true;
                _output.Write(53, this);
                _wbase = false;
            }else
            {
                // The id array is written with no null or empty check.
                _output.Write(1, vfxPrefabs_id);
            }
        }
    }
}
