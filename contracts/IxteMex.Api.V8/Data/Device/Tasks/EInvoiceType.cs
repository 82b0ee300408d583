namespace IxteMex.Api.Data.Device.Tasks
{
    public enum EInvoiceType
    {
        ENotConnected,
        ESent,
        EReceived,
    }
}
