/*
 * An opaque 24-bit color value type that converts to and from packed ARGB integers and from the
 * server's RGB color. Alpha in an input integer is ignored, and ToArgb always writes 0xFF as
 * alpha. Equality and hashing therefore use only the three channels.
 */
using System;

namespace Brarovo.CashServer.Services.Data
{
    public struct RgbColor : IEquatable<RgbColor>
    {
        private readonly byte red;
        private readonly byte green;
        private readonly byte blue;
        private const byte alpha = 0xFF;

        public byte R { get { return red; } }
        public byte G { get { return green; } }
        public byte B { get { return blue; } }

        public RgbColor(int argb)
        {
            // Each shift followed by a truncating byte cast keeps the low eight bits. For example,
            // 0x80336699 gives R 0x33, G 0x66 and B 0x99, and the top byte is dropped.
            red = unchecked((byte)(argb >> 16));
            green = unchecked((byte)(argb >> 8));
            blue = unchecked((byte)argb);
        }

        public RgbColor(byte red, byte green, byte blue)
        {
            this.red = red;
            this.green = green;
            this.blue = blue;
        }

        public RgbColor(Brarovo.Data.RGBColor color)
        {
            if (color == null)
                throw new ArgumentNullException("color");
            // Server channel values keep only their low byte; for example, 300 becomes 44.
            red = unchecked((byte)color.Red);
            green = unchecked((byte)color.Green);
            blue = unchecked((byte) color.Blue);
        }

        public int ToArgb()
        {
            // The result for R 0x33, G 0x66, B 0x99 is 0xFF336699. Because the top bit is set, it
            // is a negative int.
            return unchecked((alpha << 24) | (red << 16) | (green << 8) | blue);
        }

        public bool Equals(RgbColor other)
        {
            return red == other.red && green == other.green && blue == other.blue;
        }

        public override bool Equals(object obj)
        {
            return obj is RgbColor && Equals((RgbColor) obj);
        }

        public override int GetHashCode()
        {
            // The hash is the packed RGB value without alpha, for example 0x336699. Distinct
            // colors therefore never share a hash.
            return (red << 16) + (green << 8) + blue;
        }

        public static bool operator ==(RgbColor left, RgbColor right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(RgbColor left, RgbColor right)
        {
            return !left.Equals(right);
        }
    }
}
