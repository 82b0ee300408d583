using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.FrontAgentMessages
{
    /// <summary>
    /// Asks a cash register to check the marking of a sale (front copy of AgentTasks.CheckFfd12MarkingTask).
    /// </summary>
    public class CheckFfd12MarkingTask : CashRegisterTask
    {
        // used for serialization
        private CheckFfd12MarkingTask()
        {
        }

        public ChequeSale ChequeSale { get; set; }
    }
}
