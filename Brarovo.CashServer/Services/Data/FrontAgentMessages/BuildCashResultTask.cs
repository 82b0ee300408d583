namespace Brarovo.CashServer.Services.Data.FrontAgentMessages
{
    /// <summary>
    /// Asks a cash register to build the cash result; carries only the cashier and operation members.
    /// </summary>
    public class BuildCashResultTask : CashRegisterTask
    {
        // used for serialization
        private BuildCashResultTask()
        {
        }

        public BuildCashResultTask(bool success, System.Guid? id, System.Guid? deviceId) : base(success, id, deviceId)
        {
        }
    }
}
