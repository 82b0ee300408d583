using System;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.AgentTasks
{
    /// <summary>
    /// Task that puts the customer display of a cash register into its idle mode after the delay.
    /// </summary>
    public sealed class CustomerDisplayIdleTask : CashRegisterTask
    {
        private CustomerDisplayIdleTask()
        {
        }

        public CustomerDisplayIdleTask(Guid? deviceId, int timeToIdleMillis)
            : base(true, Guid.NewGuid(), deviceId)
        {
            TimeToIdleMillis = timeToIdleMillis;
        }

        /// <summary>
        /// Delay before the display goes idle; 0 means at once.
        /// </summary>
        public int TimeToIdleMillis { get; private set; }
    }
}
