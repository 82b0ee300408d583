using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;
using IxteMex.Api;
using IxteMex.Api.Data;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Brd.WebDeliveryRestrictions;
using IxteMex.Api.Data.Cheques;
using IxteMex.Api.Data.Combo;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Device.Results;
using IxteMex.Api.Data.Device.Settings;
using IxteMex.Api.Data.Device.Tasks;
using IxteMex.Api.Data.Discounts;
using IxteMex.Api.Data.Documents;
using IxteMex.Api.Data.Egais;
using IxteMex.Api.Data.JournalEvents;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Menu;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.PreliminaryOrders;
using IxteMex.Api.Data.Print;
using IxteMex.Api.Data.ProductStocks;
using IxteMex.Api.Data.Screens;
using IxteMex.Api.Data.Search;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Data.Settings;
using IxteMex.Api.Data.Taxes;
using IxteMex.Api.Data.Users;
using IxteMex.Api.Data.View;
using IxteMex.Api.Devices;
using IxteMex.Api.Editors;
using IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Exceptions;
using IxteMex.Api.House;
using IxteMex.Api.Management;
using IxteMex.Api.OperationContexts;
using IxteMex.Api.Payment;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.UI;
using IxteMex.Api.V10;

namespace IxteMex.Api.Data.Payments
{
    public interface IPaymentItem : IEntity
    {
        decimal Sum { get; }
        decimal? MinSum { get; }
        decimal? MaxSum { get; }
        IxteMex.Api.Data.Orders.PaymentStatus Status { get; }
        object AdditionalData { get; }
        IxteMex.Api.Data.Payments.CurrencyInfo CurrencyInfo { get; }
        IxteMex.Api.Data.Payments.IPaymentType Type { get; }
        IxteMex.Api.Data.Payments.IDonationType DonationType { get; }
        bool IsPreliminary { get; }
        bool IsExternal { get; }
        bool IsFiscalizedExternally { get; }
        bool IsFiscalizedLocally { get; }
        bool IsProcessedExternally { get; }
        bool IsProcessedAsDiscount { get; }
        bool IsFiscalizedAsDiscount { get; }
        bool IsPrepay { get; }
        IxteMex.Api.Data.Organization.IPointOfSale PointOfSale { get; }
        IxteMex.Api.Data.Payments.OrganizationDetailsInfo OrganizationDetailsInfo { get; }
        IxteMex.Api.Data.Payments.BankTransactionDetails BankTransactionDetails { get; }
        Guid? GuestId { get; }
        bool Prepay { get; }
    }
}
