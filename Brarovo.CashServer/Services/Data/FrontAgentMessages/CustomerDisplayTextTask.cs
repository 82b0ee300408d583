namespace Brarovo.CashServer.Services.Data.FrontAgentMessages
{
    /// <summary>
    /// Text for the four corners of the register customer display (front copy of AgentTasks.CustomerDisplayTextTask).
    /// </summary>
    public class CustomerDisplayTextTask : CashRegisterTask
    {
        // used for serialization
        private CustomerDisplayTextTask()
        {
        }

        public int MaxShowTimeMillis { get; set; }

        public string TopLeft { get; set; }

        public string TopRight { get; set; }

        public string BottomLeft { get; set; }

        public string BottomRight { get; set; }
    }
}
