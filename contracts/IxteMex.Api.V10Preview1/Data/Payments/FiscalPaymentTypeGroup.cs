namespace IxteMex.Api.Data.Payments
{
    public enum FiscalPaymentTypeGroup
    {
        Card,
        Cash,
        Prepayment,
        CASH,
        CREDIT_CARD,
        OTHER,
        MONEY,
        CARD,
    }
}
