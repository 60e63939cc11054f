/*
 * Declares enums for color encoding, corners, quality presets and texture sizes; apart from
 * TexSize, values are implicit and count up from 0.
 */
namespace mset
{
    public enum ColorMode : int
    {
        RGB8,
        RGBM8,
        RGBE8
    }



    public enum ColorModeLabel
    {
        LDR,
        HDR
    }

    public enum Corner : int {

        TopLeft = 0,
        TopRight,
        BottomLeft,
        BottomRight
    };

    public enum Quality : int {

        ultra,
        high,
        medium,
        low,
        custom
    };

    public enum TexSize : int {

        /// <summary>
        /// Each value is the power of two of its size: 2^4 = 16 and 2^10 = 1024.
        /// </summary>
        _16	= 4,
        _32	= 5,
        _64	= 6,
        _128 = 7,
        _256 = 8,
        _512 = 9,
        _1024 = 10
    }
}
