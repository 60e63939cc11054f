/*
 * Holds a set of feature switches, each an array of EnvironmentBool entries, plus string
 * extensions, and maps each array to a fixed field number in the binary format. ReadKey replaces a
 * whole array when its key arrives. Write emits every non-null array under the same number, in
 * ascending key order. Every array starts empty, so a switch missing from the input reads as a
 * zero-length array rather than null.
 */
using valvivex;
using JsonFx.Json;
namespace com.torvinex.wolf.config {
    public class FeatureConfig:ValvivexItem{
        
        /// <summary>
        /// Keys 30 to 33 hold the four login switches, split by platform. The number used in
        /// ReadKey and the one used in Write must match, or the value is lost on a round trip.
        /// </summary>
        public EnvironmentBool[] facebookLoginIos=new EnvironmentBool[0];
        public EnvironmentBool[] facebookLoginAndroid=new EnvironmentBool[0];
        public EnvironmentBool[] googlePlayLoginIos=new EnvironmentBool[0];
        public EnvironmentBool[] googlePlayLoginAndroid=new EnvironmentBool[0];
        /// <summary>
        /// Keys 34 to 37 continue the sequence without gaps.
        /// </summary>
        public EnvironmentBool[] eliteMode=new EnvironmentBool[0];
        public EnvironmentBool[] gameCenterLoginIos=new EnvironmentBool[0];
        public EnvironmentBool[] bundleTimelines=new EnvironmentBool[0];
        public EnvironmentBool[] adxIos=new EnvironmentBool[0];
        /// <summary>
        /// Key 39. Nothing in this class uses key 38, so input that carries it is skipped.
        /// </summary>
        public EnvironmentBool[] allianceProjectContributionsCooldown=new EnvironmentBool[0];
        public EnvironmentBool[] battleCameraTracking=new EnvironmentBool[0];
        /// <summary>
        /// From here through framptInputValidation, the keys run from 41 to 51 in declaration
        /// order.
        /// </summary>
        public EnvironmentBool[] notificationPrefs=new EnvironmentBool[0];
        public EnvironmentBool[] userFingerprinting=new EnvironmentBool[0];
        public EnvironmentBool[] goldHarvestBonusPerk=new EnvironmentBool[0];
        public EnvironmentBool[] avatarsEnabled=new EnvironmentBool[0];
        public EnvironmentBool[] delphineHonourTransfer=new EnvironmentBool[0];
        public EnvironmentBool[] recordOngoingBattle=new EnvironmentBool[0];
        public EnvironmentBool[] restoreOngoingBattle=new EnvironmentBool[0];
        public EnvironmentBool[] leagueHoppingSimpleRules=new EnvironmentBool[0];
        /// <summary>
        /// noahPassAndroid and noahPassIos sit at 49 and 50, one per platform, like the login
        /// switches.
        /// </summary>
        public EnvironmentBool[] noahPassAndroid=new EnvironmentBool[0];
        public EnvironmentBool[] noahPassIos=new EnvironmentBool[0];
        public EnvironmentBool[] framptInputValidation=new EnvironmentBool[0];
        /// <summary>
        /// Key 53. Key 52 is not mapped and is skipped on reading.
        /// </summary>
        public EnvironmentBool[] shareReplay=new EnvironmentBool[0];
        public EnvironmentBool[] adjustTracking=new EnvironmentBool[0];
        /// <summary>
        /// Keys 54 to 57 close the switch range; 57 is the highest switch number in use.
        /// </summary>
        public EnvironmentBool[] disableIAPs=new EnvironmentBool[0];
        public EnvironmentBool[] troopReturnTimes=new EnvironmentBool[0];
        public EnvironmentBool[] localyticsEnabled=new EnvironmentBool[0];
        /// <summary>
        /// Stored at key 200, well past the switch numbers.
        /// </summary>
        public StringKeyStringValuePair[] extensions=new StringKeyStringValuePair[0];
        
