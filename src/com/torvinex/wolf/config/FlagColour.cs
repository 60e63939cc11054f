/*
 * Stores one flag colour as an id and a colour string, plus extensions, under keys 1, 2 and 1000.
 * The colour text is kept exactly as read; nothing here parses or checks it.
 */
using valvivex;
using System;
using JsonFx.Json;
using System.ComponentModel;
namespace com.torvinex.wolf.config {
    public class FlagColour:ValvivexItem{
        
        public string id=String.Empty;
        [DefaultValue("")]

        public string colour=String.Empty;
        public StringKeyStringValuePair[] extensions=new StringKeyStringValuePair[0];
        
        public FlagColour():base(null){
        }
        
        public FlagColour(ValvivexRoot root):base(root){
        }
        
        override protected void ReadKey(int _key, ProtoInput _input) {
            switch(_key){
                case 1:
                    this.id=_input.ReadString();
                    break;
                case 2:
                    this.colour=_input.ReadString();
                    break;
                // Extensions sit at 1000 in this class rather than 10 or 200, so this number must
                // match the 1000 used in Write.
                case 1000:
                    this.extensions=(StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair));
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }
        
        override public void Write(ProtoOutput _output) {
            // id is written even when it is empty; colour is written only when set.
            _output.Write(1, this.id);
            if(!string.IsNullOrEmpty(this.colour)) {
                _output.Write(2, this.colour);
            }
            if(this.extensions!=null)_output.Write(1000, this.extensions);
        }
    }
}
