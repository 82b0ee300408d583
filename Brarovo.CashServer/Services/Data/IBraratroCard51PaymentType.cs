namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// The non-cash payment type of the loyalty card system.
    /// </summary>
    public interface IBraratroCard51PaymentType : INonCashPaymentType
    {
    }
}
