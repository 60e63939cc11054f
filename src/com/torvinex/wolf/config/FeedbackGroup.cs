/*
 * Groups FeedbackItem entries under an id and serialises them by numbered keys: id at 1, the items
 * at 2 and the extensions at 10. The items are read through ReadObjects as FeedbackItem objects,
 * so reading a group also reads its items.
 */
using valvivex;
using System;
using JsonFx.Json;
using System.ComponentModel;
namespace com.torvinex.wolf.config {
    public class FeedbackGroup:ValvivexItem{
        [DefaultValue("")]

        public string id=String.Empty;
        public FeedbackItem[] feedbacks=new FeedbackItem[0];
        public StringKeyStringValuePair[] extensions=new StringKeyStringValuePair[0];
        
        public FeedbackGroup():base(null){
        }
        
        public FeedbackGroup(ValvivexRoot root):base(root){
        }
        
        override protected void ReadKey(int _key, ProtoInput _input) {
            switch(_key){
                case 1:
                    this.id=_input.ReadString();
                    break;
                case 2:
                    this.feedbacks=(FeedbackItem[])_input.ReadObjects(typeof(FeedbackItem));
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
            // An empty or null id is omitted; on reading, its absence leaves the String.Empty
            // initializer in place.
            if(!string.IsNullOrEmpty(this.id)) {
                _output.Write(1, this.id);
            }
            // A null array is skipped, but an empty one is still passed to Write.
            if(this.feedbacks!=null)_output.Write(2, this.feedbacks);
            if(this.extensions!=null)_output.Write(10, this.extensions);
        }
    }
}
