namespace IxteMex.Api.Data.Device.Tasks
{
    public class CustomerDisplayTextTask
    {
        public CustomerDisplayTextTask(int maxShowTimeMillis, object topLeft, object topRight, object bottomLeft, object bottomRight)
        {
            MaxShowTimeMillis = maxShowTimeMillis;
            TopLeft = topLeft;
            TopRight = topRight;
            BottomLeft = bottomLeft;
            BottomRight = bottomRight;
        }

        public int MaxShowTimeMillis { get; set; }

        public object TopLeft { get; set; }

        public object TopRight { get; set; }

        public object BottomLeft { get; set; }

        public object BottomRight { get; set; }
    }
}
