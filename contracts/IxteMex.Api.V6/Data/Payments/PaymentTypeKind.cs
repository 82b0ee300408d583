namespace IxteMex.Api.Data.Payments
{
    /// <summary>
    /// PaymentTypeKind of plug-in API V6: the members the implementation's Extensions/PaymentTypeExtensions converts to.
    /// </summary>
    public enum PaymentTypeKind
    {
        Unknown,
        Cash,
        Card,
        Card_Sberbank,
        Card_SmartSale,
        Card_TrPos,
        Credit,
        Writeoff,
        Voucher,
        External
    }
}
