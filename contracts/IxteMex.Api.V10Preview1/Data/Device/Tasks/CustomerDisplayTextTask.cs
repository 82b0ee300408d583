using System;

namespace IxteMex.Api.Data.Device.Tasks
{
    [Serializable]
    public class CustomerDisplayTextTask
    {
        public CustomerDisplayTextTask(int maxShowTimeMillis, string topLeft, string topRight, string bottomLeft, string bottomRight)
        {
            MaxShowTimeMillis = maxShowTimeMillis;
            TopLeft = topLeft;
            TopRight = topRight;
            BottomLeft = bottomLeft;
            BottomRight = bottomRight;
        }

        public int MaxShowTimeMillis { get; set; }
        public string TopLeft { get; set; }
        public string TopRight { get; set; }
        public string BottomLeft { get; set; }
        public string BottomRight { get; set; }
    }
}
