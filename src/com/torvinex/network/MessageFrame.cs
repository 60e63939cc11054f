/*
 * Writes and reads length-prefixed messages on a byte stream. Write builds the whole frame in one
 * buffer and writes it in one call; Read reads the 8 length bytes, checks them, then reads exactly
 * that many header and body bytes and decodes the header. Read returns null only when the stream
 * ends cleanly between messages; an end inside a message throws.
 */
using System;
using System.IO;
using com.torvinex.network.proto;

namespace com.torvinex.network
{
    /// <summary>
    /// How a message travels on the stream: the header's length and the body's length as 4-byte
    /// big-endian integers, then the encoded header, then the encoded body.
    /// </summary>
    public static class MessageFrame
    {
        /// <summary>
        /// Larger lengths mean the stream is not one of ours.
        /// </summary>
        public const int MaxLength = 16 * 1024 * 1024;

        public static void Write(Stream stream, ServerClientMessageHeader header, byte[] body)
        {
            // The header is encoded first, since its length goes into the frame's first 4 bytes.
            byte[] headerBytes = header.ToBytes(64);
            if (body == null)
            {
                // A null body is sent as a zero-length body.
                body = new byte[0];
            }

            // A 10-byte header and 100-byte body make a 118-byte frame: 8 length bytes, then 10,
            // then 100.
            var frame = new byte[8 + headerBytes.Length + body.Length];
            WriteInt(frame, 0, headerBytes.Length);
            WriteInt(frame, 4, body.Length);
            Buffer.BlockCopy(headerBytes, 0, frame, 8, headerBytes.Length);
            Buffer.BlockCopy(body, 0, frame, 8 + headerBytes.Length, body.Length);
            stream.Write(frame, 0, frame.Length);
            stream.Flush();
        }

        /// <summary>
        /// Reads one message, or returns null when the stream ends cleanly before it.
        /// </summary>
        public static NetworkResponse Read(Stream stream)
        {
            var lengths = new byte[8];
            // Only these first bytes may meet the end of the stream; an end anywhere later throws.
            if (!ReadFully(stream, lengths, true))
            {
                return null;
            }

            int headerLength = ReadInt(lengths, 0);
            int bodyLength = ReadInt(lengths, 4);
            // Checked before allocating, so a stray stream cannot ask for huge buffers; a first
            // byte of 0x80 or above reads as negative and is refused too.
            if (headerLength < 0 || bodyLength < 0 || headerLength > MaxLength || bodyLength > MaxLength)
            {
                throw new IOException("Bad message lengths " + headerLength + "/" + bodyLength);
            }

            var headerBytes = new byte[headerLength];
            var body = new byte[bodyLength];
            ReadFully(stream, headerBytes, false);
            ReadFully(stream, body, false);

            var header = (ServerClientMessageHeader)valvivex.ProtoInput.FromBytes(headerBytes, typeof(ServerClientMessageHeader), null);
            return new NetworkResponse(header, body);
        }

        private static bool ReadFully(Stream stream, byte[] buffer, bool endAllowed)
        {
            int read = 0;
            while (read < buffer.Length)
            {
                // Stream.Read may return fewer bytes than asked for, so the loop keeps reading
                // until the buffer is full.
                int n = stream.Read(buffer, read, buffer.Length - read);
                if (n <= 0)
                {
                    // Clean end only if not one byte of this buffer arrived.
                    if (read == 0 && endAllowed)
                    {
                        return false;
                    }
                    throw new EndOfStreamException("Stream ended inside a message");
                }
                read += n;
            }
            return true;
        }

        private static void WriteInt(byte[] buffer, int offset, int value)
        {
            // Big-endian, highest byte first: 300 is written as 00 00 01 2C.
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        private static int ReadInt(byte[] buffer, int offset)
        {
            // Inverse of WriteInt: 00 00 01 2C gives 256 + 44 = 300.
            return (buffer[offset] << 24) | (buffer[offset + 1] << 16) | (buffer[offset + 2] << 8) | buffer[offset + 3];
        }
    }
}
