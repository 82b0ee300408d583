using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.View
{
    [Serializable]
    public class RestaurantSectionImage
    {
        public RestaurantSectionImage(IReadOnlyList<byte> imageSource, int x, int y, int z, double angle, int width, int height)
        {
            ImageSource = imageSource;
            X = x;
            Y = y;
            Z = z;
            Angle = angle;
            Width = width;
            Height = height;
        }

        public IReadOnlyList<byte> ImageSource { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
        public int Z { get; set; }
        public double Angle { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
    }
}
