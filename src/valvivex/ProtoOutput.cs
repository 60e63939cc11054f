using System.IO;
using System.Text;

namespace valvivex
{
    /// <summary>
    /// Writes fields in the protobuf wire encoding: a varint header (field number and WireType),
    /// then the value. Unsigned numbers and bools are varints, the *Z methods zigzag-encode signed
    /// numbers, floats are fixed32, and strings and nested messages are length-delimited. An array
    /// is written as one entry per element under the same field number; ProtoInput gathers such
    /// entries back into an array.
    /// </summary>
    public class ProtoOutput
    {
        MemoryStream _buffer;
        readonly int _initialCapacity;

        public ProtoOutput(int initialCapacity = 128)
        { _initialCapacity = initialCapacity; _buffer = new MemoryStream(initialCapacity); }

        public void WriteTo(Stream stream) { _buffer.WriteTo(stream); }

        public byte[] ToArray() { return _buffer.ToArray(); }

        public void Write(uint field, bool value) { WriteHeader(field, WireType.Varint); WriteVarint(value ? 1UL : 0UL); }

        public void Write(uint field, uint value) { WriteHeader(field, WireType.Varint); WriteVarint(value); }

        public void Write(uint field, ulong value) { WriteHeader(field, WireType.Varint); WriteVarint(value); }

        public void WriteZ(uint field, int value) { WriteHeader(field, WireType.Varint); WriteVarint((uint)((value << 1) ^ (value >> 31))); }

        public void WriteZ(uint field, long value) { WriteHeader(field, WireType.Varint); WriteVarint((ulong)((value << 1) ^ (value >> 63))); }

        public void Write(uint field, float value)
        {
            WriteHeader(field, WireType.Fixed32);
            uint bits = (uint)System.BitConverter.SingleToInt32Bits(value);
            for (int i = 0; i < 4; i++) { _buffer.WriteByte((byte)(bits >> (8 * i))); }
        }

        /// <summary>
        /// A null string writes nothing and reads back as the field's initializer.
        /// </summary>
        public void Write(uint field, string value)
        { if (value != null) { WriteHeader(field, WireType.String); WriteBlock(Encoding.UTF8.GetBytes(value)); } }

        /// <summary>
        /// The nested message is always written, even when it has no fields, because its field
        /// number alone may be what marks its type (see the ReadAndCreate factories).
        /// </summary>
        public void Write(uint field, ProtoItem item)
        {
            if (item == null) { return; }
            MemoryStream outer = _buffer;
            _buffer = new MemoryStream(_initialCapacity);
            byte[] inner;
            try { item.Write(this); inner = _buffer.ToArray(); }
            finally { _buffer = outer; }
            WriteHeader(field, WireType.String);
            WriteBlock(inner);
        }

        public void Write(uint field, ProtoItem[] items)
        { if (items != null) { for (int i = 0; i < items.Length; i++) { Write(field, items[i]); } } }

        /// <summary>
        /// A null element is written as an empty string, so the element count is kept.
        /// </summary>
        public void Write(uint field, string[] values)
        { if (values != null) { for (int i = 0; i < values.Length; i++) { Write(field, values[i] ?? string.Empty); } } }

        public void Write(uint field, float[] values)
        { if (values != null) { for (int i = 0; i < values.Length; i++) { Write(field, values[i]); } } }

        public void WriteZ(uint field, int[] values)
        { if (values != null) { for (int i = 0; i < values.Length; i++) { WriteZ(field, values[i]); } } }

        void WriteHeader(uint field, WireType wireType) { WriteVarint(((ulong)field << 3) | (uint)wireType); }

        void WriteBlock(byte[] bytes) { WriteVarint((ulong)bytes.Length); _buffer.Write(bytes, 0, bytes.Length); }

        void WriteVarint(ulong value)
        {
            while (value >= 0x80) { _buffer.WriteByte((byte)(value | 0x80)); value >>= 7; }
            _buffer.WriteByte((byte)value);
        }
    }
} // namespace valvivex
