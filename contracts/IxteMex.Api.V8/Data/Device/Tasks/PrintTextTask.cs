using System;

namespace IxteMex.Api.Data.Device.Tasks
{
    /// <summary>
    /// Print a non-fiscal document.
    /// </summary>
    [Serializable]
    public class PrintTextTask : CashRegisterTask
    {
        public PrintTextTask(IxteMex.Api.Data.Print.Document document, Guid? id, string cashierName, Guid cashierId, string cashierTaxpayerId)
            : base(id, cashierName, cashierId, cashierTaxpayerId)
        {
            Document = document;
        }

        public IxteMex.Api.Data.Print.Document Document { get; set; }
    }
}
