using System;
using IxteMex.Api.Data.Security;

namespace IxteMex.Api.Data.Device.Tasks
{
    public class CheckFfd12MarkingTask : CashRegisterTask
    {
        public CheckFfd12MarkingTask()
        {
        }

        public CheckFfd12MarkingTask(Guid id, IUser user, object convertToBrarovo)
        {
            Id = id;
            User = user;
            ConvertToBrarovo = convertToBrarovo;
        }

        public CheckFfd12MarkingTask(Guid id, string cashierName, Guid cashierId, Guid cashierTaxpayerId)
        {
            Id = id;
            CashierName = cashierName;
            CashierId = cashierId;
            CashierTaxpayerId = cashierTaxpayerId;
        }

        public FfdDocumentType? ChequeSale { get; set; }

        public string CashierName { get; set; }

        public Guid CashierId { get; set; }

        public Guid CashierTaxpayerId { get; set; }

        public Guid Id { get; set; }

        public IUser User { get; set; }

        public object ConvertToBrarovo { get; set; }
    }
}
