/*
 * Read-only model of a closed order: the PastOrder and its DTO, cashier and waiter, items,
 * payments and donations, session and register numbers, section, change and prepaid sum.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.OrderHistory;
using Brarovo.CashServer.Services.Data.PastOrders;
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IPastOrderModel : IClosedOrderBaseModel, IOrderInfoModel, IEntity
    {
        PastOrder PastOrder { get; }

        PastOrderDto PastOrderDto { get; }

        IUser Cashier { get; }

        String WaiterName { get; }

        IReadOnlyCollection<IPastOrderItemModel> Items { get; }

        /// <summary>
        /// Payments and Donations share one payment model type, with IsPrepay telling prepayments
        /// apart.
        /// </summary>
        IReadOnlyCollection<IPastOrderPaymentModel> Payments { get; }

        IReadOnlyCollection<IPastOrderPaymentModel> Donations { get; }

        DateTime CafeSessionOpenTime { get; }

        Int32 CafeSessionNumber { get; }

        Int32 CashRegisterNumber { get; }

        IRestaurantSection RestaurantSection { get; }

        decimal Change { get; }

        decimal PrepaySum { get; }
    }
}
