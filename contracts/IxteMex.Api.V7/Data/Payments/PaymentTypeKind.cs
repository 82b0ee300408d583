namespace IxteMex.Api.Data.Payments
{
    public enum PaymentTypeKind
    {
        CASH,
        ELECTRONIC_CARD,
        EXTERNAL_CARD,
        EXTERNAL_COUPON,
        EXTERNAL_PAYMENT,
        NONE,
        SBERBANK,
        SMART_SALE,
        TRPOS,
        WRITE_OFF,
    }
}
