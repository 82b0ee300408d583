namespace IxteMex.Api.Data.Payments
{
    public enum FiscalPaymentTypeGroup
    {
        CARD,
        CASH,
        ELECTRON,
    }
}
