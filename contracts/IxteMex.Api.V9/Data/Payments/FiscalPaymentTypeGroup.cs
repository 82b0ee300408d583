namespace IxteMex.Api.Data.Payments
{
    public enum FiscalPaymentTypeGroup
    {
        OfflineCredit,
        OnlineCredit,
        Electron,
        Other,
        Cash,
        Card
    }
}
