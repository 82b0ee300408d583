namespace Brarovo.CashServer.Services.Data.FrontAgentMessages
{
    /// <summary>
    /// Asks a cash register to search its device settings (front copy of AgentTasks.AutosearchDeviceSettingsTask).
    /// </summary>
    public class AutosearchDeviceSettingsTask : CashRegisterTask
    {
        // used for serialization
        private AutosearchDeviceSettingsTask()
        {
        }
    }
}
