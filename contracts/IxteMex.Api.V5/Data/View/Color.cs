using System;

namespace IxteMex.Api.V5.Data.View
{
    /// <summary>
    /// A colour by its alpha, red, green and blue parts.
    /// </summary>
    [Serializable]
    public sealed class Color
    {
        public Color(byte a, byte r, byte g, byte b)
        {
            A = a;
            R = r;
            G = g;
            B = b;
        }

        public byte A { get; private set; }

        public byte R { get; private set; }

        public byte G { get; private set; }

        public byte B { get; private set; }
    }
}
