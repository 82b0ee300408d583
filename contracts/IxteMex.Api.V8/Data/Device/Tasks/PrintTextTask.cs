using System;

namespace IxteMex.Api.Data.Device.Tasks
{
    /// <summary>
    /// Print a non-fiscal document.
    /// </summary>
    [Serializable]
    public class PrintTextTask : CashRegisterTask
    {
        public PrintTextTask(string document, Guid? id, string cashierName, Guid cashierId, string cashierTaxpayerId)
            : base(id, cashierName, cashierId, cashierTaxpayerId)
        {
            Document = document;
        }

        public string Document { get; set; }
    }
}
