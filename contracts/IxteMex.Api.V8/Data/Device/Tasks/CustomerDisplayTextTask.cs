using System;

namespace IxteMex.Api.Data.Device.Tasks
{
    /// <summary>
    /// Text to show on the customer display, one string a corner, for at most the given time.
    /// </summary>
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
