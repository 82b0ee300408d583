/*
 * Maps server order statuses onto the smaller API status set through a fixed lookup table, folding
 * six server states into New, Bill and Closed. Only those six listed server statuses can be
 * converted.
 */
extern alias IxteMexApiV10Preview1;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    internal static class OrderStatusExtensions
    {
        /// <summary>
        /// Processed and Closed both map to Closed, and Deleted maps to Bill. The mapping is lossy and
        /// only goes one way.
        /// </summary>
        private static readonly Dictionary<OrderStatus, IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.OrderStatus> ServerOrderStatusToApiOrderStatus =
            new Dictionary<OrderStatus, IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.OrderStatus>
                {
                    { OrderStatus.NEW, IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.OrderStatus.New },
                    { OrderStatus.BILL, IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.OrderStatus.Bill },
                    { OrderStatus.Processed, IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.OrderStatus.Closed },
                    { OrderStatus.Prebill, IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.OrderStatus.Bill },
                    { OrderStatus.CLOSED, IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.OrderStatus.Closed },
                    { OrderStatus.DELETED, IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.OrderStatus.Bill }
                };

        /// <summary>
        /// Lookup only: for example Prebill yields Bill. A server status missing from the table
        /// throws KeyNotFoundException instead of getting a default.
        /// </summary>
        public static IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.OrderStatus ToApiOrderStatus(this OrderStatus status)
        {
            return ServerOrderStatusToApiOrderStatus[status];
        }
    }
}
