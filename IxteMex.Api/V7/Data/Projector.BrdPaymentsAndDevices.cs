/*
 * Converts cash-server domain objects such as stock lists, reserves, clients, addresses, payment
 * types and items, tax categories, cash registers and cafe sessions into the V7 API data objects,
 * following each source reference into the matching CreateFrom overload so a whole object graph is
 * projected in one pass. Each overload returns null for a null source. Identified objects go
 * through the shared id-keyed cache: a hit returns the earlier projection, and a miss creates the
 * object and caches it before filling its properties. Address, courier, phone, e-mail and
 * counteragent projections skip the cache and build a new object on every call.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Payments;
using Brarovo.CashServer.Services.Data.ProductStocks;
using Brarovo.CashServer.Services.Data.Reservations;
using Brarovo.CashServer.Services.Data.Taxes;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;

using IxteMex.Api.Data;
using IxteMexApiV7::IxteMex.Api.Data.Assortment;
using IxteMexApiV7::IxteMex.Api.Data.Brd;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Data.Device;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMexApiV7::IxteMex.Api.Data.Organization;
using IxteMexApiV7::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV7::IxteMex.Api.Data.Payments;
using IxteMexApiV7::IxteMex.Api.Data.Print;
using IxteMexApiV7::IxteMex.Api.Data.Taxes;
using IxteMexApiV7::IxteMex.Api.UI;
using IxteMex.Api.V7.Data.Assortment;
using IxteMex.Api.V7.Data.Brd;
using IxteMex.Api.V7.Data.Device;
using IxteMex.Api.V7.Data.Orders;
using IxteMex.Api.V7.Data.Organization;
using IxteMex.Api.V7.Data.Organization.Sections;
using IxteMex.Api.V7.Data.Payments;
using IxteMex.Api.V7.Data.Print;
using IxteMex.Api.V7.Data.Taxes;

using Table = IxteMex.Api.V7.Data.Organization.Sections.Table;
using Brarovo.Data.Mobile;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using Brarovo.CashServer.Services.Data.Companies;
using Brarovo.Framework.Common.Diagnostics;
using Brarovo.Framework.ObjectModel;
using IxteMex.Api.V7.Extensions;
using Brarovo.CashServer.Services.Data.Device;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Survey;
using IxteMexApiV7::IxteMex.Api.Data.Kitchen;
using IxteMex.Api.V7.Data.Kitchen;
using Brarovo.Data.Mobile.JSON;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using Brarovo.Framework;
using Brarovo.Framework.Attributes.JetBrains;
using Entity = IxteMex.Api.Data.Entity;
using IBaseOrderEntity = Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity;
using IBaseOrderBuilder = Brarovo.CashServer.Services.EntityBuilders.Orders.IBaseOrderBuilder;
using Brarovo.Framework.Common;
using ICafeSession = IxteMexApiV7::IxteMex.Api.Data.Device.ICafeSession;
using MarketingSource = IxteMex.Api.V7.Data.Brd.MarketingSource;
using PaymentItem = IxteMex.Api.V7.Data.Payments.PaymentItem;
using PaymentType = IxteMex.Api.V7.Data.Payments.PaymentType;
using Region = IxteMex.Api.V7.Data.Brd.Region;
using Street = IxteMex.Api.V7.Data.Brd.Street;
using SurveyItem = IxteMex.Api.V7.Data.Brd.SurveyItem;
using TaxCategory = IxteMex.Api.V7.Data.Taxes.TaxCategory;
using Address = IxteMex.Api.V7.Data.Brd.Address;
using City = IxteMex.Api.V7.Data.Brd.City;
using DeliveryCancelCause = IxteMex.Api.V7.Data.Brd.DeliveryCancelCause;

namespace IxteMex.Api.V7.Data
{
    internal sealed partial class Projector
    {
        /// <summary>
        /// Maps a source id to the object already projected for it, for the life of this Projector
        /// instance, with no eviction. Every cached overload reads it with source.Id and writes it
        /// with result.Id, so those two ids must match for later lookups to hit. Because entries of
        /// all kinds share one dictionary, an id reused by two different source kinds makes the
        /// cast on a cache hit throw InvalidCastException.
        /// </summary>
        private readonly Dictionary<Guid, Entity> cache = new Dictionary<Guid, Entity>();

        /// <summary>
        /// Projects a stock container into an API stock list, projecting each entry of
        /// source.ProductStocks.Stocks in order through the matching overload.
        /// </summary>
        internal IxteMexApiV7::IxteMex.Api.Data.ProductStocks.IProductStocksList CreateFrom(IProductStocksContainer source)
        {
            if (source == null)
                return null;

            Entity entity;
            // A hit returns the object built earlier for this id, so every reference to the same
            // source object within one projection shares one API instance.
            if (this.cache.TryGetValue(source.Id, out entity))
                return (IxteMexApiV7::IxteMex.Api.Data.ProductStocks.IProductStocksList)entity;

            var result = new ProductStocks.ProductStocksList(source.Id);
            // The object is cached before its properties are filled. If a nested CreateFrom
            // reaches this same id again while it is being filled, it gets this partly built
            // instance instead of recursing without end.
            this.cache.Add(result.Id, result);

            result.Stocks = source.ProductStocks.Stocks.Select(
                item => this.CreateFrom(item)).ToList();
            return result;
        }

        /// <summary>
        /// Cached by id, so a cancel cause used by many deliveries becomes one API object; only
        /// Name is copied.
        /// </summary>
        internal IDeliveryCancelCause CreateFrom(Brarovo.CashServer.Services.Data.IDeliveryCancelCause source)
        {
            if (source == null)
                return null;

            Entity entity;
            if (this.cache.TryGetValue(source.Id, out entity))
                return (IDeliveryCancelCause)entity;

            var result = new DeliveryCancelCause(source.Id);
            this.cache.Add(result.Id, result);

            result.Name = source.Name;
            return result;
        }

        /// <summary>
        /// Builds the API reserve with its order, client and tables. The cache key is source.Id
        /// alone, so customer only counts on the first call for a given reserve: a later call with
        /// the same reserve and another customer returns the first object, client included.
        /// </summary>
        internal IxteMexApiV7::IxteMex.Api.Data.Brd.IReserve CreateFrom(Brarovo.CashServer.Services.Data.IReserveEntity source, Brarovo.CashServer.Services.Data.ICustomerEntity customer)
        {
            if (source == null)
                return null;

            Entity entity;
            if (this.cache.TryGetValue(source.Id, out entity))
                return (IxteMexApiV7::IxteMex.Api.Data.Brd.IReserve)entity;

            var result = new Brd.Reserve(source.Id);
            this.cache.Add(result.Id, result);

            // TryGetOrder may give null, in which case the order overload returns null and Order
            // stays null.
            result.Order = this.CreateFrom(source.TryGetOrder());
            result.Client = this.CreateFrom(customer);
            result.GuestsComingTime = source.GuestComing;
            result.EstimatedStartTime = source.DateTime;
            result.Comment = source.Comment;
            result.Status = source.Status.ToApiReserveStatus();

            result.CancelReason = source.CancelCause.ConvertCancelCause();
            // A null ReservedTables becomes an empty array, so Tables is always a list, empty when
            // no tables are reserved. Each table is projected through its own overload in the same
            // order.
            result.Tables = (source.ReservedTables?.ToArray<Brarovo.CashServer.Services.Data.ITable>() ?? Array.Empty<Brarovo.CashServer.Services.Data.ITable>())
                .Select(item => this.CreateFrom(item)).ToList();

            result.GuestsCount = source.GuestsCount;
            result.Duration = source.Duration;
            result.ShouldRemind = source.ShouldRemind;
            result.ExternalId = source.ExternalId;
            result.LastChangedTerminalId = source.LastChangedTerminalId;
            result.Revision = source.SyncRevision;

            return result;
        }

        #region Regions
        /// <summary>
        /// Cached by id, so streets and addresses in the same region share one region object; only
        /// Name is copied.
        /// </summary>
        internal IxteMexApiV7::IxteMex.Api.Data.Brd.IRegion CreateFrom(Brarovo.CashServer.Services.Data.IRegion source)
        {
            if (source == null)
                return null;

            Entity entity;
            if (this.cache.TryGetValue(source.Id, out entity))
                return (IxteMexApiV7::IxteMex.Api.Data.Brd.IRegion)entity;

            var result = new Region(source.Id);
            this.cache.Add(result.Id, result);

            result.Name = source.Name;

            return result;
        }
        #endregion

        #region Cities
        /// <summary>
        /// Cached by id, so all streets of one city point to the same city object.
        /// </summary>
        internal IxteMexApiV7::IxteMex.Api.Data.Brd.ICity CreateFrom(Brarovo.CashServer.Services.Data.ICity source)
        {
            if (source == null)
                return null;

            Entity entity;
            if (this.cache.TryGetValue(source.Id, out entity))
                return (IxteMexApiV7::IxteMex.Api.Data.Brd.ICity)entity;

            var result = new City(source.Id);
            this.cache.Add(result.Id, result);

            result.Name = source.Name;
            // IsActive is the opposite of the source Deleted flag: a deleted city is reported as
            // inactive.
            result.IsActive = !source.Deleted;

            return result;
        }
        #endregion

        #region Streets
        /// <summary>
        /// Projects a street with its city, external id and local revision, caching it by id so
        /// that many addresses on one street share a single street object.
        /// </summary>
        internal IxteMexApiV7::IxteMex.Api.Data.Brd.IStreet CreateFrom(Brarovo.CashServer.Services.Data.IStreetEntity source)
        {
            if (source == null)
                return null;

            Entity entity;
            if (this.cache.TryGetValue(source.Id, out entity))
                return (IxteMexApiV7::IxteMex.Api.Data.Brd.IStreet)entity;

            var result = new Street(source.Id);
            this.cache.Add(result.Id, result);

            result.Name = source.Name;
            result.IsActive = !source.IsDeleted;
            // The city goes through its cached overload; a null source city leaves City null.
            result.City = this.CreateFrom(source.City);

            result.ExternalId = source.ExternalId;
            result.Revision = source.LocalRevision;

            return result;
        }
        #endregion

        #region Address info
        /// <summary>
        /// Not cached: an address has no id here, so each call builds a new object, and two clients
        /// with equal addresses get separate instances. Region and street are projected through
        /// their cached overloads, so they are still shared.
        /// </summary>
        internal IxteMexApiV7::IxteMex.Api.Data.Brd.IAddress CreateFrom(Brarovo.CashServer.Services.Data.Address source)
        {
            if (source == null)
                return null;

            return new Address
                       {
                           Region = this.CreateFrom(source.Region),
                           Street = this.CreateFrom(source.GetStreet()),
                           House = source.House,
                           Building = source.Building,
                           Flat = source.Flat,
                           Entrance = source.Entrance,
                           Floor = source.Floor,
                           Doorphone = source.Doorphone,
                           Index = source.Index,
                           ExternalCartographyId = source.ExternalCartographyId,
                           AdditionalInfo = source.AdditionalInfo
                       };
        }
        #endregion

        #region External courier service
        /// <summary>
        /// Not cached: copies Id and Name into a new object on every call, even though the source
        /// has an id.
        /// </summary>
        internal IxteMexApiV7::IxteMex.Api.Data.Brd.IExternalCourierService CreateFrom(Brarovo.CashServer.Services.Data.IExternalCourierService source)
        {
            if (source == null)
                return null;

            return new ExternalCourierService
                       {
                           Id = source.Id,
                           Name = source.Name
                       };
        }
        #endregion

        #region External courier
        /// <summary>
        /// Copies the courier's name, phone and comment into a new uncached object.
        /// </summary>
        internal IxteMexApiV7::IxteMex.Api.Data.Brd.IExternalCourier CreateFrom(Brarovo.CashServer.Services.Data.Deliveries.ExternalCourier source)
        {
            if (source == null)
                return null;

            return new ExternalCourier
                       {
                           Name = source.Name,
                           Phone = source.Phone,
                           Comment = source.Comment
                       };
        }
        #endregion

        #region External courier service data
        /// <summary>
        /// Combines the projected service and courier; either can be null on its own when its
        /// source part is null.
        /// </summary>
        internal IxteMexApiV7::IxteMex.Api.Data.Brd.IExternalCourierServiceData CreateFrom(Brarovo.CashServer.Services.Data.IExternalCourierServiceData source)
        {
            if (source == null)
                return null;

            return new ExternalCourierServiceData
                       {
                           Service = this.CreateFrom(source.Service),
                           Courier = this.CreateFrom(source.Courier)
                       };
        }
        #endregion

        #region Phones
        /// <summary>
        /// The source Number becomes Value, so callers read a phone and an e-mail through the same
        /// property name.
        /// </summary>
        internal IxteMexApiV7::IxteMex.Api.Data.Brd.IPhone CreateFrom(Brarovo.CashServer.Services.Data.Phone source)
        {
            if (source == null)
                return null;

            return new Phone
                       {
                           Value = source.Number,
                           IsMain = source.IsMain,
                       };
        }
        #endregion

        #region E-mails
        /// <summary>
        /// Uncached copy of the e-mail value, comment and main flag.
        /// </summary>
        internal IxteMexApiV7::IxteMex.Api.Data.Brd.IEmail CreateFrom(Brarovo.CashServer.Services.Data.Email source)
        {
            if (source == null)
                return null;

            return new Email
                       {
                           Value = source.Value,
                           Comment = source.Comment,
                           IsMain = source.IsMain,
                       };
        }
        #endregion

        #region Counteragent
        /// <summary>
        /// Field-by-field copy of the counteragent's details and full address parts into a new
        /// object; nothing in it is projected recursively.
        /// </summary>
        internal IxteMexApiV7::IxteMex.Api.Data.Brd.ICounteragent CreateFrom(Brarovo.CashServer.Services.Data.Counteragent source)
        {
            if (source == null)
                return null;

            return new Counteragent
            {
                Name = source.Name,
                Code = source.Code,
                AccountingReasonCode = source.AccountingReasonCode,
                Address = source.Address,
                RecipientCode = source.RecipientCode,
                FullAddressPostCode = source.FullAddressPostCode,
                FullAddressCountry = source.FullAddressCountry,
                FullAddressRegion = source.FullAddressRegion,
                FullAddressCity = source.FullAddressCity,
                FullAddressStreet = source.FullAddressStreet,
                FullAddressHouse = source.FullAddressHouse
            };
        }
        #endregion

        #region Clients
        /// <summary>
        /// Projects a client with its addresses, phones, e-mails, marketing source and
        /// counteragents, and turns the consent and notification fields into API values. Caching
        /// happens before the nested projections, so a nested object that leads back to this client
        /// reuses this instance.
        /// </summary>
        internal IxteMexApiV7::IxteMex.Api.Data.Brd.IClient CreateFrom(Brarovo.CashServer.Services.Data.ICustomerEntity source)
        {
            if (source == null)
                return null;

            Entity entity;
            if (this.cache.TryGetValue(source.Id, out entity))
                return (IxteMexApiV7::IxteMex.Api.Data.Brd.IClient)entity;

            var result = new Client(source.Id);
            this.cache.Add(result.Id, result);

            result.Name = source.Name;
            result.Surname = source.Surname;
            result.Nick = source.Nick;
            result.Comment = source.Comment;
            result.CardNumber = source.CardNumber;
            result.InBlacklist = source.InBlackList;
            result.BlacklistReason = source.BlackListReason;
            // Addresses are projected in source order, so a position in source.Addresses is the
            // same position in result.Addresses, which MainAddressIndex depends on.
            result.Addresses = source.Addresses.Select(
                item => this.CreateFrom(item)).ToList();
            // For addresses [A, B] where only B has IsMain set, the index is 1 and points at the
            // second projected address.
            var mainAddressIndex = source.Addresses.IndexOf(a => a.IsMain);
            // The -1 that IndexOf returns when no address matches becomes null, so a client with
            // no main address, or with no addresses at all, has MainAddressIndex null rather than
            // -1.
            result.MainAddressIndex = mainAddressIndex == -1 ? null : mainAddressIndex;
            result.Phones = source.Phones.Select(
                item => this.CreateFrom(item)).ToList();
            result.Emails = source.Emails.Select(
                item => this.CreateFrom(item)).ToList();
            result.MarketingSource = this.CreateFrom(source.MarketingSource);
            result.BraratroBizId = source.BraratroBizId;
            result.DateCreated = source.DateCreated;
            // LinkedCounteragent and Counteragent below come from two different source properties
            // and are projected separately; each is a new uncached object.
            result.LinkedCounteragent = this.CreateFrom(source.LinkedCounteragent);
            result.Revision = source.LocalRevision;
            result.BirthDate = source.BirthDate;
            result.LastOrderDate = source.LastOrderDate;
            result.Gender = source.Gender.ToApiGender();
            result.PersonalDataConsent = source.PersonalDataConsent;
            result.ReceivesOrderStatusNotifications = source.ReceivesOrderStatusNotifications;
            result.ReceivesLoyaltySystemNotifications = source.ReceivesLoyaltySystemNotifications;
            result.ReceivesPromotionalNotifications = source.ReceivesPromotionalNotifications;
            result.ConsentDateTo = source.ConsentDateTo;
            result.ConsentDateFrom = source.ConsentDateFrom;
            result.ProcessingDateFrom = source.ProcessingDateFrom;
            result.ProcessingDateTo = source.ProcessingDateTo;
            result.Counteragent = this.CreateFrom(source.Counteragent);
            return result;
        }
        #endregion

        #region Marketing sources
        /// <summary>
        /// Cached by id, so all clients sharing a marketing source share one object; only Name is
        /// copied.
        /// </summary>
        internal IxteMexApiV7::IxteMex.Api.Data.Brd.IMarketingSource CreateFrom(Brarovo.CashServer.Services.Data.IMarketingSource source)
        {
            if (source == null)
                return null;

            Entity entity;
            if (this.cache.TryGetValue(source.Id, out entity))
                return (IxteMexApiV7::IxteMex.Api.Data.Brd.IMarketingSource)entity;

            var result = new MarketingSource(source.Id);
            this.cache.Add(result.Id, result);

            result.Name = source.Name;

            return result;
        }
        #endregion

        #region Survey items
        /// <summary>
        /// Copies the question text and turns the source survey type into the API enum through
        /// ToApiSurveyType.
        /// </summary>
        internal IxteMexApiV7::IxteMex.Api.Data.Brd.ISurveyItem CreateFrom(Brarovo.CashServer.Services.Data.Survey.ISurveyItem source)
        {
            if (source == null)
                return null;

            Entity entity;
            if (this.cache.TryGetValue(source.Id, out entity))
                return (IxteMexApiV7::IxteMex.Api.Data.Brd.ISurveyItem)entity;

            var result = new SurveyItem(source.Id);
            this.cache.Add(result.Id, result);

            result.Type = source.Type.ToApiSurveyType();
            result.Question = source.Question;

            return result;
        }
        #endregion

        #region Payment types
        /// <summary>
        /// Projects a payment type with its flags, kind and discount type. It is cached, so payment
        /// items of the same type and donation types that list it all share one object.
        /// </summary>
        internal IPaymentType CreateFrom(Brarovo.CashServer.Services.Data.IPaymentType source)
        {
            if (source == null)
                return null;

            Entity entity;
            if (this.cache.TryGetValue(source.Id, out entity))
                return (IPaymentType)entity;

            var result = new PaymentType(source.Id);
            this.cache.Add(result.Id, result);

            result.Name = source.Name;
            result.IsCombinable = source.Combinable;
            result.Kind = source.GetPaymentTypeKind();
            // IsEnabled is not a copied flag but the result of Services.Payment.IsEnabled for this
            // type, so it reflects that service's state at the moment of projection.
            result.IsEnabled = Services.Payment.IsEnabled(source, false);
            result.IsHidden = source.HideInFront;

            result.CanDisplayChange = source.CanDisplayChange;

            // The linked discount goes through the matching CreateFrom overload; with no discount,
            // DiscountType is whatever that overload returns for null.
            result.DiscountType = this.CreateFrom(source.Discount);

            result.CanBeExternalProcessed = source.CanBeExternalProcessed();
            result.OpenCashDrawerOnPay = source.BaseType.OpenCashDrawerOnPay;

            return result;
        }
        #endregion

        #region Payment items
        /// <summary>
        /// Projects a payment item with its type, donation type and point of sale. The cache key is
        /// the item id alone, so sourceOrder only matters on the first call for an item; later
        /// calls return the cached object with the point of sale found then.
        /// </summary>
        internal IxteMexApiV7::IxteMex.Api.Data.Payments.IPaymentItem CreateFrom(Brarovo.CashServer.Services.Data.IPaymentItem source, Brarovo.CashServer.Services.Data.Orders.IBaseOrder sourceOrder)
        {
            if (source == null)
                return null;

            Entity entity;
            if (this.cache.TryGetValue(source.Id, out entity))
                return (IxteMexApiV7::IxteMex.Api.Data.Payments.IPaymentItem)entity;

            var result = new PaymentItem(source.Id);
            this.cache.Add(result.Id, result);

            result.Sum = source.Sum;
            result.MinSum = source.MinSum;
            result.MaxSum = source.MaxSum;
            result.Status = source.Status.ToApiPaymentStatus();
            // Additional data is produced by the item's own payment type from the item, before the
            // type itself is projected below.
            result.AdditionalData = source.Type.GetAdditionalData(source);
            result.Type = this.CreateFrom(source.Type);
            // With no DonationInfo the null-conditional passes null, and the donation type
            // overload returns null.
            result.DonationType = CreateFrom(source.DonationInfo?.DonationType);

            result.IsPreliminary = source.IsPreliminary;
            result.IsExternal = source.IsExternal;
            result.IsFiscalizedExternally = source.IsFiscalizedExternally;
            result.IsProcessedExternally = source.IsProcessedExternally;
            result.IsPrepay = source.Prepay;

            // The point of sale is worked out from both the item and its order, then projected;
            // sourceOrder is used only here.
            result.PointOfSale = this.CreateFrom(IxteMex.Api.Extensions.PaymentItemExtensions.GetPointOfSale(source, sourceOrder));
            result.OrganizationDetailsInfo = source.OrganizationDetailsInfo.ConvertToApi();

            return result;
        }
        #endregion

        #region Donation types
        /// <summary>
        /// Projects a donation type with its order service types and the payment types it may be
        /// paid with.
        /// </summary>
        internal IxteMexApiV7::IxteMex.Api.Data.Payments.IDonationType CreateFrom(Brarovo.CashServer.Services.Data.IDonationType source)
        {
            if (source == null)
                return null;

            Entity entity;
            if (this.cache.TryGetValue(source.Id, out entity))
                return (IxteMexApiV7::IxteMex.Api.Data.Payments.IDonationType)entity;

            DonationType result = new DonationType(source.Id);
            this.cache.Add(result.Id, result);

            result.Name = source.Name;
            result.OrderServiceTypes = source.OrderServiceTypes.ToApiOrderServiceTypes();
            // Of the associated payment types, only those with IsDonationAllowed are kept, in
            // their original order. Each one goes through the cached payment type overload, so it
            // is the same instance that payment items refer to.
            result.PaymentTypes = source.GetAssociatedPaymentTypes(true).Where(paymentType => paymentType.IsDonationAllowed).Select(
                item => this.CreateFrom(item)).ToList();

            return result;
        }
        #endregion

        #region Tax categories
        /// <summary>
        /// Cached by id; copies the name and the VAT percent as given by the source.
        /// </summary>
        internal IxteMexApiV7::IxteMex.Api.Data.Taxes.ITaxCategory CreateFrom(Brarovo.CashServer.Services.Data.ITaxCategory source)
        {
            if (source == null)
                return null;

            Entity entity;
            if (this.cache.TryGetValue(source.Id, out entity))
                return (IxteMexApiV7::IxteMex.Api.Data.Taxes.ITaxCategory)entity;

            var result = new TaxCategory(source.Id);
            this.cache.Add(result.Id, result);
            
            result.Name = source.Name;
            result.VatPercent = source.VatPercent;
            
            return result;
        }
        #endregion

        /// <summary>
        /// Only the id and CheckIsConfigured are carried into the printer reference; other printer
        /// details are not part of it.
        /// </summary>
        internal IPrinterRef CreateFrom(IxteMex.Api.Print.PrinterInfo source)
        {
            if (source == null)
                return null;

            Entity entity;
            if (this.cache.TryGetValue(source.Id, out entity))
                return (IPrinterRef)entity;

            var result = new PrinterRef(source.Id);
            this.cache.Add(result.Id, result);
            
            result.CheckIsConfigured = source.CheckIsConfigured;
            
            return result;
        }

        #region Cash registers
        /// <summary>
        /// Projects a cash register's settings and capability flags. It is cached, so every cafe
        /// session of one register shares this object.
        /// </summary>
        internal ICashRegisterInfo CreateFrom(Brarovo.CashServer.Services.Data.ICashRegister source)
        {
            if (source == null)
                return null;

            Entity entity;
            if (this.cache.TryGetValue(source.Id, out entity))
                return (ICashRegisterInfo)entity;

            var result = new CashRegisterInfo(source.Id);
            this.cache.Add(result.Id, result);

            result.Name = source.Name;
            result.FriendlyName = source.FriendlyName;
            result.Number = source.Number;
            // HasDriver is true exactly when a driver object is attached; the driver itself is not
            // projected.
            result.HasDriver = source.Driver != null;
            result.IsVirtual = source.IsVirtual();
            result.FullCheque = source.FullCheque;
            result.SerialNumber = source.SerialNumber;
            result.PrintChange = source.PrintChange;
            result.PrintNds = source.PrintNds;
            result.CheckCashDrawer = source.CheckCashDrawer;
            // Only the id of the virtual cheque printer is kept; it is null when none is set.
            result.VirtualChequePrinterId = source.VirtualChequePrinter?.Id;
            result.EmulateDayShift = source.EmulateDayShift;
            result.EmulateFiscalCheques = source.EmulateFiscalCheques;
            result.EmulateFiscalReports = source.EmulateFiscalReports;
            result.CloseEncashmentSetup = source.CloseEncashmentSetup.ConvertToApi();
            result.PrintOrderNumber = source.PrintOrderNumber;
            result.IsOfdSupported = source.IsOfdSupported;
            result.IsOfdVersionHigher10 = source.IsOfdVersionHigher10;


            return result;
        }
        #endregion

        #region Cafe sessions
        /// <summary>
        /// Projects a cafe session with its number, opening time and cash register; the source
        /// OpenDate becomes OpenTime.
        /// </summary>
        internal ICafeSession CreateFrom(Brarovo.CashServer.Services.Data.ICafeSession source)
        {
            if (source == null)
                return null;

            Entity entity;
            if (this.cache.TryGetValue(source.Id, out entity))
                return (ICafeSession)entity;

            var result = new CafeSession(source.Id);
            this.cache.Add(result.Id, result);

            result.Number = source.Number;
            result.OpenTime = source.OpenDate;
            // The register goes through its cached overload, so sessions opened on the same
            // register hold the same CashRegisterInfo instance.
            result.CashRegister = this.CreateFrom(source.CashRegister);

            return result;
        }
        #endregion
    }
}
