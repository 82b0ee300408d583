using System;

namespace IxteMex.Api.Data.Device.Tasks
{
    /// <summary>
    /// Send a driver command straight to the device.
    /// </summary>
    [Serializable]
    public class DirectIoTask : CashRegisterTask
    {
        public DirectIoTask(Guid? id, string cashierName, Guid cashierId, string cashierTaxpayerId)
            : base(id, cashierName, cashierId, cashierTaxpayerId)
        {
        }

        public CommandExecute Command { get; set; }
    }
}
