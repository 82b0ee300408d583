namespace IxteMex.Api.Data.Payments
{
    public enum PaymentTypeKind
    {
        Cash,
        CounteragentUser,
        Writeoff,
        Voucher,
        ExternalBraratroNet,
        NoPayment,
        Card,
        SmartSale,
        SberbankTerminal,
        FastLaneBank
    }
}
