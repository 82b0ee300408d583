namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// The transaction that closes an order's prepayment into its payment when the order closes.
    /// </summary>
    public interface IOrderPrepayClosedTransaction : IOrderPaymentTransaction
    {
    }
}
