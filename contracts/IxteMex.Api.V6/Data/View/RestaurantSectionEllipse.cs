using System;

namespace IxteMex.Api.Data.View
{
    /// <summary>
    /// An ellipse on a section schema, with its place, layer, rotation and size.
    /// </summary>
    [Serializable]
    public sealed class RestaurantSectionEllipse
    {
        public RestaurantSectionEllipse(System.Drawing.Color color, int x, int y, int z, double angle, int width, int height)
        {
            Color = color;
            X = x;
            Y = y;
            Z = z;
            Angle = angle;
            Width = width;
            Height = height;
        }

        public System.Drawing.Color Color { get; private set; }

        public int X { get; private set; }

        public int Y { get; private set; }

        public int Z { get; private set; }

        public double Angle { get; private set; }

        public int Width { get; private set; }

        public int Height { get; private set; }
    }
}
