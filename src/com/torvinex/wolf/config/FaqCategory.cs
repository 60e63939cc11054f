/*
 * Describes one FAQ category and serialises it by numbered keys: text fields, an image reference,
 * a sort order, an optional body and a news-feed reference. The image is stored only as image_id,
 * and the image property turns that id into an asset through the GameConfig database, keeping the
 * result in _image. Write leaves out empty text fields and an order of 0. A reader that starts
 * from the field initializers therefore gets the same values back.
 */
using valvivex;
using System;
using JsonFx.Json;
using System.ComponentModel;
namespace com.torvinex.wolf.config {
    public class FaqCategory:ValvivexItem{
        
        public string id=String.Empty;
        /// <summary>
        /// Cache behind the image property; it is filled on demand and is not written by Write.
        /// </summary>
        private UnityAsset _image;
        [DefaultValue("")]

        public string title=String.Empty;
        [DefaultValue("")]

        public string desc=String.Empty;
        [DefaultValue("")]

        public string image_id=String.Empty;
        [DefaultValue(0)]

        public int order=0;
        [DefaultValue("")]

        public string body=String.Empty;
        [DefaultValue("")]

        public string newsFeedId=String.Empty;
        public StringKeyStringValuePair[] extensions=new StringKeyStringValuePair[0];
        
        public FaqCategory():base(null){
        }
        
        public FaqCategory(ValvivexRoot root):base(root){
        }
        /// <summary>
        /// JsonIgnore keeps the resolved asset out of JSON, so only image_id is stored. The lookup
        /// reruns when _IsPropertyDirty(_image, image_id) returns true; otherwise the cached asset
        /// is returned.
        /// </summary>
        [JsonIgnore]
        public UnityAsset image{
            get{
                if(_IsPropertyDirty(_image, image_id)){
                    _image=GetDb<GameConfig>().GetUnityAssetById(image_id);
                }
                return _image;
            }
        }
        
        override protected void ReadKey(int _key, ProtoInput _input) {
            switch(_key){
                case 1:
                    this.id=_input.ReadString();
                    break;
                case 2:
                    this.title=_input.ReadString();
                    break;
                case 3:
                    this.desc=_input.ReadString();
                    break;
                case 4:
                    this.image_id=_input.ReadString();
                    break;
                case 5:
                    // Read with ReadIntZ to match the WriteZ that Write uses for key 5.
                    this.order=_input.ReadIntZ();
                    break;
                case 6:
                    this.body=_input.ReadString();
                    break;
                case 7:
                    this.newsFeedId=_input.ReadString();
                    break;
                // Keys 8 and 9 are not read here and fall through to Skip.
                case 10:
                    this.extensions=(StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair));
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }
        
        override public void Write(ProtoOutput _output) {
            // id is written even when it is empty.
            _output.Write(1, this.id);
            if(this.title!=string.Empty) {
                _output.Write(2, this.title);
            }
            if(this.desc!=string.Empty) {
                _output.Write(3, this.desc);
            }
            if(!string.IsNullOrEmpty(this.image_id)) {
                _output.Write(4, this.image_id);
            }
            if(this.order!=0) {
                _output.WriteZ(5, this.order);
            }
            if(this.body!=string.Empty) {
                _output.Write(6, this.body);
            }
            if(!string.IsNullOrEmpty(this.newsFeedId)) {
                _output.Write(7, this.newsFeedId);
            }
            if(this.extensions!=null)_output.Write(10, this.extensions);
        }
    }
}
