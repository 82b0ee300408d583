using Brarovo.CashServer.Services.Data.Orders;

namespace Brarovo.CashServer.PaymentSystem
{
    /// <summary>
    /// The slip a card or service provider returns for an accepted transaction; the payment prints
    /// it with the order, and prints it again when the cashier asks to retry.
    /// </summary>
    public interface ICheque
    {
        void Print(IBaseOrder order);
    }
}
