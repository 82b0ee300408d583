using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;
using IxteMex.Api;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Cheques;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Device.Results;
using IxteMex.Api.Data.Device.Settings;
using IxteMex.Api.Data.Device.Tasks;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Orders;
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

namespace IxteMex.Api.Data.Brd
{
    public interface IClient : IEntity, IClientStub
    {
        IReadOnlyList<IAddress> Addresses { get; }
        DateTime? BirthDate { get; }
        string BlacklistReason { get; }
        Guid BraratroBizId { get; }
        string CardNumber { get; }
        string Comment { get; }
        DateTime? ConsentDateFrom { get; }
        DateTime? ConsentDateTo { get; }
        ICounteragent Counteragent { get; }
        DateTime? DateCreated { get; }
        IReadOnlyList<IEmail> Emails { get; }
        Gender Gender { get; }
        bool InBlacklist { get; }
        DateTime? LastOrderDate { get; }
        IUser LinkedCounteragent { get; }
        int? MainAddressIndex { get; }
        IMarketingSource MarketingSource { get; }
        string Name { get; }
        string Nick { get; }
        bool? PersonalDataConsent { get; }
        IReadOnlyList<IPhone> Phones { get; }
        DateTime? ProcessingDateFrom { get; }
        DateTime? ProcessingDateTo { get; }
        bool ReceivesLoyaltySystemNotifications { get; }
        bool ReceivesOrderStatusNotifications { get; }
        bool ReceivesPromotionalNotifications { get; }
        int Revision { get; }
        string Surname { get; }
    }
}
