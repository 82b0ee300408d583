using System;
using Brarovo.CashServer.Services;
using Brarovo.Data;
using CustomerDisplayDevice = Brarovo.CashServer.Data.CustomerDisplayDevice;
using DisplayIdleTask = Brarovo.Data.DisplayIdleTask;
using DisplayTextTask = Brarovo.Data.DisplayTextTask;

namespace Brarovo.CashServer.Agent.CustomerDisplay
{
    /// <summary>
    /// A customer display device of its own, driven by the agent's display tasks.
    /// </summary>
    internal sealed class CustomerDisplayDeviceProcessor : CustomerDisplayProcessorBase
    {
        private readonly CustomerDisplayDevice device;

        public CustomerDisplayDeviceProcessor(CustomerDisplayDevice device)
        {
            this.device = device ?? throw new ArgumentNullException(nameof(device));
        }

        protected override void ShowText(string topLeft, string topRight, string bottomLeft, string bottomRight)
            => Execute(new DisplayTextTask(true, Guid.NewGuid(), device.Id, 0, topLeft, topRight, bottomLeft, bottomRight));

        /// <summary>The display goes idle after the idle time of its settings.</summary>
        protected override void ShowIdleDelayed()
            => Execute(new DisplayIdleTask(true, Guid.NewGuid(), device.Id,
                (device.Settings as CustomerDisplaySettings)?.IdleTimeMillis ?? 0));

        /// <summary>As the register's display tasks, a failed task is not reported.</summary>
        private void Execute(AgentMessage task)
            => device.ExecuteWithStartIfRequired(() => ServiceFactory.Instance.Agent.ExecuteTask(task));
    }
}
