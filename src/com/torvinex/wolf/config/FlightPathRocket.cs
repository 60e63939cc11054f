/*
 * Adds rocket-arc floats to a flight path template and keeps them in a nested block under key 81.
 * This way their numbers 1 to 4 do not clash with the base class's key 1 for id. The _wbase flag
 * tells ReadKey and Write whether they are working on the outer message or on the nested one. The
 * flag is set only around the nested call and reset afterwards.
 */
using valvivex;
using JsonFx.Json;
using System.ComponentModel;
namespace com.torvinex.wolf.config {
    public class FlightPathRocket:FlightPathTemplate{
        [DefaultValue(0f)]

        public float peakHeight=0F;
        [DefaultValue(0f)]

        public float riseDistance=0F;
        [DefaultValue(0f)]

        public float dropDistance=0F;
        [DefaultValue(0f)]

        public float variance=0F;
        /// <summary>
        /// True only while the key 81 block is being read or written.
        /// </summary>
        bool _wbase=false;
        
        public FlightPathRocket(){
        }
        
        public FlightPathRocket(ValvivexRoot root):base(root){
        }
        
        override protected void ReadKey(int _key, ProtoInput _input) {
            if(_wbase) {
                switch(_key){
                    case 1:
                        this.peakHeight=_input.ReadFloat();
                        break;
                    case 2:
                        this.riseDistance=_input.ReadFloat();
                        break;
                    case 3:
                        this.dropDistance=_input.ReadFloat();
                        break;
                    case 4:
                        this.variance=_input.ReadFloat();
                        break;
                    default:
                        base.ReadKey(_key, _input);
                        break;
                }
            } else {
                // Outside the nested block, every key except 81 goes to the base class, so id and
                // extensions are read as for a plain template.
                if(_key!=81) {
                    base.ReadKey(_key, _input);
                } else {
                    _wbase=true;
                    _input.ReadObject(this);
                    _wbase=false;
                }
            }
        }
        
        override public void Write(ProtoOutput _output) {
            if(!_wbase) {
                base.Write(_output);
                _wbase=true;
                // Writes this object again under key 81; with _wbase now true, a Write call on
                // this object takes the else branch. Example: id "a" and peakHeight 2.5 give key 1
                // "a", then key 81 holding key 1 = 2.5. Key 81 is still written when all four
                // floats are 0.
                _output.Write(81, this);
                _wbase=false;
            } else {
                if(this.peakHeight!=0) {
                    _output.Write(1, this.peakHeight);
                }
                if(this.riseDistance!=0) {
                    _output.Write(2, this.riseDistance);
                }
                if(this.dropDistance!=0) {
                    _output.Write(3, this.dropDistance);
                }
                if(this.variance!=0) {
                    _output.Write(4, this.variance);
                }
            }
        }
    }
}
