using System;
using IxteMex.Api.Data.Print;

namespace IxteMex.Api.Data.Device.Tasks
{
    [Serializable]
    public class PrintTextTask
    {
        public PrintTextTask(Document document, Guid? id, string cashierName, Guid? cashierId, string cashierTaxpayerId)
        {
            Document = document;
            Id = id;
            CashierName = cashierName;
            CashierId = cashierId;
            CashierTaxpayerId = cashierTaxpayerId;
        }

        public Document Document { get; set; }
        public Guid? Id { get; set; }
        public string CashierName { get; set; }
        public Guid? CashierId { get; set; }
        public string CashierTaxpayerId { get; set; }
    }
}
