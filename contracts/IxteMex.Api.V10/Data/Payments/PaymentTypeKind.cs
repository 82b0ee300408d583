namespace IxteMex.Api.Data.Payments
{
    public enum PaymentTypeKind
    {
        Cash,
        Credit,
        EmbeddedPaymentSystem,
        External,
        ExternalCard,
        Sberbank,
        SmartSale,
        TRPOS,
        Voucher,
        Writeoff,
        InternalAccount,
        ExternalPaymentItem,
        Unknown,
        PayCard,
        TrPos,
        Card,
        SberBank,
    }
}
