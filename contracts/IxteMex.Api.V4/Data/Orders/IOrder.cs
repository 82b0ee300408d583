using System;
using System.Collections.Generic;
using IxteMex.Api.V4.Data.Brd;
using IxteMex.Api.V4.Data.Common;
using IxteMex.Api.V4.Data.Organization;
using IxteMex.Api.V4.Data.Organization.Sections;
using IxteMex.Api.V4.Data.Security;

namespace IxteMex.Api.V4.Data.Orders
{
    /// <summary>
    /// IOrder of plug-in API V4 (implemented by Order).
    /// </summary>
    public interface IOrder : IEntity
    {
        decimal FullSum { get; }
        decimal ResultSum { get; }
        List<IDiscountItem> Discounts { get; }
        List<IClient> Customers { get; }
        OrderStatus Status { get; }
        DateTime OpenTime { get; }
        DateTime? BillTime { get; }
        DateTime? CloseTime { get; }
        int? FiscalChequeNumber { get; }
        int Number { get; }
        List<ITable> Tables { get; }
        IUser Waiter { get; }
        IUser Cashier { get; }
        bool IsBanquetOrder { get; }
        decimal ProcessedPaymentsSum { get; }
        int EstimatedGuestsCount { get; }
        IOrderType Type { get; }
        string OriginName { get; }
        int Revision { get; }
    }
}
