/*
 * Describes one FAQ entry that points at its category through category_id, along with a title, a
 * description and a sort order, and serialises it by numbered keys. The category property resolves
 * that id to a FaqCategory through the GameConfig database and caches it in _category. ReadKey and
 * Write share key numbers 1 to 5 and 10, and Write leaves out empty strings and a zero order.
 */
using valvivex;
using System;
using JsonFx.Json;
using System.ComponentModel;
namespace com.torvinex.wolf.config {
    public class FaqItem:ValvivexItem{
        
        public string id=String.Empty;
        private FaqCategory _category;
        [DefaultValue("")]

        public string category_id=String.Empty;
        [DefaultValue("")]

        public string title=String.Empty;
        [DefaultValue("")]

        public string desc=String.Empty;
        [DefaultValue(0)]

        public int order=0;
        public StringKeyStringValuePair[] extensions=new StringKeyStringValuePair[0];
        
        public FaqItem():base(null){
        }
        
        public FaqItem(ValvivexRoot root):base(root){
        }
        /// <summary>
        /// This property is not part of the JSON form. The lookup is redone only when
        /// _IsPropertyDirty(_category, category_id) is true; otherwise the cached category is
        /// returned.
        /// </summary>
        [JsonIgnore]
        public FaqCategory category{
            get{
                if(_IsPropertyDirty(_category, category_id)){
                    _category=GetDb<GameConfig>().GetFaqCategoryById(category_id);
                }
                return _category;
            }
        }
        
        override protected void ReadKey(int _key, ProtoInput _input) {
            switch(_key){
                case 1:
                    this.id=_input.ReadString();
                    break;
                case 2:
                    this.category_id=_input.ReadString();
                    break;
                case 3:
                    this.title=_input.ReadString();
                    break;
                case 4:
                    this.desc=_input.ReadString();
                    break;
                case 5:
                    // Paired with WriteZ for key 5 in Write.
                    this.order=_input.ReadIntZ();
                    break;
                case 10:
                    this.extensions=(StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair));
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }
        
        override public void Write(ProtoOutput _output) {
            // id is written unconditionally.
            _output.Write(1, this.id);
            // An empty or null category_id is left out; on reading, its absence leaves the
            // String.Empty initializer in place.
            if(!string.IsNullOrEmpty(this.category_id)) {
                _output.Write(2, this.category_id);
            }
            if(this.title!=string.Empty) {
                _output.Write(3, this.title);
            }
            if(this.desc!=string.Empty) {
                _output.Write(4, this.desc);
            }
            if(this.order!=0) {
                _output.WriteZ(5, this.order);
            }
            if(this.extensions!=null)_output.Write(10, this.extensions);
        }
    }
}
