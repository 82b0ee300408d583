namespace Brarovo.CashServer.Services.Data.FrontAgentMessages
{
    /// <summary>
    /// Puts the customer display to idle after the given time in milliseconds.
    /// </summary>
    public class DisplayIdleTask : CustomerDisplayTask
    {
        // used for serialization
        private DisplayIdleTask()
        {
        }

        public int TimeToIdleMillis { get; set; }
    }
}
