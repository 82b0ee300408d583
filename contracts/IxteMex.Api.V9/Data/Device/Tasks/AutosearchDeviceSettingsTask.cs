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

        public AutosearchDeviceSettingsTask(Guid id, string cashierName, Guid cashierId, Guid cashierTaxpayerId)
        {
            Id = id;
            CashierName = cashierName;
            CashierId = cashierId;
            CashierTaxpayerId = cashierTaxpayerId;
        }

        public Guid Id { get; set; }

        public IUser User { get; set; }

        public string CashierName { get; set; }

        public Guid CashierId { get; set; }

        public Guid CashierTaxpayerId { get; set; }
    }
}
