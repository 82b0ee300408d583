using System;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// The order state questions of <see cref="IOrderService"/> that the front asks before it
    /// deletes, pays or shows an order: what the order holds (items, printed items, payments,
    /// prepays, donations).
    /// </summary>
    internal sealed partial class OrderService
    {
        /// <summary>An order is empty while nothing was ever added to it: no item (even deleted) and no payment.</summary>
        public bool IsEmpty(IBaseOrder order)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            return order.Items.Count == 0 && order.Payments.Count == 0 && order.Donations.Count == 0;
        }

        public bool IsEmptyFastChequeOrder(IBaseOrder order)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            return order.IsFastFoodOrder() && IsEmpty(order);
        }

        public bool HasNotDeletedProducts(IBaseOrder order)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            return order.Items.WhereNotDeleted().Any();
        }

        /// <summary>Printed items are those sent to the kitchen (they have a print time).</summary>
        public bool HasPrintedNotDeletedProducts(IBaseOrder order)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            return order.Items.WhereNotDeleted().Any(item => item.PrintTime.HasValue);
        }

        public bool HasNonPrintedNotDeletedProducts(IBaseOrder order)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            return order.Items.WhereNotDeleted().Any(item => !item.PrintTime.HasValue);
        }

        /// <summary>An order is prepaid while it holds a prepayment that was not removed.</summary>
        public bool IsPrepaid(IBaseOrder order)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            return order.GetPrepayItems().Any(item => item.IsVisibleInPrepayments());
        }

        /// <summary>An order is donated while it holds a donation that was not removed.</summary>
        public bool IsDonated(IBaseOrder order)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            return order.Donations.Any(item => item.Status.NotIn(PaymentItemStatus.Removed, PaymentItemStatus.RemovedWithoutPrinting));
        }

        /// <summary>Whether every payment item of the order is processed (by the server or externally).</summary>
        public bool AllItemsProcessed(IBaseOrder baseOrder)
        {
            if (baseOrder == null)
                throw new ArgumentNullException(nameof(baseOrder));

            return baseOrder.Payments.All(item => item.IsProcessedPayment());
        }

        public decimal GetProcessedPaymentSum(IBaseOrder baseOrder)
        {
            if (baseOrder == null)
                throw new ArgumentNullException(nameof(baseOrder));

            return baseOrder.ProcessedPaymentsSum();
        }
    }
}
