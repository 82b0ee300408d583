namespace IxteMex.Api.Data.View
{
    public class RestaurantSectionEllipse
    {
        public RestaurantSectionEllipse(Color toApiColor, object x, object y, object z, object angle, int width, int height)
        {
            ToApiColor = toApiColor;
            X = x;
            Y = y;
            Z = z;
            Angle = angle;
            Width = width;
            Height = height;
        }

        public Color ToApiColor { get; set; }

        public object X { get; set; }

        public object Y { get; set; }

        public object Z { get; set; }

        public object Angle { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }
    }
}
