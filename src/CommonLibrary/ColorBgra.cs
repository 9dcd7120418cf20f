using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace SolriLia.CommonLibrary
{
    /// <summary>
    /// One pixel of a locked 32-bit bitmap, in memory order: blue, green, red, alpha.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ColorBgra
    {
        public byte B;
        public byte G;
        public byte R;
        public byte A;

        /// <summary>
        /// the format in which bitmaps are locked to be read as ColorBgra, the same as the
        /// program's pictures
        /// </summary>
        public static PixelFormat PixelFormat
        {
            get { return PixelFormat.Format32bppRgb; }
        }

        public static ColorBgra FromRgba(byte r, byte g, byte b, byte a)
        {
            ColorBgra color;
            color.B = b;
            color.G = g;
            color.R = r;
            color.A = a;
            return color;
        }

        public static ColorBgra FromRgb(byte r, byte g, byte b)
        {
            return FromRgba(r, g, b, 255);
        }

        public static ColorBgra FromColor(Color c)
        {
            return FromRgba(c.R, c.G, c.B, c.A);
        }

        /// <summary>
        /// each channel goes from "from" (percent 0) to "to" (percent 100)
        /// </summary>
        public static ColorBgra LerpIntPercent(ColorBgra from, ColorBgra to, int percent)
        {
            return FromRgba(
                (byte)Utility.LerpIntPercent(from.R, to.R, percent),
                (byte)Utility.LerpIntPercent(from.G, to.G, percent),
                (byte)Utility.LerpIntPercent(from.B, to.B, percent),
                (byte)Utility.LerpIntPercent(from.A, to.A, percent));
        }
    }
}
