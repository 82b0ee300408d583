namespace IxteMex.Api.UI
{
    public class VatInvoiceOrderItem
    {
    }
}
