/*
 * Holds the knockback range and animation name for a projectile dodge and reads or writes them
 * under keys 1 and 3 of the keyed binary format.
 */
namespace com.torvinex.wolf.config
{
    using System.ComponentModel;
    using valvivex;

    public class DodgeProjectileEffect : ValvivexItem
    {
        public DodgeProjectileEffect() : base(null) { }
        public DodgeProjectileEffect(ValvivexRoot root) : base(root) { }

        /// <summary>
        /// Knockback  
        /// </summary>
        [DefaultValue(null)]
        public FloatRange 	    knockback;
        
        /// <summary>
        /// Animation  
        /// </summary>
        [DefaultValue("DodgeBackflip")]
        public string 	        animation = "DodgeBackflip";
        
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1: knockback = (FloatRange)_input.ReadObject(typeof(FloatRange)); break;
                case 3: animation = _input.ReadString(); break;
                default: _input.Skip(); break;
            }
        }
        
        /// <summary>
        /// knockback is written only when set, and animation only when it differs from
        /// "DodgeBackflip", which a reader restores from the initialiser; "Roll" would be written,
        /// but "DodgeBackflip" would not.
        /// </summary>
        public override void Write(ProtoOutput _output)
        {
            if (knockback != null) _output.Write(1, knockback);
            if (animation != "DodgeBackflip") _output.Write(3, animation);
        }
    }
}
