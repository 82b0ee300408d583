namespace Brarovo.CashServer.Services.Data.FrontAgentMessages
{
    /// <summary>
    /// Asks whether the cash drawer is open (front copy of Brarovo.Data.CheckCashDrawerTask).
    /// </summary>
    public class CheckCashDrawerTask : CashDrawerRegisterTask
    {
        // used for serialization
        private CheckCashDrawerTask()
        {
        }

        public CheckCashDrawerTask(bool success, System.Guid? id, System.Guid? deviceId) : base(success, id, deviceId)
        {
        }
    }
}
