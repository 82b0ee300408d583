namespace Brarovo.CashServer.Services.Data.FrontAgentMessages
{
    /// <summary>
    /// Puts the register customer display to idle after the given time in milliseconds (front copy of AgentTasks.CustomerDisplayIdleTask).
    /// </summary>
    public class CustomerDisplayIdleTask : CashRegisterTask
    {
        // used for serialization
        private CustomerDisplayIdleTask()
        {
        }

        public int TimeToIdleMillis { get; set; }
    }
}
