namespace IxteMex.Api.Data.View
{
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

        public Color Color { get; }

        public int X { get; }

        public int Y { get; }

        public int Z { get; }

        public double Angle { get; }

        public int Width { get; }

        public int Height { get; }
    }
}
