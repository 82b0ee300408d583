namespace IxteMex.Api.Data.Orders
{
    public class VatInvoiceParameters
    {
        public string Number { get; set; }
    }
}
