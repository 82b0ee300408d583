namespace IxteMex.Api.Data.Payments
{
    public enum FiscalPaymentTypeGroup
    {
        ToBrarovoType,
        OfflineCredit,
        OnlineCredit,
        Electron,
        Other,
        Cash,
        Card
    }
}
