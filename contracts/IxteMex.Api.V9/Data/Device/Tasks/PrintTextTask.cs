using System;
using IxteMex.Api.Data.Print;

namespace IxteMex.Api.Data.Device.Tasks
{
    public class PrintTextTask : CashRegisterTask
    {
        public PrintTextTask(Document document, Guid? id, string cashierName, Guid? cashierId, string cashierTaxpayerId)
            : base(id, cashierName, cashierId, cashierTaxpayerId)
        {
            Document = document;
        }

        public Document Document { get; set; }
    }
}
