namespace IxteMex.Api.Data.Orders
{
    public class VatInvoiceParameters
    {
        public int Number { get; set; }
    }
}