        public FeatureConfig():base(null){
        }
        
        public FeatureConfig(ValvivexRoot root):base(root){
        }
        
        /// <summary>
        /// Each case assigns the array returned by ReadObjects. If a key appears twice in the
        /// input, the later array replaces the earlier one rather than being merged with it.
        /// </summary>
        override protected void ReadKey(int _key, ProtoInput _input) {
            switch(_key){
                case 30:
                    // The cast requires ReadObjects to return an EnvironmentBool[] for these keys;
                    // any other array type throws InvalidCastException here.
                    this.facebookLoginIos=(EnvironmentBool[])_input.ReadObjects(typeof(EnvironmentBool));
                    break;
                case 31:
                    this.facebookLoginAndroid=(EnvironmentBool[])_input.ReadObjects(typeof(EnvironmentBool));
                    break;
                case 32:
                    this.googlePlayLoginIos=(EnvironmentBool[])_input.ReadObjects(typeof(EnvironmentBool));
                    break;
                case 33:
                    this.googlePlayLoginAndroid=(EnvironmentBool[])_input.ReadObjects(typeof(EnvironmentBool));
                    break;
                case 34:
                    this.eliteMode=(EnvironmentBool[])_input.ReadObjects(typeof(EnvironmentBool));
                    break;
                case 35:
                    this.gameCenterLoginIos=(EnvironmentBool[])_input.ReadObjects(typeof(EnvironmentBool));
                    break;
                case 36:
                    this.bundleTimelines=(EnvironmentBool[])_input.ReadObjects(typeof(EnvironmentBool));
                    break;
                case 37:
                    this.adxIos=(EnvironmentBool[])_input.ReadObjects(typeof(EnvironmentBool));
                    break;
                case 39:
                    this.allianceProjectContributionsCooldown=(EnvironmentBool[])_input.ReadObjects(typeof(EnvironmentBool));
                    break;
                case 40:
                    this.battleCameraTracking=(EnvironmentBool[])_input.ReadObjects(typeof(EnvironmentBool));
                    break;
                case 41:
                    this.notificationPrefs=(EnvironmentBool[])_input.ReadObjects(typeof(EnvironmentBool));
                    break;
                case 42:
                    this.userFingerprinting=(EnvironmentBool[])_input.ReadObjects(typeof(EnvironmentBool));
                    break;
                case 43:
                    this.goldHarvestBonusPerk=(EnvironmentBool[])_input.ReadObjects(typeof(EnvironmentBool));
                    break;
                case 44:
                    this.avatarsEnabled=(EnvironmentBool[])_input.ReadObjects(typeof(EnvironmentBool));
                    break;
                case 45:
                    this.delphineHonourTransfer=(EnvironmentBool[])_input.ReadObjects(typeof(EnvironmentBool));
                    break;
                case 46:
                    this.recordOngoingBattle=(EnvironmentBool[])_input.ReadObjects(typeof(EnvironmentBool));
                    break;
                case 47:
                    this.restoreOngoingBattle=(EnvironmentBool[])_input.ReadObjects(typeof(EnvironmentBool));
                    break;
                case 48:
                    this.leagueHoppingSimpleRules=(EnvironmentBool[])_input.ReadObjects(typeof(EnvironmentBool));
                    break;
                case 49:
                    this.noahPassAndroid=(EnvironmentBool[])_input.ReadObjects(typeof(EnvironmentBool));
                    break;
                case 50:
                    this.noahPassIos=(EnvironmentBool[])_input.ReadObjects(typeof(EnvironmentBool));
                    break;
                case 51:
                    this.framptInputValidation=(EnvironmentBool[])_input.ReadObjects(typeof(EnvironmentBool));
                    break;
                case 53:
                    this.shareReplay=(EnvironmentBool[])_input.ReadObjects(typeof(EnvironmentBool));
                    break;
                case 54:
                    this.adjustTracking=(EnvironmentBool[])_input.ReadObjects(typeof(EnvironmentBool));
                    break;
                case 55:
                    this.disableIAPs=(EnvironmentBool[])_input.ReadObjects(typeof(EnvironmentBool));
                    break;
                case 56:
                    this.troopReturnTimes=(EnvironmentBool[])_input.ReadObjects(typeof(EnvironmentBool));
                    break;
                case 57:
                    this.localyticsEnabled=(EnvironmentBool[])_input.ReadObjects(typeof(EnvironmentBool));
                    break;
                // Extensions have a different element type, so this case casts to
                // StringKeyStringValuePair[] instead.
                case 200:
                    this.extensions=(StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair));
                    break;
                // Any unmapped key, including 38 and 52, is skipped so the rest of the message
                // still reads.
                default:
                    _input.Skip();
                    break;
            }
        }
        
