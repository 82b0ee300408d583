using System;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.AgentTasks
{
    /// <summary>
    /// Task that shows a message on the customer display of a cash register, a text at each corner.
    /// </summary>
    public sealed class CustomerDisplayTextTask : CashRegisterTask
    {
        private CustomerDisplayTextTask()
        {
        }

        public CustomerDisplayTextTask(Guid? deviceId, int maxShowTimeMillis, string topLeft, string topRight, string bottomLeft, string bottomRight)
            : base(true, Guid.NewGuid(), deviceId)
        {
            MaxShowTimeMillis = maxShowTimeMillis;
            TopLeft = topLeft;
            TopRight = topRight;
            BottomLeft = bottomLeft;
            BottomRight = bottomRight;
        }

        /// <summary>
        /// Time the message stays before a new one may replace it; 0 lets any message replace it.
        /// </summary>
        public int MaxShowTimeMillis { get; private set; }

        public string TopLeft { get; private set; }

        public string TopRight { get; private set; }

        public string BottomLeft { get; private set; }

        public string BottomRight { get; private set; }
    }
}
