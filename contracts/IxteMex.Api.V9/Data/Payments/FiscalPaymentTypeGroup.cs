namespace IxteMex.Api.Data.Payments
{
    public enum FiscalPaymentTypeGroup
    {
        Other,
        Cash,
        Card
    }
}
