using System;

namespace IxteMex.Api.Data.Device.Tasks
{
    /// <summary>
    /// Text to show on the customer display, by corner, for a while.
    /// </summary>
    [Serializable]
    public sealed class CustomerDisplayTextTask
    {
        public CustomerDisplayTextTask(int maxShowTimeMillis, string topLeft, string topRight, string bottomLeft, string bottomRight)
        {
            MaxShowTimeMillis = maxShowTimeMillis;
            TopLeft = topLeft;
            TopRight = topRight;
            BottomLeft = bottomLeft;
            BottomRight = bottomRight;
        }

        public int MaxShowTimeMillis { get; private set; }

        public string TopLeft { get; private set; }

        public string TopRight { get; private set; }

        public string BottomLeft { get; private set; }

        public string BottomRight { get; private set; }
    }
}
