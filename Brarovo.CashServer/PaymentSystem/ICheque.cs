using Brarovo.CashServer.Services.Data.Orders;

namespace Brarovo.CashServer.PaymentSystem
{
    /// <summary>
    /// The cheque a payment transaction returns when it succeeds (a sale or a return cheque); it
    /// is printed for the order it was paid in, and printed again on a retry.
    /// </summary>
    public interface ICheque
    {
        void Print(IBaseOrder order);
    }
}