        /// <summary>
        /// Writes in ascending key order, mirroring ReadKey. An array set to null is left out
        /// entirely, while an empty array is still passed to the output.
        /// </summary>
        override public void Write(ProtoOutput _output) {
            // Adding a switch needs a field, a ReadKey case and a line here, all using the same
            // unused number.
            if(this.facebookLoginIos!=null)_output.Write(30, this.facebookLoginIos);
            if(this.facebookLoginAndroid!=null)_output.Write(31, this.facebookLoginAndroid);
            if(this.googlePlayLoginIos!=null)_output.Write(32, this.googlePlayLoginIos);
            if(this.googlePlayLoginAndroid!=null)_output.Write(33, this.googlePlayLoginAndroid);
            // For example, an eliteMode array with two entries goes out under key 34, and ReadKey
            // case 34 assigns the array read back from it.
            if(this.eliteMode!=null)_output.Write(34, this.eliteMode);
            if(this.gameCenterLoginIos!=null)_output.Write(35, this.gameCenterLoginIos);
            if(this.bundleTimelines!=null)_output.Write(36, this.bundleTimelines);
            if(this.adxIos!=null)_output.Write(37, this.adxIos);
            if(this.allianceProjectContributionsCooldown!=null)_output.Write(39, this.allianceProjectContributionsCooldown);
            if(this.battleCameraTracking!=null)_output.Write(40, this.battleCameraTracking);
            if(this.notificationPrefs!=null)_output.Write(41, this.notificationPrefs);
            if(this.userFingerprinting!=null)_output.Write(42, this.userFingerprinting);
            if(this.goldHarvestBonusPerk!=null)_output.Write(43, this.goldHarvestBonusPerk);
            if(this.avatarsEnabled!=null)_output.Write(44, this.avatarsEnabled);
            if(this.delphineHonourTransfer!=null)_output.Write(45, this.delphineHonourTransfer);
            if(this.recordOngoingBattle!=null)_output.Write(46, this.recordOngoingBattle);
            if(this.restoreOngoingBattle!=null)_output.Write(47, this.restoreOngoingBattle);
            if(this.leagueHoppingSimpleRules!=null)_output.Write(48, this.leagueHoppingSimpleRules);
            if(this.noahPassAndroid!=null)_output.Write(49, this.noahPassAndroid);
            if(this.noahPassIos!=null)_output.Write(50, this.noahPassIos);
            if(this.framptInputValidation!=null)_output.Write(51, this.framptInputValidation);
            // There is no write for 52, matching the gap in ReadKey.
            if(this.shareReplay!=null)_output.Write(53, this.shareReplay);
            if(this.adjustTracking!=null)_output.Write(54, this.adjustTracking);
            if(this.disableIAPs!=null)_output.Write(55, this.disableIAPs);
            if(this.troopReturnTimes!=null)_output.Write(56, this.troopReturnTimes);
            if(this.localyticsEnabled!=null)_output.Write(57, this.localyticsEnabled);
            // Written last, after all the switch arrays.
            if(this.extensions!=null)_output.Write(200, this.extensions);
        }
    }
}
