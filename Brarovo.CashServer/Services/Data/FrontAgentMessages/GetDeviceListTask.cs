namespace Brarovo.CashServer.Services.Data.FrontAgentMessages
{
    /// <summary>
    /// Asks an agent for its device list (front copy of Brarovo.Data.GetDeviceListTask).
    /// </summary>
    public class GetDeviceListTask : AgentConfigTask
    {
        // used for serialization
        private GetDeviceListTask()
        {
        }

        public GetDeviceListTask(bool success, System.Guid? id, System.Guid? deviceId) : base(success, id, deviceId)
        {
        }
    }
}
