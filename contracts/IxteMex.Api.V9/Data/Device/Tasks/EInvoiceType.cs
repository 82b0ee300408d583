namespace IxteMex.Api.Data.Device.Tasks
{
    public enum EInvoiceType
    {
        UA,
        TR,
        PL
    }
}
