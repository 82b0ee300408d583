using System;

namespace IxteMex.Api.Data.View
{
    [Serializable]
    public class RestaurantSectionRectangle
    {
        public RestaurantSectionRectangle(Color color, int x, int y, int z, double angle, int width, int height)
        {
            Color = color;
            X = x;
            Y = y;
            Z = z;
            Angle = angle;
            Width = width;
            Height = height;
        }

        public Color Color { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
        public int Z { get; set; }
        public double Angle { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
    }
}
