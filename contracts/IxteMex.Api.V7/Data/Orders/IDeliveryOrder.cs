using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;
using IxteMex.Api;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Cheques;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Device.Results;
using IxteMex.Api.Data.Device.Settings;
using IxteMex.Api.Data.Device.Tasks;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.PreliminaryOrders;
using IxteMex.Api.Data.Print;
using IxteMex.Api.Data.ProductStocks;
using IxteMex.Api.Data.Screens;
using IxteMex.Api.Data.Search;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Data.Settings;
using IxteMex.Api.Data.Taxes;
using IxteMex.Api.Data.View;
using IxteMex.Api.Devices;
using IxteMex.Api.Editors;
using IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.Management;
using IxteMex.Api.OperationContexts;
using IxteMex.Api.Payment;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.UI;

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
        IDelivery Delivery { get; }
    }
}
