/*
 * Holds one key string paired with an array of sfx entries and moves them to and from the keyed
 * binary format. ReadKey fills one field per incoming key, and Write emits the same fields under
 * the same numbers.
 */
using valvivex;
using System;
using JsonFx.Json;
namespace com.torvinex.wolf.config {
    public class FactionSFXEntry:ValvivexItem{
        
        public string key=String.Empty;
        public StringKeyUnityAssetValuePair[] sfx=new StringKeyUnityAssetValuePair[0];
        
        public FactionSFXEntry():base(null){
        }
        
        public FactionSFXEntry(ValvivexRoot root):base(root){
        }
        
        /// <summary>
        /// Unknown keys are skipped, so input that carries extra fields still loads.
        /// </summary>
        override protected void ReadKey(int _key, ProtoInput _input) {
            switch(_key){
                case 1:
                    this.key=_input.ReadString();
                    break;
                case 2:
                    this.sfx=(StringKeyUnityAssetValuePair[])_input.ReadObjects(typeof(StringKeyUnityAssetValuePair));
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }
        
        override public void Write(ProtoOutput _output) {
            // key is written even when empty, while sfx is written only when it is not null.
            _output.Write(1, this.key);
            if(this.sfx!=null)_output.Write(2, this.sfx);
        }
    }
}
