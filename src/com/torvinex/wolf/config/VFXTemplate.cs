/*
 * Describes one visual effect: its node type, the UnityAsset to play, whether it is continuous,
 * per-faction prefabs and explicit node names. ReadKey and Write map these to keys 1 to 5, and
 * Write omits NoType, an empty effect id and a false continuous flag. The vfxEffect property
 * resolves vfxEffect_id to a UnityAsset through GetDb<GameConfig>() and keeps the result in
 * _vfxEffect.
 */
using valvivex;
using System;
using System.ComponentModel;
namespace com.torvinex.wolf.config {
    /** 
    Resource of a vfx effect on a creature
    */
    [Serializable]
    public class VFXTemplate: ValvivexItem {
        [DefaultValue(VFXNodeType.NoType)]
        public VFXNodeType vfxType =  0;
        private UnityAsset  _vfxEffect;
        [DefaultValue(false)]
        public bool continuous =  false;
        [DefaultValue("")]
        public string vfxEffect_id =  string.Empty;
        /** 
        prefab for each faction
        */
        public FactionPrefab[] factionPrefab = new FactionPrefab[0];
        /** 
        Specific faction nodes to apply prefab to, ignoring the config
        */
        public string[] specificNodes = new string[0];
        public VFXTemplate(): base(null) {}
        
        public VFXTemplate(ValvivexRoot root): base(root) {}
        /// <summary>
        /// Excluded from JSON; vfxEffect_id carries the reference instead. The asset is looked up
        /// again whenever _IsPropertyDirty(_vfxEffect, vfxEffect_id) is true, and otherwise the
        /// cached object is returned.
        /// </summary>
        [JsonFx.Json.JsonIgnoreAttribute()]
        public UnityAsset vfxEffect {
            get {
                if (_IsPropertyDirty(_vfxEffect, vfxEffect_id))	_vfxEffect = GetDb<GameConfig>().GetUnityAssetById(vfxEffect_id);
                return _vfxEffect;
            }
        }
        
        protected override void ReadKey(int _key, ProtoInput _input) {
            switch (_key) {
            case 1:
                vfxType = (VFXNodeType)_input.ReadUint();
                break;
            case 2:
                vfxEffect_id = _input.ReadString();
                break;
            case 3:
                continuous = _input.ReadBool();
                break;
            case 4:
                factionPrefab = _input.ReadObjects(typeof(FactionPrefab)) as FactionPrefab[];
                break;
            case 5:
                specificNodes = _input.ReadStrings();
                break;
            default:
                _input.Skip();
                break;
            }
        }
        
        public override void Write(ProtoOutput _output) {
            if (vfxType != VFXNodeType.NoType)
                _output.Write(1, (uint)vfxType);
            if (false == String.IsNullOrEmpty(vfxEffect_id))
                _output.Write(2, vfxEffect_id);
            if (continuous)
                _output.Write(3, continuous);
            if (null != factionPrefab)
                _output.Write(4, factionPrefab);
            // specificNodes has no null or empty check before being written.
            _output.Write(5, specificNodes);
        }
    }
}
