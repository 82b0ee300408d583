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
        // Kinds the delivery plug-in accepts in a preliminary payment (011 IncompatibilityDeliveryChecker).
        Overheads,
        MakeCall,
        DebtRepay,
    }
}
