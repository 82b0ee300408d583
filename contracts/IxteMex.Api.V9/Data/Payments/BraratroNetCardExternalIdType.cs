namespace IxteMex.Api.Data.Payments
{
    public enum BraratroNetCardExternalIdType
    {
        Unknown,
        Get,
        CardNumber,
        Barcode
    }
}
