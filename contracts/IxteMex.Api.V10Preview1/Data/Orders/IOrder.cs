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
        decimal FullSum { get; }
        decimal ResultSum { get; }
        IReadOnlyList<IDiscountItem> Discounts { get; }
        IReadOnlyList<IAppliedDiscountItem> AppliedDiscounts { get; }
        IReadOnlyList<IAppliedDiscountItem> PaymentDiscounts { get; }
        IReadOnlyList<Guid> CustomerIds { get; }
        IReadOnlyList<IOrderGuestItem> Guests { get; }
        IReadOnlyList<IOrderRootItem> Items { get; }
        IReadOnlyList<IRemovedOrderItem> RemovedItems { get; }
        IReadOnlyList<IPaymentItem> Payments { get; }
        IReadOnlyList<IPaymentItem> Donations { get; }
        OrderStatus Status { get; }
        DateTime OpenTime { get; }
        DateTime? BillTime { get; }
        DateTime? CloseTime { get; }
        int RepeatBillNumber { get; }
        IList<string> FiscalChequeNumbers { get; }
        bool IsFiscalizedBeforePayment { get; }
        int Number { get; }
        IReadOnlyList<ITable> Tables { get; }
        IUser Waiter { get; }
        IUser Cashier { get; }
        Guid? ReserveId { get; }
        Guid? EInvoiceOrganizationId { get; }
        bool IsBanquetOrder { get; }
        bool IsFastFoodOrder { get; }
        decimal ProcessedPaymentsSum { get; }
        int EstimatedGuestsCount { get; }
        IOrderType OrderType { get; }
        string OriginName { get; }
        string Comment { get; }
        DateTime? PricingTime { get; }
        IReadOnlyList<IOrderCombo> Combos { get; }
        IBraratroCard51OrderInfo BraratroCard51Info { get; }
        bool WasPrepaid { get; }
        bool IsTopCookingPriority { get; }
        int CookingPriority { get; }
        IPriceCategory PriceCategory { get; }
        string TabName { get; }
        Guid? StornedOrderId { get; }
        Guid LastChangedTerminalId { get; }
        string ExternalNumber { get; }
        Guid? ParentOrderId { get; }
        Guid? GroupOrderId { get; }
        ChequeAdditionalInfo ChequeAdditionalInfo { get; }
        VatInvoiceParameters VatInvoiceParameters { get; }
        IReadOnlyDictionary<Guid, VatInvoiceParameters> DetailedVatInvoiceParameters { get; }
        int Revision { get; }
    }
}
