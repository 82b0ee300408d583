using System;

namespace IxteMex.Api.Data.View
{
    /// <summary>
    /// An image (Base64 source) on a section schema, with its place, layer, rotation and size.
    /// </summary>
    [Serializable]
    public sealed class RestaurantSectionImage
    {
        public RestaurantSectionImage(string imageSource, int x, int y, int z, double angle, int width, int height)
        {
            ImageSource = imageSource;
            X = x;
            Y = y;
            Z = z;
            Angle = angle;
            Width = width;
            Height = height;
        }

        public string ImageSource { get; private set; }

        public int X { get; private set; }

        public int Y { get; private set; }

        public int Z { get; private set; }

        public double Angle { get; private set; }

        public int Width { get; private set; }

        public int Height { get; private set; }
    }
}
