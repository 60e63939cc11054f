/*
 * Holds a feedback layer's id and string extensions and serialises them by key, with id at 1 and
 * extensions at 10. FeedbackItem refers to layers through its feedbackLayer_id.
 */
using valvivex;
using System;
using JsonFx.Json;
using System.ComponentModel;
namespace com.torvinex.wolf.config {
    public class FeedbackLayer:ValvivexItem{
        [DefaultValue("")]

        public string id=String.Empty;
        public StringKeyStringValuePair[] extensions=new StringKeyStringValuePair[0];
        
        public FeedbackLayer():base(null){
        }
        
        public FeedbackLayer(ValvivexRoot root):base(root){
        }
        
        /// <summary>
        /// Keys other than 1 and 10 are skipped.
        /// </summary>
        override protected void ReadKey(int _key, ProtoInput _input) {
            switch(_key){
                case 1:
                    this.id=_input.ReadString();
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
            // An empty id is not written, and reading such a message leaves id as String.Empty.
            if(!string.IsNullOrEmpty(this.id)) {
                _output.Write(1, this.id);
            }
            if(this.extensions!=null)_output.Write(10, this.extensions);
        }
    }
}
