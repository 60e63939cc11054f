using System.IO;

namespace valvivex
{
    /// <summary>
    /// A message in the protobuf wire encoding. Read walks the fields of the current message and
    /// hands each one to ReadKey; Write puts the fields out through a ProtoOutput.
    /// </summary>
    public abstract class ProtoItem
    {
        public virtual void Read(ProtoInput input)
        {
            int key;
            while ((key = input.ReadFieldHeader()) != 0) { ReadKey(key, input); }
        }

        /// <summary>
        /// Reads the value of field <paramref name="key"/>, whose header has just been read. A
        /// type with no fields of its own skips everything.
        /// </summary>
        protected virtual void ReadKey(int key, ProtoInput input) { input.Skip(); }

        /// <summary>
        /// A type with no fields of its own writes nothing.
        /// </summary>
        public virtual void Write(ProtoOutput output) { }

        public byte[] ToBytes(int initialCapacity)
        {
            using (MemoryStream ms = new MemoryStream(initialCapacity))
            { ToStream(ms, initialCapacity); return ms.ToArray(); }
        }

        public void ToStream(Stream stream, int initialCapacity)
        {
            ProtoOutput output = new ProtoOutput(initialCapacity);
            Write(output);
            output.WriteTo(stream);
        }

        public virtual ProtoItem DeepCopy() { return ProtoInput.FromBytes(ToBytes(128), GetType(), null); }
    }
} // namespace valvivex
