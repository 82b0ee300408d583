namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// A donation paid with an order; it is not one of the session's payments.
    /// </summary>
    public interface IOrderDonationTransaction : IOrderPaymentTransaction
    {
    }
}
