namespace IxteMex.Api.Data.View
{
    public class RestaurantSectionRectangle
    {
        public RestaurantSectionRectangle(Color toApiColor, object x, object y, object z, object angle, object width, object height)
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

        public object Width { get; set; }

        public object Height { get; set; }
    }
}
