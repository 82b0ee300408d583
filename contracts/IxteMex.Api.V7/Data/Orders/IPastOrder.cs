using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Orders
{
    public interface IPastOrder : IEntity
    {
        Int32 CafeSessionNumber { get; }
        DateTime CafeSessionOpenTime { get; }
        IReadOnlyList<IPastOrderHrsTransaction> CardTransactions { get; }
        ICashRegisterInfo CashRegister { get; }
        IUser Cashier { get; }
        DateTime? CloseTime { get; }
        Int32? FiscalChequeNumber { get; }
        IReadOnlyList<IPastOrderItem> Items { get; }
        Int32 Number { get; }
        DateTime OpenTime { get; }
        IOrderType OrderType { get; }
        IReadOnlyList<IPastOrderPayment> Payments { get; }
        IRestaurantSection RestaurantSection { get; }
        Int32 TableNumber { get; }
        IUser Waiter { get; }
    }
}
