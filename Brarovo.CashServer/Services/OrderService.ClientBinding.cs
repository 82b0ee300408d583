using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Orders;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// What <see cref="IOrderService"/> binds to an order from its client: the price category and
    /// the (old style) client card with its payments limit.
    /// </summary>
    internal sealed partial class OrderService
    {
        public void AssignPriceCategory(IBaseOrderBuilder orderBuilder, IAppliedPriceCategory appliedPriceCategory)
        {
            if (orderBuilder == null)
                throw new ArgumentNullException(nameof(orderBuilder));
            if (appliedPriceCategory == null)
                throw new ArgumentNullException(nameof(appliedPriceCategory));

            orderBuilder.AppliedPriceCategory = appliedPriceCategory;
        }

        public void DeletePriceCategory(IBaseOrderBuilder orderBuilder)
        {
            if (orderBuilder == null)
                throw new ArgumentNullException(nameof(orderBuilder));

            orderBuilder.AppliedPriceCategory = null;
        }

        /// <summary>
        /// Binds the order to the client card; the order's client payments are then limited by
        /// paymentsLimit (no limit when it is null). Only orders that keep a client card can be bound.
        /// </summary>
        public void BindToClientCard(IBaseOrderBuilder order, string cardTrack, decimal? paymentsLimit)
        {
            var commonOrder = AsCommonOrder(order);
            commonOrder.ClientCardNumber = cardTrack;
            commonOrder.ClientPaymentsLimit = paymentsLimit;
        }

        public void UnbindFromClient(IBaseOrderBuilder order)
        {
            var commonOrder = AsCommonOrder(order);
            commonOrder.ClientCardNumber = null;
            commonOrder.ClientPaymentsLimit = null;
        }

        private static ICommonOrderBuilder AsCommonOrder(IBaseOrderBuilder order)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            return order as ICommonOrderBuilder
                ?? throw new ArgumentException($"Order {order.Id} cannot be bound to a client card.", nameof(order));
        }
    }
}
