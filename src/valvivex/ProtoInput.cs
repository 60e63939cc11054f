using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace valvivex
{
    /// <summary>
    /// Reads the protobuf wire encoding written by ProtoOutput. ReadFieldHeader returns the next
    /// field number of the current message, or 0 at its end; the Read* method for that field then
    /// reads the value, or Skip passes over it. A nested message is read under a limit set to its
    /// length, so its fields end where it does. Repeated entries of one field number are gathered
    /// into an array by the plural Read* methods and ReadObjects.
    /// </summary>
    public class ProtoInput
    {
        /// <summary>
        /// The reading state a ReadAndCreate factory rewinds to after peeking at the fields of a
        /// nested message.
        /// </summary>
        public class CheckpointItem
        {
            internal int position;
            internal int limit;
            internal int field;
            internal WireType wireType;
        }

        readonly byte[] _data;
        int _position;
        int _limit;
        int _field;
        WireType _wireType = WireType.None;

        public ProtoInput(byte[] data, ValvivexRoot root)
        { _data = data; _position = 0; _limit = data.Length; Root = root; }

        /// <summary>
        /// The root given to every item read from this input.
        /// </summary>
        public ValvivexRoot Root { get; private set; }

        public static ProtoItem FromBytes(byte[] bytes, Type type, ValvivexRoot root)
        {
            ProtoItem item = (ProtoItem)Activator.CreateInstance(type);
            item.Read(new ProtoInput(bytes, root));
            return item;
        }

        public int ReadFieldHeader()
        {
            if (_position >= _limit) { return 0; }
            ulong tag = ReadVarint();
            _field = (int)(tag >> 3);
            _wireType = (WireType)(int)(tag & 7);
            if (_field == 0) { throw new InvalidDataException("Invalid field header 0 at byte " + (_position - 1)); }
            return _field;
        }

        /// <summary>
        /// Passes over the value of the field whose header was read last.
        /// </summary>
        public void Skip()
        {
            switch (_wireType)
            {
                case WireType.Varint: ReadVarint(); break;
                case WireType.Fixed64: Advance(8); break;
                case WireType.Fixed32: Advance(4); break;
                case WireType.String: Advance(ReadLength()); break;
                case WireType.StartGroup:
                    int group = _field;
                    while (true)
                    {
                        if (ReadFieldHeader() == 0) { throw new EndOfStreamException("Unterminated group " + group); }
                        if (_wireType == WireType.EndGroup) { if (_field == group) { break; } throw new InvalidDataException("Mismatched end of group " + _field); }
                        Skip();
                    }
                    _field = group; _wireType = WireType.StartGroup;
                    break;
                default: throw new InvalidDataException("Cannot skip wire type " + _wireType + " of field " + _field);
            }
        }

        public bool ReadBool() { return ReadVarint() != 0; }

        public uint ReadUint() { return (uint)ReadVarint(); }

        public ulong ReadUlong() { return ReadVarint(); }

        public int ReadIntZ() { uint v = (uint)ReadVarint(); return (int)(v >> 1) ^ -(int)(v & 1); }

        public long ReadLongZ() { ulong v = ReadVarint(); return (long)(v >> 1) ^ -(long)(v & 1); }

        public float ReadFloat()
        {
            Require(4);
            int bits = _data[_position] | (_data[_position + 1] << 8) | (_data[_position + 2] << 16) | (_data[_position + 3] << 24);
            _position += 4;
            return BitConverter.Int32BitsToSingle(bits);
        }

        public string ReadString()
        {
            int length = ReadLength();
            string value = Encoding.UTF8.GetString(_data, _position, length);
            _position += length;
            return value;
        }

        public string[] ReadStrings()
        {
            List<string> values = new List<string>();
            do { values.Add(ReadString()); } while (NextIsSameField());
            return values.ToArray();
        }

        public float[] ReadFloats() { return ReadRepeated(ReadFloat); }

        public uint[] ReadUints() { return ReadRepeated(ReadUint); }

        public int[] ReadIntsZ() { return ReadRepeated(ReadIntZ); }

        /// <summary>
        /// Reads the current length-delimited field as a nested message into <paramref name="item"/>.
        /// Returns the item.
        /// </summary>
        public ProtoItem ReadObject(ProtoItem item)
        {
            int field = _field;
            WireType wireType = _wireType;
            int length = ReadLength();
            int outerLimit = _limit;
            _limit = _position + length;
            item.Read(this);
            _position = _limit;
            _limit = outerLimit;
            _field = field; _wireType = wireType;
            return item;
        }

        public object ReadObject(Type type) { return ReadObject((ProtoItem)Activator.CreateInstance(type)); }

        /// <summary>
        /// Reads the current field and every entry with the same field number that directly
        /// follows it into an array of <paramref name="type"/>. Each element is made by
        /// <paramref name="factory"/> when one is given (a ReadAndCreate that picks a subclass),
        /// else as a plain <paramref name="type"/>.
        /// </summary>
        public Array ReadObjects(Type type, Func<ProtoInput, object> factory = null)
        {
            ArrayList items = new ArrayList();
            do { items.Add(factory != null ? factory(this) : ReadObject(type)); } while (NextIsSameField());
            return items.ToArray(type);
        }

        /// <summary>
        /// Saves the reading state, then enters the current nested message so its field headers
        /// can be scanned. RestoreCheckpoint returns to the saved state, before the message's
        /// length, ready for ReadObject.
        /// </summary>
        public CheckpointItem StartCheckPoint()
        {
            CheckpointItem checkpoint = new CheckpointItem { position = _position, limit = _limit, field = _field, wireType = _wireType };
            int length = ReadLength();
            _limit = _position + length;
            return checkpoint;
        }

        public void RestoreCheckpoint(CheckpointItem checkpoint)
        { _position = checkpoint.position; _limit = checkpoint.limit; _field = checkpoint.field; _wireType = checkpoint.wireType; }

        /// <summary>
        /// A numeric field is gathered from repeated entries; a length-delimited entry holds the
        /// values packed one after another.
        /// </summary>
        T[] ReadRepeated<T>(Func<T> readOne)
        {
            List<T> values = new List<T>();
            do
            {
                if (_wireType == WireType.String)
                {
                    int length = ReadLength();
                    int outerLimit = _limit;
                    _limit = _position + length;
                    while (_position < _limit) { values.Add(readOne()); }
                    _limit = outerLimit;
                }
                else { values.Add(readOne()); }
            } while (NextIsSameField());
            return values.ToArray();
        }

        /// <summary>
        /// Consumes the next header when it repeats the current field number and wire type;
        /// otherwise leaves it for the caller's loop.
        /// </summary>
        bool NextIsSameField()
        {
            if (_position >= _limit) { return false; }
            int position = _position;
            int field = _field;
            WireType wireType = _wireType;
            ReadFieldHeader();
            if (_field == field && _wireType == wireType) { return true; }
            _position = position; _field = field; _wireType = wireType;
            return false;
        }

        int ReadLength()
        {
            ulong length = ReadVarint();
            if (length > (ulong)(_limit - _position)) { throw new EndOfStreamException("Length " + length + " of field " + _field + " runs past the end of its message"); }
            return (int)length;
        }

        ulong ReadVarint()
        {
            ulong value = 0;
            for (int shift = 0; shift < 64; shift += 7)
            {
                Require(1);
                byte b = _data[_position++];
                value |= (ulong)(b & 0x7F) << shift;
                if ((b & 0x80) == 0) { return value; }
            }
            throw new InvalidDataException("Varint longer than 10 bytes in field " + _field);
        }

        void Advance(int count) { Require(count); _position += count; }

        void Require(int count)
        { if (_limit - _position < count) { throw new EndOfStreamException("Field " + _field + " runs past the end of its message"); } }
    }
} // namespace valvivex
