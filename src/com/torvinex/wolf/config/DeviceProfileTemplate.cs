/*
 * Describes graphics defaults for one group of devices and carries them through the keyed binary
 * format. ReadKey assigns each field from its key, reading integers with ReadIntZ and flags with
 * ReadBool, and Write mirrors it with WriteZ and Write. Write emits a field only when it differs
 * from its default, except id, which it writes on every call.
 */
namespace com.torvinex.wolf.config
{
    using System.ComponentModel;
    using JsonFx.Json;
    using valvivex;

    /// <summary>
    /// Platform and Device Specific Graphics Default Options
    /// </summary>
    public class DeviceProfileTemplate : ValvivexItem
    {
        public DeviceProfileTemplate() : base(null) { }
        public DeviceProfileTemplate(ValvivexRoot root) : base(root) { }

        public string           id = string.Empty;

        /// <summary>
        /// Models  
        /// </summary>
        [DefaultValue("")]
        public string 	        models = string.Empty;
        
        /// <summary>
        /// Priority  
        /// </summary>
        [DefaultValue(0)]
        public int 	            priority = 0;
        
        /// <summary>
        /// Quality level  
        /// </summary>
        [DefaultValue(0)]
        public int 	            graphicsQualityLevel = 0;
        
        /// <summary>
        /// Use ultra LOD for sprite animations
        /// </summary>
        [DefaultValue(false)]
        public bool 	        useUltraLOD = false;
        
        /// <summary>
        /// Use low quality assets  
        /// </summary>
        [DefaultValue(false)]
        public bool 	        useLowQualityAssets = false;
        
        /// <summary>
        /// Disable Shadows  
        /// </summary>
        [DefaultValue(false)]
        public bool 	        disableShadows = false;
        
        /// <summary>
        /// Disable Backdround Blur  
        /// </summary>
        [DefaultValue(false)]
        public bool 	        disableBlur = false;
        
        /// <summary>
        /// Unsupported  
        /// </summary>
        [DefaultValue(false)]
        public bool 	        unsupported = false;
        
        /// <summary>
        /// Maximum canvas troops
        /// </summary>
        [DefaultValue(0)]
        public int 	            maxCanvasTroops = 0;
        
        /// <summary>
        /// Extensions  
        /// </summary>
        public StringKeyStringValuePair[] 	extensions = new StringKeyStringValuePair[0];
        
        /// <summary>
        /// Any key without a case here, including one this class never writes, is skipped and
        /// leaves every field unchanged.
        /// </summary>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1: id = _input.ReadString(); break;
                case 2: models = _input.ReadString(); break;
                // Each integer field is read with ReadIntZ because Write emits it with WriteZ, so
                // the read and write calls for keys 3, 4 and 11 must stay paired.
                case 3: priority = _input.ReadIntZ(); break;
                case 4: graphicsQualityLevel = _input.ReadIntZ(); break;
                case 5: useUltraLOD = _input.ReadBool(); break;
                case 6: useLowQualityAssets = _input.ReadBool(); break;
                case 7: disableShadows = _input.ReadBool(); break;
                case 8: disableBlur = _input.ReadBool(); break;
                case 10: unsupported = _input.ReadBool(); break;
                case 11: maxCanvasTroops = _input.ReadIntZ(); break;
                case 100: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
                default: _input.Skip(); break;
            }
        }
        
        /// <summary>
        /// Zero integers and false flags are left out, and the reader then keeps the initialisers 0
        /// and false; a profile holding only defaults writes just id and, because the initial array
        /// is not null, extensions.
        /// </summary>
        public override void Write(ProtoOutput _output)
        {
            _output.Write(1, id);
            if (!string.IsNullOrEmpty(models)) _output.Write(2, models);
            if (priority != 0) _output.WriteZ(3, priority);
            if (graphicsQualityLevel != 0) _output.WriteZ(4, graphicsQualityLevel);
            if (useUltraLOD != false) _output.Write(5, useUltraLOD);
            if (useLowQualityAssets != false) _output.Write(6, useLowQualityAssets);
            if (disableShadows != false) _output.Write(7, disableShadows);
            if (disableBlur != false) _output.Write(8, disableBlur);
            if (unsupported != false) _output.Write(10, unsupported);
            if (maxCanvasTroops != 0) _output.WriteZ(11, maxCanvasTroops);
            if (extensions != null) _output.Write(100, extensions);
        }
    }
}
