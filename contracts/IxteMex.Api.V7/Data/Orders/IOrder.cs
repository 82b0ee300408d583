using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.Data.Orders
{
    public interface IOrder : IEntity, IOrderStub
    {
        IReadOnlyList<IAppliedDiscountItem> AppliedDiscounts { get; }
        DateTime? BillTime { get; }
        IBraratroCard51OrderInfo BraratroCard51Info { get; }
        IUser Cashier { get; }
        DateTime? CloseTime { get; }
        IReadOnlyList<IOrderCombo> Combos { get; }
        String Comment { get; }
        int CookingPriority { get; }
        IReadOnlyList<Guid> CustomerIds { get; }
        IReadOnlyList<IDiscountItem> Discounts { get; }
        IReadOnlyList<IPaymentItem> Donations { get; }
        int EstimatedGuestsCount { get; }
        int? FiscalChequeNumber { get; }
        decimal FullSum { get; }
        IReadOnlyList<IOrderGuestItem> Guests { get; }
        bool IsBanquetOrder { get; }
        bool IsTopCookingPriority { get; }
        IReadOnlyList<IOrderRootItem> Items { get; }
        Guid LastChangedTerminalId { get; }
        int Number { get; }
        DateTime OpenTime { get; }
        IOrderType OrderType { get; }
        String OriginName { get; }
        IReadOnlyList<IPaymentItem> Payments { get; }
        IPriceCategory PriceCategory { get; }
        DateTime? PricingTime { get; }
        decimal ProcessedPaymentsSum { get; }
        int RepeatBillNumber { get; }
        decimal ResultSum { get; }
        int Revision { get; }
        OrderStatus Status { get; }
        Guid? StornedOrderId { get; }
        String TabName { get; }
        IReadOnlyList<ITable> Tables { get; }
        IUser Waiter { get; }
        bool WasPrepaid { get; }
    }
}
