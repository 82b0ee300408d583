using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.Data.Orders
{
    public interface IDeliveryOrder : IOrder, IDeliveryOrderStub
    {
        Guid? SourceId { get; }
        Guid DeliveryId { get; }
        IClient Client { get; }
        IUser Courier { get; }
        IExternalCourierServiceData ExternalCourierServiceData { get; }
        IUser DeliveryOperator { get; }
        bool IsCourierSelectedManually { get; }
        DeliveryStatus DeliveryStatus { get; }
        IDeliveryCancelCause CancelCause { get; }
        string CancelComment { get; }
        DateTime? CancelTime { get; }
        string Phone { get; }
        string PhoneExtension { get; }
        string Email { get; }
        string ClientName { get; }
        string Comment { get; }
        IAddress Address { get; }
        DateTime CreateTime { get; }
        DateTime ExpectedDeliverTime { get; }
        DateTime? ConfirmTime { get; }
        DateTime? CookingFinishTime { get; }
        DateTime? PrintTime { get; }
        DateTime? PackedTime { get; }
        DateTime? SendTime { get; }
        DateTime? ActualDeliverTime { get; }
        DateTime? DeliveryCloseTime { get; }
        DateTime? PredictedCookingCompleteTime { get; }
        DateTime? PredictedDeliveryTime { get; }
        bool IsPrintedBillActual { get; }
        TimeSpan? Duration { get; }
        bool FixedRestrictions { get; }
        string CafeAddress { get; }
        bool HasProblem { get; }
        string ProblemComment { get; }
        bool SplitBetweenPersons { get; }
        IMarketingSource MarketingSource { get; }
        double? Latitude { get; }
        double? Longitude { get; }
        string Zone { get; }
        int? IndexInCourierRoute { get; }
        bool IsCustomerAuthorizedInBraratroBiz { get; }
        string LastVerifiedDeliveryRestrictionsHash { get; }
        string CustomApiData { get; }
        TimeSpan? ExpectedDuration { get; }
        Guid? MovedToDeliveryId { get; }
        Guid? MovedFromDeliveryId { get; }
        Guid? MovedToTerminalGroupId { get; }
        Guid? MovedFromTerminalGroupId { get; }
        bool? IsAsap { get; }
        DateTime? EstimatedTimeOfArrival { get; }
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
