/*
 * Groups the orders paid together with the split info (cash register, taxation system, purchase
 * flag) chosen for each, plus an optional parent order for a split payment. Orders sit in an array
 * in input order, and split info sits in a dictionary keyed by order id. A constructor fills both,
 * and the dictionary is not changed afterwards. ReplaceOrder swaps an order in place for another
 * with the same id, so lookups by id keep returning the split info chosen for the original.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services
{
    public sealed class OrdersPaymentInfo
    {
        /// <summary>
        /// Orders returns this same array, so a swap made by ReplaceOrder is seen by every caller
        /// already holding that list.
        /// </summary>
        private readonly IBaseOrderEntity[] orders;
        private readonly IReadOnlyDictionary<Guid, OrderSplitInfo> ordersSplitInfo;

        public OrdersPaymentInfo(IBaseOrderEntity order, OrderSplitInfo orderSplitInfo)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }
            if (orderSplitInfo == null)
            {
                throw new ArgumentNullException(nameof(orderSplitInfo));
            }

            // In the single-order form, there is one array slot and one dictionary entry, and
            // SplitPaymentParentOrderId stays null.
            orders = new[] { order };
            ordersSplitInfo = new Dictionary<Guid, OrderSplitInfo>
            {
                { order.Id, orderSplitInfo }
            };
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OrdersPaymentInfo"/> type.
        /// </summary>
        /// <param name="source">List of orders and split info.</param>
        /// <param name="splitPaymentParentOrderId">Parent order id for split payment, <c>null</c> for common payment.</param>
        /// <exception cref="ArgumentNullException">Source is <c>null</c>.</exception>
        /// <exception cref="InvalidOperationException">Cannot return to split payment parent order with incorrect regional features or module id.</exception>
        public OrdersPaymentInfo(IEnumerable<Pair<IBaseOrderEntity, OrderSplitInfo>> source, Guid? splitPaymentParentOrderId = null)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }
            // The license check runs before the source is enumerated, so a refused split payment
            // never reads the source.
            if (splitPaymentParentOrderId != null &&
            !ServiceFactory.Instance.License.IsSplitBillBetweenGuestsActive())
            {
                throw new InvalidOperationException("Cannot return to split payment parent order without SPLIT_BILL_BETWEEN_GUESTS regional feature or without SplitBillBetweenGuests module id.");
            }

            // Materializing the source once builds the array and the dictionary from the same
            // pairs. ToDictionary throws ArgumentException if two pairs share an order id, and an
            // empty source gives an instance with no orders.
            var pairs = source.ToList();
            orders = pairs.Select(p => p.First).ToArray();
            ordersSplitInfo = pairs.ToDictionary(p => p.First.Id, p => p.Second);
            SplitPaymentParentOrderId = splitPaymentParentOrderId;
        }

        public IReadOnlyList<IBaseOrderEntity> Orders => orders;

        /// <summary>
        /// This list is rebuilt on every read without Distinct, so two orders on the same register
        /// list that register twice.
        /// </summary>
        public IReadOnlyCollection<ICashRegister> CashRegisters => ordersSplitInfo.Values.Select(v => v.CashRegister).ToList();

        public Guid? SplitPaymentParentOrderId { get; }

        public OrderSplitInfo GetOrderSplitInfoFor(Guid orderId)
        {
            // Throws KeyNotFoundException for an id that was not among the constructed orders.
            return ordersSplitInfo[orderId];
        }

        public void ReplaceOrder(IBaseOrderEntity oldOrder, IBaseOrderEntity newOrder)
        {
            if (oldOrder == null)
            {
                throw new ArgumentNullException(nameof(oldOrder));
            }

            if (newOrder == null)
            {
                throw new ArgumentNullException(nameof(newOrder));
            }

            if (oldOrder.Id != newOrder.Id)
            {
                throw new ArgumentException("Old and new orders must have the same id.");
            }

            orders[orders.IndexOf(oldOrder)] = newOrder;
        }
    }
}
