using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Api.V10Preview1.Extensions
{
    internal static class OrderStatusExtensions
    {
        /// <summary>
        /// Paid and Closed both map to Closed, and Deleted maps to Bill. The mapping is lossy and
        /// only goes one way.
        /// </summary>
        private static readonly Dictionary<OrderStatus, Api.Data.Orders.OrderStatus> ServerOrderStatusToApiOrderStatus =
            new Dictionary<OrderStatus, Api.Data.Orders.OrderStatus>
                {
                    { OrderStatus.New, Api.Data.Orders.OrderStatus.New },
                    { OrderStatus.Bill, Api.Data.Orders.OrderStatus.Bill },
                    { OrderStatus.Paid, Api.Data.Orders.OrderStatus.Closed },
                    { OrderStatus.ReadyToPay, Api.Data.Orders.OrderStatus.Bill },
                    { OrderStatus.Closed, Api.Data.Orders.OrderStatus.Closed },
                    { OrderStatus.Deleted, Api.Data.Orders.OrderStatus.Bill }
                };

        public static Api.Data.Orders.OrderStatus ToApiOrderStatus(this OrderStatus status)
        {
            // Any status not in the table throws KeyNotFoundException.
            return ServerOrderStatusToApiOrderStatus[status];
        }
    }
}
