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
    public interface IOrder : IEntity
    {
        IReadOnlyList<IAppliedDiscountItem> AppliedDiscounts { get; }
        DateTime? BillTime { get; set; }
        IBraratroCard51OrderInfo BraratroCard51Info { get; set; }
        IUser Cashier { get; set; }
        DateTime? CloseTime { get; set; }
        IReadOnlyList<IOrderCombo> Combos { get; }
        String Comment { get; set; }
        int CookingPriority { get; set; }
        IReadOnlyList<Guid> CustomerIds { get; }
        IReadOnlyList<IDiscountItem> Discounts { get; }
        IReadOnlyList<IPaymentItem> Donations { get; }
        int EstimatedGuestsCount { get; set; }
        int? FiscalChequeNumber { get; set; }
        decimal FullSum { get; set; }
        IReadOnlyList<IOrderGuestItem> Guests { get; }
        bool IsBanquetOrder { get; set; }
        bool IsTopCookingPriority { get; set; }
        IReadOnlyList<IOrderRootItem> Items { get; }
        Guid LastChangedTerminalId { get; set; }
        int Number { get; set; }
        DateTime OpenTime { get; set; }
        IOrderType OrderType { get; set; }
        String OriginName { get; set; }
        IReadOnlyList<IPaymentItem> Payments { get; }
        IPriceCategory PriceCategory { get; set; }
        DateTime? PricingTime { get; set; }
        decimal ProcessedPaymentsSum { get; set; }
        int RepeatBillNumber { get; set; }
        decimal ResultSum { get; set; }
        int Revision { get; set; }
        OrderStatus Status { get; set; }
        Guid? StornedOrderId { get; set; }
        String TabName { get; set; }
        IReadOnlyList<ITable> Tables { get; }
        IUser Waiter { get; set; }
        bool WasPrepaid { get; set; }
    }
}
