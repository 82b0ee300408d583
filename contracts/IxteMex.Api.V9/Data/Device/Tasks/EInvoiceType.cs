namespace IxteMex.Api.Data.Device.Tasks
{
    public enum EInvoiceType
    {
        Card,
        Url,
        Qr,
        UA,
        TR,
        PL
    }
}
