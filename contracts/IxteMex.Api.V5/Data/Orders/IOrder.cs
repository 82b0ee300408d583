using System;
using System.Collections.Generic;
using IxteMex.Api.V5.Data.Common;
using IxteMex.Api.V5.Data.Organization;
using IxteMex.Api.V5.Data.Organization.Sections;
using IxteMex.Api.V5.Data.Payments;
using IxteMex.Api.V5.Data.Security;
using IxteMex.Api.V5.Editors.Stubs;

namespace IxteMex.Api.V5.Data.Orders
{
    /// <summary>
    /// IOrder of plug-in API V5 (implemented by Order).
    /// </summary>
    public interface IOrder : IEntity, IOrderStub
    {
        decimal FullSum { get; }
        decimal ResultSum { get; }
        IReadOnlyList<IDiscountItem> Discounts { get; }
        IReadOnlyList<Guid> CustomerIds { get; }
        IReadOnlyList<IOrderGuestItem> Guests { get; }
        IReadOnlyList<IOrderRootItem> Items { get; }
        IReadOnlyList<IPaymentItem> Payments { get; }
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
        IOrderType Type { get; }
        string OriginName { get; }
        DateTime? PricingTime { get; }
        IReadOnlyList<IOrderCombo> Combos { get; }
        IBraratroCard51OrderInfo BraratroCard51Info { get; }
        int Revision { get; }
    }
}
