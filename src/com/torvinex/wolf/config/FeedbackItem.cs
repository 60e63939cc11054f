/*
 * Links a feedback entry by id to three other config objects: a feedback layer, a vfx asset and an
 * asset pool. Only the three id strings are serialised, under keys 1 to 3. The matching properties
 * look each id up in the GameConfig database on demand and cache the result in the private field
 * beside that id. An item whose ids are all empty writes nothing.
 */
using valvivex;
using System;
using JsonFx.Json;
using System.ComponentModel;
namespace com.torvinex.wolf.config {
    public class FeedbackItem:ValvivexItem{
        private FeedbackLayer _feedbackLayer;
        [DefaultValue("")]

        public string feedbackLayer_id=String.Empty;
        private UnityAsset _vfx;
        [DefaultValue("")]

        public string vfx_id=String.Empty;
        private AssetPoolConfig _vfxPool;
        [DefaultValue("")]

        public string vfxPool_id=String.Empty;
        
        public FeedbackItem():base(null){
        }
        
        public FeedbackItem(ValvivexRoot root):base(root){
        }
        /// <summary>
        /// Each getter reruns its lookup only when _IsPropertyDirty returns true for its cache and
        /// id pair. JsonIgnore keeps the resolved objects out of JSON, so only the ids are stored.
        /// </summary>
        [JsonIgnore]
        public FeedbackLayer feedbackLayer{
            get{
                if(_IsPropertyDirty(_feedbackLayer, feedbackLayer_id)){
                    _feedbackLayer=GetDb<GameConfig>().GetFeedbackLayerById(feedbackLayer_id);
                }
                return _feedbackLayer;
            }
        }
        [JsonIgnore]
        public UnityAsset vfx{
            get{
                if(_IsPropertyDirty(_vfx, vfx_id)){
                    _vfx=GetDb<GameConfig>().GetUnityAssetById(vfx_id);
                }
                return _vfx;
            }
        }
        [JsonIgnore]
        public AssetPoolConfig vfxPool{
            get{
                if(_IsPropertyDirty(_vfxPool, vfxPool_id)){
                    // The pool comes from GetPoolById.
                    _vfxPool=GetDb<GameConfig>().GetPoolById(vfxPool_id);
                }
                return _vfxPool;
            }
        }
        
        override protected void ReadKey(int _key, ProtoInput _input) {
            switch(_key){
                case 1:
                    this.feedbackLayer_id=_input.ReadString();
                    break;
                case 2:
                    this.vfx_id=_input.ReadString();
                    break;
                case 3:
                    this.vfxPool_id=_input.ReadString();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }
        
        override public void Write(ProtoOutput _output) {
            // Each id is optional; an absent key leaves the String.Empty initializer in place.
            if(!string.IsNullOrEmpty(this.feedbackLayer_id)) {
                _output.Write(1, this.feedbackLayer_id);
            }
            if(!string.IsNullOrEmpty(this.vfx_id)) {
                _output.Write(2, this.vfx_id);
            }
            if(!string.IsNullOrEmpty(this.vfxPool_id)) {
                _output.Write(3, this.vfxPool_id);
            }
        }
    }
}
