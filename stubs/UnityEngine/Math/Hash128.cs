// Stand-in for UnityEngine (outside code): Hash128, real math.
using System;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>A 128-bit hash, written as 32 hex digits.</summary>
    public struct Hash128 : IEquatable<Hash128>
    {
        uint u0, u1, u2, u3;

        public Hash128(uint u32_0, uint u32_1, uint u32_2, uint u32_3) { u0 = u32_0; u1 = u32_1; u2 = u32_2; u3 = u32_3; }

        /// <summary>True for any hash but all zeros.</summary>
        [Newtonsoft.Json.JsonIgnore] public bool isValid { get { return (u0 | u1 | u2 | u3) != 0; } }

        /// <summary>
        /// Reads up to 32 hex digits; missing digits count as zeros and the hash is all zeros when
        /// a character is not a hex digit.
        /// </summary>
        public static Hash128 Parse(string hashString)
        {
            string s = (hashString ?? "").Trim();
            if (s.Length > 32) s = s.Substring(0, 32);
            s = s.PadRight(32, '0');
            var words = new uint[4];
            for (int i = 0; i < 4; i++)
            {
                if (!uint.TryParse(s.Substring(i * 8, 8), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out words[i]))
                {
                    return new Hash128();
                }
            }
            return new Hash128(words[0], words[1], words[2], words[3]);
        }

        public static bool operator ==(Hash128 a, Hash128 b) { return a.Equals(b); }
        public static bool operator !=(Hash128 a, Hash128 b) { return !a.Equals(b); }

        public bool Equals(Hash128 other) { return u0 == other.u0 && u1 == other.u1 && u2 == other.u2 && u3 == other.u3; }
        public override bool Equals(object other) { return other is Hash128 h && Equals(h); }
        public override int GetHashCode() { return (int)(u0 ^ (u1 * 31) ^ (u2 * 17) ^ (u3 * 7)); }

        public override string ToString() { return u0.ToString("x8") + u1.ToString("x8") + u2.ToString("x8") + u3.ToString("x8"); }
    }
}
