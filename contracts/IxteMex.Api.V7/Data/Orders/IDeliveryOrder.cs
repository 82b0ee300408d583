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
    public interface IDeliveryOrder : IEntity
    {
        DateTime? ActualDeliverTime { get; set; }
        IAddress Address { get; set; }
        IReadOnlyList<IAppliedDiscountItem> AppliedDiscounts { get; }
        DateTime? BillTime { get; set; }
        IBraratroCard51OrderInfo BraratroCard51Info { get; set; }
        string CafeAddress { get; set; }
        IDeliveryCancelCause CancelCause { get; set; }
        string CancelComment { get; set; }
        DateTime? CancelTime { get; set; }
        IUser Cashier { get; set; }
        IClient Client { get; set; }
        string ClientName { get; set; }
        DateTime? CloseTime { get; set; }
        IReadOnlyList<IOrderCombo> Combos { get; }
        string Comment { get; set; }
        DateTime? ConfirmTime { get; set; }
        DateTime? CookingFinishTime { get; set; }
        int CookingPriority { get; set; }
        IUser Courier { get; set; }
        DateTime CreateTime { get; set; }
        string CustomApiData { get; set; }
        IReadOnlyList<Guid> CustomerIds { get; }
        DateTime? DeliveryCloseTime { get; set; }
        Guid DeliveryId { get; set; }
        IUser DeliveryOperator { get; set; }
        DeliveryStatus DeliveryStatus { get; set; }
        IReadOnlyList<IDiscountItem> Discounts { get; }
        IReadOnlyList<IPaymentItem> Donations { get; }
        TimeSpan? Duration { get; set; }
        string Email { get; set; }
        int EstimatedGuestsCount { get; set; }
        DateTime ExpectedDeliverTime { get; set; }
        TimeSpan? ExpectedDuration { get; set; }
        IExternalCourierServiceData ExternalCourierServiceData { get; set; }
        int? FiscalChequeNumber { get; set; }
        decimal FullSum { get; set; }
        IReadOnlyList<IOrderGuestItem> Guests { get; }
        bool HasProblem { get; set; }
        int? IndexInCourierRoute { get; set; }
        bool IsBanquetOrder { get; set; }
        bool IsCourierSelectedManually { get; set; }
        bool IsCustomerAuthorizedInBraratroBiz { get; set; }
        bool IsPrintedBillActual { get; set; }
        bool IsTopCookingPriority { get; set; }
        IReadOnlyList<IOrderRootItem> Items { get; }
        Guid LastChangedTerminalId { get; set; }
        string LastVerifiedDeliveryRestrictionsHash { get; set; }
        double? Latitude { get; set; }
        double? Longitude { get; set; }
        IMarketingSource MarketingSource { get; set; }
        Guid? MovedDeliveryId { get; set; }
        int Number { get; set; }
        DateTime OpenTime { get; set; }
        IOrderType OrderType { get; set; }
        string OriginName { get; set; }
        IReadOnlyList<IPaymentItem> Payments { get; }
        string Phone { get; set; }
        DateTime? PredictedCookingCompleteTime { get; set; }
        DateTime? PredictedDeliveryTime { get; set; }
        IPriceCategory PriceCategory { get; set; }
        DateTime? PricingTime { get; set; }
        DateTime? PrintTime { get; set; }
        string ProblemComment { get; set; }
        decimal ProcessedPaymentsSum { get; set; }
        int RepeatBillNumber { get; set; }
        decimal ResultSum { get; set; }
        int Revision { get; set; }
        DateTime? SendTime { get; set; }
        Guid? SourceId { get; set; }
        bool SplitBetweenPersons { get; set; }
        OrderStatus Status { get; set; }
        Guid? StornedOrderId { get; set; }
        string TabName { get; set; }
        IReadOnlyList<ITable> Tables { get; }
        IUser Waiter { get; set; }
        bool WasPrepaid { get; set; }
    }
}
