using System;

namespace IxteMex.Api.Data.Orders
{
    [Serializable]
    public class VatInvoiceParameters
    {
        public string Number { get; set; }
    }
}
