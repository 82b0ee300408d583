namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// A prepayment taken for an order before it is closed (a negative sum returns one).
    /// </summary>
    public interface IOrderPrepayTransaction : IOrderPaymentTransaction
    {
    }
}
