/*
 * Maps server order statuses to API order statuses through a fixed six-entry table.
 */
extern alias IxteMexApiV10;
using System.Collections.Generic;
using OrderStatus = IxteMexApiV10::IxteMex.Api.Data.Orders.OrderStatus;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
    using Data=Brarovo.CashServer.Services.Data;

    internal static class OrderStatusExtensions
    {
        /// <summary>
        /// Two pairs collapse: Processed reports as Closed and Prebill as Bill, so the API cannot
        /// tell them apart and the table has no inverse.
        /// </summary>
        private static readonly Dictionary<Data.OrderStatus, OrderStatus> ServerOrderStatusToApiOrderStatus =
            new Dictionary<Data.OrderStatus, OrderStatus>
                {
                    { Data.OrderStatus.NEW  , OrderStatus.New },
                    { Data.OrderStatus.BILL , OrderStatus.Bill },
                    { Data.OrderStatus.CLOSED, OrderStatus.Closed },
                    { Data.OrderStatus.DELETED,  OrderStatus.Deleted },
                    { Data.OrderStatus.Processed,  OrderStatus.Closed },
                    { Data.OrderStatus.Prebill, OrderStatus.Bill},
                };

        public static OrderStatus ToApiOrderStatus(this Data.OrderStatus status)
        {
            // A status missing from the table throws KeyNotFoundException.
            return ServerOrderStatusToApiOrderStatus[status];
        }
    }
}
