extern alias IxteMexApiV4;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using ApiOrderStatus = IxteMexApiV4::IxteMex.Api.V4.Data.Orders.OrderStatus;

namespace IxteMex.Api.V4.Extensions
{
    internal static class OrderStatusExtensions
    {
        private static readonly Dictionary<OrderStatus, ApiOrderStatus> ServerOrderStatusToApiOrderStatus =
            new Dictionary<OrderStatus, ApiOrderStatus>
            {
                { OrderStatus.NEW, ApiOrderStatus.New },
                { OrderStatus.BILL, ApiOrderStatus.Bill },
                { OrderStatus.CLOSED, ApiOrderStatus.Closed },
                { OrderStatus.DELETED, ApiOrderStatus.Deleted },
                { OrderStatus.Processed, ApiOrderStatus.Closed },
                { OrderStatus.Prebill, ApiOrderStatus.Bill }
            };

        public static ApiOrderStatus ToApiOrderStatus(this OrderStatus status)
        {
            // A status that is not in the table throws KeyNotFoundException.
            return ServerOrderStatusToApiOrderStatus[status];
        }
    }
}
