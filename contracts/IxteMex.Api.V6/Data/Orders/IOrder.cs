using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Security;

namespace IxteMex.Api.Data.Orders
{
    /// <summary>
    /// Order as plug-in API V6 shows it (filled by the V6 projector).
    /// </summary>
    public interface IOrder : IEntity
    {
        decimal FullSum { get; }
        decimal ResultSum { get; }
        IReadOnlyList<IDiscountItem> Discounts { get; }
        IReadOnlyList<Guid> CustomerIds { get; }
        IReadOnlyList<IOrderGuestItem> Guests { get; }
        IReadOnlyList<IOrderRootItem> Items { get; }
        IReadOnlyList<IPaymentItem> Payments { get; }
        IReadOnlyList<IPaymentItem> Donations { get; }
        OrderStatus Status { get; }
        DateTime OpenTime { get; }
        DateTime? BillTime { get; }
        DateTime? CloseTime { get; }
        int? FiscalChequeNumber { get; }
        int Number { get; }
        IReadOnlyList<ITable> Tables { get; }
        IUser Waiter { get; }
        IUser Cashier { get; }
        bool IsBanquetOrder { get; }
        decimal ProcessedPaymentsSum { get; }
        int EstimatedGuestsCount { get; }
        IOrderType OrderType { get; }
        string OriginName { get; }
        DateTime? PricingTime { get; }
        IReadOnlyList<IOrderCombo> Combos { get; }
        IBraratroCard51OrderInfo BraratroCard51Info { get; }
        bool WasPrepaid { get; }
        bool IsTopCookingPriority { get; }
        int CookingPriority { get; }
        IPriceCategory PriceCategory { get; }
        int Revision { get; }
    }
}
