using System;

namespace IxteMex.Api.Data.Device.Tasks
{
    public class AutosearchDeviceSettingsTask : CashRegisterTask
    {
        public AutosearchDeviceSettingsTask(Guid? id, string cashierName, Guid? cashierId, string cashierTaxpayerId)
            : base(id, cashierName, cashierId, cashierTaxpayerId)
        {
        }
    }
}
