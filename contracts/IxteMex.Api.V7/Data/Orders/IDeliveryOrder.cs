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
    public interface IDeliveryOrder : IEntity, IOrder, IDeliveryOrderStub
    {
        DateTime? ActualDeliverTime { get; }
        IAddress Address { get; }
        IReadOnlyList<IAppliedDiscountItem> AppliedDiscounts { get; }
        DateTime? BillTime { get; }
        IBraratroCard51OrderInfo BraratroCard51Info { get; }
        string CafeAddress { get; }
        IDeliveryCancelCause CancelCause { get; }
        string CancelComment { get; }
        DateTime? CancelTime { get; }
        IUser Cashier { get; }
        IClient Client { get; }
        string ClientName { get; }
        DateTime? CloseTime { get; }
        IReadOnlyList<IOrderCombo> Combos { get; }
        string Comment { get; }
        DateTime? ConfirmTime { get; }
        DateTime? CookingFinishTime { get; }
        int CookingPriority { get; }
        IUser Courier { get; }
        DateTime CreateTime { get; }
        string CustomApiData { get; }
        IReadOnlyList<Guid> CustomerIds { get; }
        DateTime? DeliveryCloseTime { get; }
        Guid DeliveryId { get; }
        IUser DeliveryOperator { get; }
        DeliveryStatus DeliveryStatus { get; }
        IReadOnlyList<IDiscountItem> Discounts { get; }
        IReadOnlyList<IPaymentItem> Donations { get; }
        TimeSpan? Duration { get; }
        string Email { get; }
        int EstimatedGuestsCount { get; }
        DateTime ExpectedDeliverTime { get; }
        TimeSpan? ExpectedDuration { get; }
        IExternalCourierServiceData ExternalCourierServiceData { get; }
        int? FiscalChequeNumber { get; }
        decimal FullSum { get; }
        IReadOnlyList<IOrderGuestItem> Guests { get; }
        bool HasProblem { get; }
        int? IndexInCourierRoute { get; }
        bool IsBanquetOrder { get; }
        bool IsCourierSelectedManually { get; }
        bool IsCustomerAuthorizedInBraratroBiz { get; }
        bool IsPrintedBillActual { get; }
        bool IsTopCookingPriority { get; }
        IReadOnlyList<IOrderRootItem> Items { get; }
        Guid LastChangedTerminalId { get; }
        string LastVerifiedDeliveryRestrictionsHash { get; }
        double? Latitude { get; }
        double? Longitude { get; }
        IMarketingSource MarketingSource { get; }
        Guid? MovedDeliveryId { get; }
        int Number { get; }
        DateTime OpenTime { get; }
        IOrderType OrderType { get; }
        string OriginName { get; }
        IReadOnlyList<IPaymentItem> Payments { get; }
        string Phone { get; }
        DateTime? PredictedCookingCompleteTime { get; }
        DateTime? PredictedDeliveryTime { get; }
        IPriceCategory PriceCategory { get; }
        DateTime? PricingTime { get; }
        DateTime? PrintTime { get; }
        string ProblemComment { get; }
        decimal ProcessedPaymentsSum { get; }
        int RepeatBillNumber { get; }
        decimal ResultSum { get; }
        int Revision { get; }
        DateTime? SendTime { get; }
        Guid? SourceId { get; }
        bool SplitBetweenPersons { get; }
        OrderStatus Status { get; }
        Guid? StornedOrderId { get; }
        string TabName { get; }
        IReadOnlyList<ITable> Tables { get; }
        IUser Waiter { get; }
        bool WasPrepaid { get; }
    }
}
