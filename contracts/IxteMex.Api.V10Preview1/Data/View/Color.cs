using System;

namespace IxteMex.Api.Data.View
{
    [Serializable]
    public struct Color
    {
        public Color(int a, int r, int g, int b)
        {
            A = a;
            R = r;
            G = g;
            B = b;
        }

        public int A { get; }
        public int R { get; }
        public int G { get; }
        public int B { get; }
    }
}
