using System;

namespace IxteMex.Api.Data.View
{
    [Serializable]
    public class RestaurantSectionMark
    {
        public RestaurantSectionMark(string text, Font font, Color color, int x, int y, int z, double angle, int width, int height)
        {
            Text = text;
            Font = font;
            Color = color;
            X = x;
            Y = y;
            Z = z;
            Angle = angle;
            Width = width;
            Height = height;
        }

        public string Text { get; set; }
        public Font Font { get; set; }
        public Color Color { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
        public int Z { get; set; }
        public double Angle { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
    }
}
