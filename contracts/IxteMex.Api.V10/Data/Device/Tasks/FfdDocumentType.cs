namespace IxteMex.Api.Data.Device.Tasks
{
    public enum FfdDocumentType
    {
        BUY,
        BUY_REFUND,
        REFUND,
        SELL,
    }
}
