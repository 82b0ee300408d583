namespace IxteMex.Api.Data.Payments
{
    public enum FiscalPaymentTypeGroup
    {
        Card,
        Cash,
        Prepayment,
    }
}
