/*
 * Holds one string key and one string value, read from protobuf-style field 1 and field 2; unknown
 * fields are skipped.
 */
using System.ComponentModel;

namespace valvivex
{
    public class StringKeyStringValuePair : ValvivexItem
    {
        /// <summary>
        /// Passing null makes the base constructor fall back to ValvivexItem.DefaultRoot.
        /// </summary>
        public StringKeyStringValuePair() : base(null) { }

        public string key = string.Empty;

        [DefaultValue("")]
        public string value = string.Empty;

        protected override void ReadKey(int _key, ProtoInput _input)
        { switch (_key) { case 1: key = _input.ReadString(); break; case 2: value = _input.ReadString(); break; default: _input.Skip(); break; } }

        public override void Write(ProtoOutput _output)
        {
            // Null or empty strings are not written at all, so they take up no bytes.
            if (string.IsNullOrEmpty(key) == false) { _output.Write(1, key); }
            if (string.IsNullOrEmpty(value) == false) { _output.Write(2, value); }
        }
    }
} // namespace valvivex
