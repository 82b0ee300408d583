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
        /// Payment reports as Closed and Prebill as Bill, so the API cannot tell these states
        /// apart; unlisted states throw KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<Data.OrderStatus, OrderStatus> ServerOrderStatusToApiOrderStatus =
            new Dictionary<Data.OrderStatus, OrderStatus>
                {
                    { Data.OrderStatus.New  , OrderStatus.New },
                    { Data.OrderStatus.Bill , OrderStatus.Bill },
                    { Data.OrderStatus.Closed, OrderStatus.Closed },
                    { Data.OrderStatus.Deleted,  OrderStatus.Deleted },
                    { Data.OrderStatus.Payment,  OrderStatus.Closed },
                    { Data.OrderStatus.Prebill, OrderStatus.Bill},
                };

        public static OrderStatus ToApiOrderStatus(this Data.OrderStatus status)
        {
            return ServerOrderStatusToApiOrderStatus[status];
        }
    }
}
