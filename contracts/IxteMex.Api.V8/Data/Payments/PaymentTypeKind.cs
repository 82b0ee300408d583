namespace IxteMex.Api.Data.Payments
{
    public enum PaymentTypeKind
    {
        Card,
        Card_Sberbank,
        Card_SmartSale,
        Card_TrPos,
        Cash,
        Credit,
        External,
        Unknown,
        Voucher,
        Writeoff,
    }
}
