using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.FrontAgentMessages
{
    /// <summary>
    /// Runs the device test of the given kind (front copy of Brarovo.Data.ExecuteDeviceTestTask).
    /// </summary>
    public class ExecuteDeviceTestTask : AgentTask
    {
        // used for serialization
        private ExecuteDeviceTestTask()
        {
        }

        public DeviceTestKind TestKind { get; set; }
    }
}
