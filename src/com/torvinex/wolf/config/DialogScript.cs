/*
 * Pairs an id with a dialogue string and reads or writes them under keys 1 and 2 of the keyed
 * binary format, skipping any other key on read.
 */
namespace com.torvinex.wolf.config
{
    using System.ComponentModel;
    using JsonFx.Json;
    using valvivex;

    public class DialogScript : ValvivexItem
    {
        public DialogScript() : base(null) { }
        public DialogScript(ValvivexRoot root) : base(root) { }

        /// <summary>
        /// Id  
        /// </summary>
        [DefaultValue("")]
        public string 	id = string.Empty;
        
        /// <summary>
        /// Dialogue
        /// </summary>
        [DefaultValue("")]
        public string 	dialogue = string.Empty;
        
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1: id = _input.ReadString(); break;
                case 2: dialogue = _input.ReadString(); break;
                default: _input.Skip(); break;
            }
        }
        
        /// <summary>
        /// id is left out when null or empty and dialogue when it equals string.Empty; either way
        /// the reader keeps string.Empty from the initialiser.
        /// </summary>
        public override void Write(ProtoOutput _output)
        {
            if (!string.IsNullOrEmpty(id)) _output.Write(1, id);
            if (dialogue != string.Empty) _output.Write(2, dialogue);
        }
    }
}
