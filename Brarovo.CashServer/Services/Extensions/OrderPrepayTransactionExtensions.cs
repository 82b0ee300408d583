/*
 * A prepay transaction counts as returning only when its sum is below zero; zero does not.
 */
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services.Extensions
{
    public static class OrderPrepayTransactionExtensions
    {
        public static bool IsPrepayReturning(this IOrderPrepayTransaction prepayTransaction)
        {
            return prepayTransaction.Sum < 0;
        }
    }
}
