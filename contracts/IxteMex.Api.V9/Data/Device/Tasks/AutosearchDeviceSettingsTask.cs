using System;
using IxteMex.Api.Data.Security;

namespace IxteMex.Api.Data.Device.Tasks
{
    public class AutosearchDeviceSettingsTask : CashRegisterTask
    {
        public AutosearchDeviceSettingsTask(Guid id, IUser user)
        {
            Id = id;
            User = user;
        }

        public AutosearchDeviceSettingsTask(Guid? id, string cashierName, Guid? cashierId, string cashierTaxpayerId)
            : base(id, cashierName, cashierId, cashierTaxpayerId)
        {
        }

        public IUser User { get; set; }
    }
}
