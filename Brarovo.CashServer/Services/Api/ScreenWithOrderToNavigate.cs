/*
 * Navigation target for a screen opened on a particular order, which must be non-null.
 */
using System;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;

namespace Brarovo.CashServer.Services.Api
{
    public sealed class ScreenWithOrderToNavigate : IScreenToNavigate
    {
        public IBaseOrder Order { get; }

        public ScreenWithOrderToNavigate(IBaseOrder order)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            Order = order;
        }

        /// <summary>
        /// The constructor rejects a null Order, so this text always includes the order's own log
        /// string.
        /// </summary>
        public string ToLogString() => $"screen with order {Order.ToLogString()}";
    }
}
