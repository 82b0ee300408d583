/*
 * Maps server order statuses to API order statuses through a static dictionary, folding six server
 * values into four API values.
 */
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Api.V10.Extensions
{
    internal static class OrderStatusExtensions
    {
        /// <summary>
        /// Processed reports as Closed and Prebill as Bill, so the API cannot distinguish them from
        /// CLOSED and BILL.
        /// </summary>
        private static Dictionary<OrderStatus, IxteMex.Api.Data.Orders.OrderStatus> ServerOrderStatusToApiOrderStatus =
            new Dictionary<OrderStatus, IxteMex.Api.Data.Orders.OrderStatus>
            {
                { OrderStatus.NEW, IxteMex.Api.Data.Orders.OrderStatus.New },
                { OrderStatus.BILL, IxteMex.Api.Data.Orders.OrderStatus.Bill },
                { OrderStatus.CLOSED, IxteMex.Api.Data.Orders.OrderStatus.Closed },
                { OrderStatus.DELETED, IxteMex.Api.Data.Orders.OrderStatus.Deleted },
                { OrderStatus.Processed, IxteMex.Api.Data.Orders.OrderStatus.Closed },
                { OrderStatus.Prebill, IxteMex.Api.Data.Orders.OrderStatus.Bill }
            };

        public static IxteMex.Api.Data.Orders.OrderStatus ToApiOrderStatus(this OrderStatus status)
        {
            // A status outside the six keys throws KeyNotFoundException.
            return ServerOrderStatusToApiOrderStatus[status];
        }
    }
}
