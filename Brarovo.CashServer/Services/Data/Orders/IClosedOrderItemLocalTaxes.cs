/*
 * Exposes a closed order item's local taxes as past-order and closed-order data, plus separate
 * sums of included and excluded taxes.
 */
using Brarovo.CashServer.Services.Data.PastOrders;

namespace Brarovo.CashServer.Services.Data.Orders
{
    public interface IClosedOrderItemLocalTaxes
    {
        PastOrderLocalTaxes PastOrderTaxes { get; }
        IOrderEntryLocalTax ClosedOrderTaxes { get; }

        decimal GetIncludedTaxesSum();

        decimal GetExcludedTaxesSum();
    }
}
