namespace IxteMex.Api.UI
{
    public interface IReceiptPrinter
    {
    }
}
