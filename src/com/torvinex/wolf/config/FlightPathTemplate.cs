/*
 * Base type for flight paths, holding an id and extensions, plus a factory that picks the concrete
 * class from the message before reading it. ReadAndCreate scans ahead, then rewinds and reads the
 * full message into the chosen object.
 */
using valvivex;
using System;
using JsonFx.Json;
using System.ComponentModel;
namespace com.torvinex.wolf.config {
    public class FlightPathTemplate:ValvivexItem, DerivedValvivexItem{
        [DefaultValue("")]

        public string id=String.Empty;
        public StringKeyStringValuePair[] extensions=new StringKeyStringValuePair[0];
        
        public FlightPathTemplate():base(null){
        }
        
        public FlightPathTemplate(ValvivexRoot root):base(root){
        }
        
        override protected void ReadKey(int _key, ProtoInput _input) {
            switch(_key){
                case 1:
                    this.id=_input.ReadString();
                    break;
                case 81:
                    _input.ReadObject(this);
                    break;
                case 100:
                    this.extensions=(StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair));
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }
        /// <summary>
        /// Scans field headers from a checkpoint: key 81 picks FlightPathRocket, a header of 0 ends
        /// the scan, and any other field is skipped. It then rewinds so that the chosen object
        /// reads every field, including the ones passed over. Example: id, then extensions, then 81
        /// gives a rocket with all three read.
        /// </summary>
        public static FlightPathTemplate ReadAndCreate(ProtoInput _input) {
            ProtoInput.CheckpointItem checkpoint=_input.StartCheckPoint();
            FlightPathTemplate _ret=null;
            while(_ret==null) {
                int _k=_input.ReadFieldHeader();
                if(_k==0)break;
                switch(_k) {
                    case 81:
                        _ret=new FlightPathRocket();
                        break;
                    default:
                        _input.Skip();
                        break;
                }
            }
            // If no key 81 was found, the result is a plain FlightPathTemplate.
            if(_ret==null)_ret=new FlightPathTemplate();
            _input.RestoreCheckpoint(checkpoint);
            _input.ReadObject(_ret);
            return _ret;
        }
        
        override public void Write(ProtoOutput _output) {
            if(!string.IsNullOrEmpty(this.id)) {
                _output.Write(1, this.id);
            }
            if(this.extensions!=null)_output.Write(100, this.extensions);
        }
    }
}
