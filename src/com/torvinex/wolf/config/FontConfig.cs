/*
 * Describes a font setup and serialises it by keys 1 to 5 and 200: an id, a font name, a character
 * set, and lists of styles and sizes. Empty strings are left out on writing. The style and size
 * arrays are passed to the output without a null check.
 */
using valvivex;
using System;
using JsonFx.Json;
using System.ComponentModel;
namespace com.torvinex.wolf.config {
    public class FontConfig:ValvivexItem{
        [DefaultValue("")]

        public string id=String.Empty;
        [DefaultValue("")]

        public string fontName=String.Empty;
        [DefaultValue("")]

        public string characters=String.Empty;
        /// <summary>
        /// Both arrays start empty, so input without key 4 or 5 yields zero-length arrays.
        /// </summary>
        public string[] styles=new string[0];
        public int[] sizes=new int[0];
        public StringKeyStringValuePair[] extensions=new StringKeyStringValuePair[0];
        
        public FontConfig():base(null){
        }
        
        public FontConfig(ValvivexRoot root):base(root){
        }
        
        override protected void ReadKey(int _key, ProtoInput _input) {
            switch(_key){
                case 1:
                    this.id=_input.ReadString();
                    break;
                case 2:
                    this.fontName=_input.ReadString();
                    break;
                case 3:
                    this.characters=_input.ReadString();
                    break;
                case 4:
                    this.styles=_input.ReadStrings();
                    break;
                case 5:
                    // Sizes use the Z variants on both sides, ReadIntsZ here and WriteZ in Write;
                    // changing one without the other breaks the round trip.
                    this.sizes=_input.ReadIntsZ();
                    break;
                // Extensions sit at 200, and keys in between are skipped.
                case 200:
                    this.extensions=(StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair));
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }
        
        override public void Write(ProtoOutput _output) {
            if(!string.IsNullOrEmpty(this.id)) {
                _output.Write(1, this.id);
            }
            if(!string.IsNullOrEmpty(this.fontName)) {
                _output.Write(2, this.fontName);
            }
            if(!string.IsNullOrEmpty(this.characters)) {
                _output.Write(3, this.characters);
            }
            // Unlike extensions, styles and sizes are written even when they are empty.
            _output.Write(4, this.styles);
            _output.WriteZ(5, this.sizes);
            if(this.extensions!=null)_output.Write(200, this.extensions);
        }
    }
}
