// Stand-in for UnityEngine (outside code): reads the size of a JPEG or PNG image from its
// header, for Texture2D.LoadImage.
namespace UnityEngine
{
    internal static class ImageHeader
    {
        public static bool TryReadSize(byte[] data, out int width, out int height)
        {
            width = height = 0;
            if (data == null) { return false; }
            return TryPng(data, ref width, ref height) || TryJpeg(data, ref width, ref height);
        }

        /// <summary>PNG: the 8-byte signature, then the IHDR chunk with width and height.</summary>
        static bool TryPng(byte[] d, ref int width, ref int height)
        {
            byte[] sig = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
            if (d.Length < 24) { return false; }
            for (int i = 0; i < sig.Length; i++) { if (d[i] != sig[i]) { return false; } }
            if (d[12] != 'I' || d[13] != 'H' || d[14] != 'D' || d[15] != 'R') { return false; }
            width = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
            height = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
            return width > 0 && height > 0;
        }

        /// <summary>JPEG: starts with SOI (FFD8); the first start-of-frame segment (FFC0..FFCF,
        /// but not DHT FFC4, JPG FFC8 or DAC FFCC) holds the height and width.</summary>
        static bool TryJpeg(byte[] d, ref int width, ref int height)
        {
            if (d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8) { return false; }
            int pos = 2;
            while (pos + 4 <= d.Length)
            {
                if (d[pos] != 0xFF) { return false; }
                byte marker = d[pos + 1];
                if (marker == 0xFF) { pos++; continue; }
                if (marker == 0xD9 || marker == 0xDA) { return false; }
                int length = (d[pos + 2] << 8) | d[pos + 3];
                if (length < 2) { return false; }
                bool frame = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
                if (frame)
                {
                    if (pos + 9 > d.Length) { return false; }
                    height = (d[pos + 5] << 8) | d[pos + 6];
                    width = (d[pos + 7] << 8) | d[pos + 8];
                    return width > 0 && height > 0;
                }
                pos += 2 + length;
            }
            return false;
        }
    }
}
