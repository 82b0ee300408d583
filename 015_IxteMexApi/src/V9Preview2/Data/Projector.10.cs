/*
 * Projects cash-server service-layer objects (payment items, donation types, additional
 * currencies, tax categories, printers, cash registers, cafe sessions, economic activity codes,
 * waiter teams and documents) into the API data objects of this version. Most overloads follow one
 * pattern: a null source gives null, a source whose Id is already in the cache gives the earlier
 * object, and otherwise a new object is created, added to the cache, filled from the source, and
 * its references are projected through the other CreateFrom overloads. The cache belongs to the
 * Projector instance, so within one instance each Id maps to a single API object. The two mapping
 * overloads have no Id and are not cached, so they build a fresh object on every call.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using JetBrains.Annotations;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.PreliminaryOrders;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.ProductStocks;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using IxteMex.Api.Data;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Documents;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.PreliminaryOrders;
using IxteMex.Api.Data.Print;
using IxteMex.Api.Data.ProductStocks;
using IxteMex.Api.Data.Taxes;
using IxteMex.Api.Data.View;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Extensions;
using IxteMex.Api.V9Preview2.Data.Assortment;
using IxteMex.Api.V9Preview2.Data.Brd;
using IxteMex.Api.V9Preview2.Data.Common;
using IxteMex.Api.V9Preview2.Data.Device;
using IxteMex.Api.V9Preview2.Data.Documents;
using IxteMex.Api.V9Preview2.Data.Kitchen;
using IxteMex.Api.V9Preview2.Data.Orders;
using IxteMex.Api.V9Preview2.Data.Payments;
using IxteMex.Api.V9Preview2.Data.PreliminaryOrders;
using IxteMex.Api.V9Preview2.Data.Print;
using IxteMex.Api.V9Preview2.Data.ProductStocks;
using IxteMex.Api.V9Preview2.Data.Taxes;
using IxteMex.Api.V9Preview2.Data.View;
using IxteMex.Api.V9Preview2.Data.Organization;
using IxteMex.Api.V9Preview2.Data.Organization.Sections;
using IxteMex.Api.V9Preview2.Extensions;
using Address = Brarovo.CashServer.Services.Data.Address;
using EconomicActivityNomenclatureCode = IxteMex.Api.V9Preview2.Data.Documents.EconomicActivityNomenclatureCode;
using Entity = IxteMex.Api.Data.Entity;
using IAddress = IxteMex.Api.Data.Brd.IAddress;
using IDocument = IxteMex.Api.Data.Documents.IDocument;
using IEconomicActivityNomenclatureCode = IxteMex.Api.Data.Documents.IEconomicActivityNomenclatureCode;
using IEmail = IxteMex.Api.Data.Brd.IEmail;
using IKitchenOrderCookingItem = IxteMex.Api.Data.Kitchen.IKitchenOrderCookingItem;
using IPhone = IxteMex.Api.Data.Brd.IPhone;
using IPreliminaryOrderModifierItem = IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrderModifierItem;
using IPreliminaryOrderProductItem = IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrderProductItem;
using IPaymentItem = IxteMex.Api.Data.Payments.IPaymentItem;
using IDonationType = IxteMex.Api.Data.Payments.IDonationType;
using IAdditionalCurrency = IxteMex.Api.Data.Payments.IAdditionalCurrency;
using ITaxCategory = IxteMex.Api.Data.Taxes.ITaxCategory;
using ICafeSession = IxteMex.Api.Data.Device.ICafeSession;
using IOuterEconomicActivityNomenclatureCode = IxteMex.Api.Data.Device.IOuterEconomicActivityNomenclatureCode;
using IWaiterTeam = IxteMex.Api.Data.Device.IWaiterTeam;
using KitchenOrderCookingItem = IxteMex.Api.V9Preview2.Data.Kitchen.KitchenOrderCookingItem;
using OrderFeeInfo = IxteMex.Api.V9Preview2.Data.Orders.OrderFeeInfo;
using PreliminaryOrderModifierItem = Brarovo.CashServer.Services.Data.PreliminaryOrders.PreliminaryOrderModifierItem;
using PreliminaryOrderProductItem = Brarovo.CashServer.Services.Data.PreliminaryOrders.PreliminaryOrderProductItem;
using OrderProductItem = IxteMex.Api.V9Preview2.Data.Orders.OrderProductItem;
using OrderProductItemSize = IxteMex.Api.V9Preview2.Data.Orders.OrderProductItemSize;
using OrderCompoundItem = IxteMex.Api.V9Preview2.Data.Orders.OrderCompoundItem;
using OrderServiceItem = IxteMex.Api.V9Preview2.Data.Orders.OrderServiceItem;
using OrderModifierItem = IxteMex.Api.V9Preview2.Data.Orders.OrderModifierItem;
using OrderOrganizationInfo = IxteMex.Api.V9Preview2.Data.Orders.OrderOrganizationInfo;
using ProductOrderItemPricePriority = IxteMex.Api.V9Preview2.Data.Orders.ProductOrderItemPricePriority;
using FixedSimpleModifier = IxteMex.Api.V9Preview2.Data.Orders.FixedSimpleModifier;
using FixedGroupModifier = IxteMex.Api.V9Preview2.Data.Orders.FixedGroupModifier;
using OrderItemDeletionInfo = IxteMex.Api.V9Preview2.Data.Orders.OrderItemDeletionInfo;
using OrderServiceItemPeriod = IxteMex.Api.V9Preview2.Data.Orders.OrderServiceItemPeriod;
using PaymentType = IxteMex.Api.V9Preview2.Data.Payments.PaymentType;
using PaymentItem = IxteMex.Api.V9Preview2.Data.Payments.PaymentItem;
using ProductBatch = IxteMex.Api.V9Preview2.Data.ProductStocks.ProductBatch;
using ProductStock = IxteMex.Api.V9Preview2.Data.ProductStocks.ProductStock;
using TaxCategory = IxteMex.Api.V9Preview2.Data.Taxes.TaxCategory;
using BarcodeContainer = IxteMex.Api.V9Preview2.Data.Assortment.BarcodeContainer;

namespace IxteMex.Api.V9Preview2.Data
{
    internal sealed partial class Projector
    {
        /// <summary>
        /// Keyed by the source Id across every cached entity type. A hit is cast to the interface
        /// the caller asked for, so Ids must not repeat between different projected types. Cached
        /// objects are never refreshed: if a payment item with Sum 100 is projected and later
        /// projected again after its Sum became 150, the second call still returns the object
        /// holding 100.
        /// </summary>
        private readonly Dictionary<Guid, Entity> cache = new Dictionary<Guid, Entity>();

        /// <summary>
        /// The source order is used only to resolve the payment's point of sale. Every other value
        /// comes from the payment item itself.
        /// </summary>
        internal IPaymentItem CreateFrom([CanBeNull] CashServer.Services.Data.IPaymentItem source, [CanBeNull] CashServer.Services.Data.Orders.IBaseOrder sourceOrder)
        {
            if (source == null)
            {
                return null;
            }

            Entity entity;
            // A hit returns the object built earlier without re-reading the source, so later
            // changes to the source are not picked up.
            if (cache.TryGetValue(source.Id, out entity))
            {
                return (IPaymentItem) entity;
            }

            var result = new PaymentItem(source.Id);
            // The new object is cached before its fields are filled. A nested CreateFrom that
            // reaches this same Id then gets this instance, which may still be partly filled,
            // instead of recursing without end.
            cache.Add(result.Id, result);

            result.Sum = source.Sum;
            result.MinSum = source.MinSum;
            result.MaxSum = source.MaxSum;
            result.Status = source.Status.ToApiPaymentStatus();
            // The payment type produces the additional data, and it receives the whole payment
            // item so it can read values specific to this payment.
            result.AdditionalData = source.Type.GetAdditionalData(source);
            result.CurrencyInfo = source.CurrencyInfo.ConvertToApi();
            result.Type = CreateFrom(source.Type);
            // When DonationInfo is null the argument is null, and the donation type overload
            // returns null for it, so a payment without donation info gets a null DonationType.
            result.DonationType = CreateFrom(source.DonationInfo?.DonationType);

            result.IsPreliminary = source.IsPreliminary;
            result.IsExternal = source.IsExternal;
            result.IsFiscalizedExternally = source.IsFiscalizedExternally;
            result.IsProcessedExternally = source.IsProcessedExternally;
            result.IsProcessedAsDiscount = source.IsProcessedAsDiscount;
            result.IsFiscalizedAsDiscount = source.IsFiscalizedAsDiscount;
            // The source property Prepay feeds the API property IsPrepay; only the names differ.
            result.IsPrepay = source.Prepay;
            // The point of sale is resolved from the payment and its order before projection. A
            // null result stays null through the null check of the receiving overload.
            result.PointOfSale = CreateFrom(source.GetPointOfSale(sourceOrder));
            result.OrganizationDetailsInfo = source.OrganizationDetailsInfo.ConvertToApi();
            result.GuestId = source.GuestId;

            return result;
        }

        /// <summary>
        /// Projects a donation type with its name, its order service types and the payment types
        /// through which donations can be made.
        /// </summary>
        internal IDonationType CreateFrom([CanBeNull] CashServer.Services.Data.IDonationType source)
        {
            if (source == null)
            {
                return null;
            }

            Entity entity;
            if (cache.TryGetValue(source.Id, out entity))
            {
                return (IDonationType) entity;
            }

            var result = new DonationType(source.Id);
            cache.Add(result.Id, result);

            result.Name = source.Name;
            result.OrderServiceTypes = source.OrderServiceTypes.ToApiOrderServiceTypes();
            // Associated payment types are fetched with isolated ones included, and only those
            // with IsDonationAllowed pass the filter. Each is projected through the cached
            // overload, so a payment type shared by several donation types becomes one API object.
            // If projecting a payment type leads back to this donation type, the cache returns
            // this same instance. ToList fixes the result at the moment of projection.
            result.PaymentTypes = source.GetAssociatedPaymentTypes(includeIsolated: true)
                .Where(paymentType => paymentType.IsDonationAllowed)
                .Select(item => CreateFrom(item)).ToList();

            return result;
        }

        /// <summary>
        /// Copies only the naming and display flags of the currency. No exchange data is projected
        /// here.
        /// </summary>
        internal IAdditionalCurrency CreateFrom([CanBeNull] CashServer.Services.Data.IAdditionalCurrency source)
        {
            if (source == null)
            {
                return null;
            }

            Entity entity;
            if (cache.TryGetValue(source.Id, out entity))
            {
                return (IAdditionalCurrency) entity;
            }

            var result = new AdditionalCurrency(source.Id);
            cache.Add(result.Id, result);

            result.IsoName = source.IsoName;
            result.ShortNameForGui = source.ShortNameForGui;
            result.ShortName = source.ShortName;
            result.ShowCurrency = source.ShowCurrency;

            return result;
        }

        /// <summary>
        /// Copies the name, the VAT percent and the IsCalculated flag.
        /// </summary>
        internal ITaxCategory CreateFrom([CanBeNull] CashServer.Services.Data.ITaxCategory source)
        {
            if (source == null)
            {
                return null;
            }

            Entity entity;
            if (cache.TryGetValue(source.Id, out entity))
            {
                return (ITaxCategory) entity;
            }

            var result = new TaxCategory(source.Id);
            cache.Add(result.Id, result);

            result.Name = source.Name;
            result.VatPercent = source.VatPercent;
            result.IsCalculated = source.IsCalculated;

            return result;
        }

        /// <summary>
        /// The source is a front-side printer description, not a service-layer entity, but it is
        /// cached by its Id in the same way. Only CheckIsConfigured is carried over.
        /// </summary>
        internal IPrinterQueueRef CreateFrom([CanBeNull] Front.Api.Print.PrinterInfo source)
        {
            if (source == null)
            {
                return null;
            }

            Entity entity;
            if (cache.TryGetValue(source.Id, out entity))
            {
                return (IPrinterQueueRef) entity;
            }

            var result = new PrinterQueueRef(source.Id);
            cache.Add(result.Id, result);

            result.CheckIsConfigured = source.CheckIsConfigured;

            return result;
        }

        /// <summary>
        /// Projects a cash register together with its fiscal settings and the two lists that map
        /// payment types and tax categories to register-side identifiers.
        /// </summary>
        internal ICashRegisterInfo CreateFrom([CanBeNull] CashServer.Services.Data.ICashRegister source)
        {
            if (source == null)
            {
                return null;
            }

            Entity entity;
            if (cache.TryGetValue(source.Id, out entity))
            {
                return (ICashRegisterInfo) entity;
            }

            var result = new CashRegisterInfo(source.Id);
            cache.Add(result.Id, result);

            result.Name = source.Name;
            result.FriendlyName = source.FriendlyName;
            result.Number = source.Number;
            // HasDriver is derived, not copied: it is true exactly when a driver object is
            // attached to the source.
            result.HasDriver = source.Driver != null;
            result.IsVirtual = source.IsVirtual();
            result.FullCheque = source.FullCheque;
            result.SerialNumber = source.SerialNumber;
            result.PrintChange = source.PrintChange;
            result.PrintNds = source.PrintNds;
            result.CheckCashDrawer = source.CheckCashDrawer;
            // Null when no virtual cheque printer is set. Otherwise only the printer's Id is kept,
            // not a projected printer object.
            result.VirtualChequePrinterId = source.VirtualChequePrinter?.Id;
            result.EmulateDayShift = source.EmulateDayShift;
            result.EmulateFiscalCheques = source.EmulateFiscalCheques;
            result.EmulateFiscalReports = source.EmulateFiscalReports;
            result.CloseEncashmentSetup = source.CloseEncashmentSetup.ConvertToApi();
            result.PrintOrderNumber = source.PrintOrderNumber;
            result.IsOfdSupported = source.IsOfdSupported;
            result.IsOfdVersionHigher10 = source.IsOfdVersionHigher10;
            // Each mapping goes through the uncached overload below, so every projected register
            // gets its own mapping objects. The payment types inside those mappings still come
            // from the cache.
            result.PaymentTypeToFiscalRegisterPaymentTypeIds =
                source.PaymentTypeToRegisterIdMappings.Select(item => CreateFrom(item)).ToList();
            // A null entry in the source list would become a null element here, because the
            // mapping overload returns null for null.
            result.TaxCategoryToFiscalRegisterTaxItems =
                source.TaxCategoryToTaxItemMapping.Select(item => CreateFrom(item)).ToList();

            return result;
        }

        /// <summary>
        /// Only the friendly name is projected for a printing device.
        /// </summary>
        internal IPrintingDeviceInfo CreateFrom([CanBeNull] CashServer.Services.Data.IPrintingDevice source)
        {
            if (source == null)
            {
                return null;
            }

            Entity entity;
            if (cache.TryGetValue(source.Id, out entity))
            {
                return (IPrintingDeviceInfo) entity;
            }

            var result = new PrintingDeviceInfo(source.Id);
            cache.Add(result.Id, result);

            result.FriendlyName = source.FriendlyName;

            return result;
        }

        /// <summary>
        /// Has no cache lookup because the mapping carries no Id. Two calls with the same source
        /// give two distinct objects.
        /// </summary>
        [CanBeNull]
        internal IPaymentTypeToFiscalRegisterPaymentTypeId CreateFrom([CanBeNull] CashServer.Services.Data.IPaymentTypeToRegisterIdMapping source)
        {
            if (source == null)
            {
                return null;
            }

            // The payment type is resolved through the cached overload. RegisterId is the
            // identifier the fiscal register uses for this payment type, and IsDefaultNonCash is
            // copied as is.
            return new PaymentTypeToFiscalRegisterPaymentTypeId
            {
                PaymentType = CreateFrom(source.PaymentType),
                FiscalRegisterPaymentTypeId = source.RegisterId,
                IsDefaultNonCash = source.IsDefaultNonCash
            };
        }

        /// <summary>
        /// Not cached either. TaxCategoryId and TaxPercent are copied directly from the mapping.
        /// </summary>
        [CanBeNull]
        internal ITaxCategoryToFiscalRegisterTaxItem CreateFrom([CanBeNull] CashServer.Services.Data.ITaxCategoryToTaxItemMapping source)
        {
            if (source == null)
            {
                return null;
            }

            // TaxItem is dereferenced without a check, so the source mapping must carry a non-null
            // TaxItem; otherwise a NullReferenceException is thrown.
            return new TaxCategoryToFiscalRegisterTaxItem
            {
                TaxCategoryId = source.TaxCategoryId,
                TaxPercent = source.TaxPercent,
                TaxId = source.TaxItem.TaxId
            };
        }

        /// <summary>
        /// Projects a cafe session with its number, its opening time and the people and device tied
        /// to it.
        /// </summary>
        internal ICafeSession CreateFrom([CanBeNull] CashServer.Services.Data.ICafeSession source)
        {
            if (source == null)
            {
                return null;
            }

            Entity entity;
            if (cache.TryGetValue(source.Id, out entity))
            {
                return (ICafeSession) entity;
            }

            var result = new CafeSession(source.Id);
            cache.Add(result.Id, result);

            result.Number = source.Number;
            // The source's OpenDate becomes the API's OpenTime; the value is passed through
            // unchanged.
            result.OpenTime = source.OpenDate;
            // Goes through the cached cash register overload, so sessions on the same register
            // share one register object together with its mapping lists.
            result.CashRegister = CreateFrom(source.CashRegister);
            result.ResponsibleManager = CreateFrom(source.ResponsibleManager);

            return result;
        }

        /// <summary>
        /// Copies the marking flags and the outer EAN code. Both flags are passed through without
        /// interpretation.
        /// </summary>
        internal IOuterEconomicActivityNomenclatureCode CreateFrom([CanBeNull] CashServer.Services.Data.IOuterEconomicActivityNomenclatureCode source)
        {
            if (source == null)
            {
                return null;
            }

            Entity entity;
            if (cache.TryGetValue(source.Id, out entity))
            {
                return (IOuterEconomicActivityNomenclatureCode) entity;
            }

            var result = new OuterEconomicActivityNomenclatureCode(source.Id);
            cache.Add(result.Id, result);

            result.IsMarked = source.IsMarked;
            result.AllowSkipMarkScan = source.AllowSkipMarkScan;
            result.OuterEanCode = source.OuterEanCode;

            return result;
        }

        /// <summary>
        /// Only the team name is projected; members are not included.
        /// </summary>
        internal IWaiterTeam CreateFrom([CanBeNull] CashServer.Services.Data.IWaiterTeam source)
        {
            if (source == null)
            {
                return null;
            }

            Entity entity;
            if (cache.TryGetValue(source.Id, out entity))
            {
                return (IWaiterTeam) entity;
            }

            var result = new WaiterTeam(source.Id);
            cache.Add(result.Id, result);

            result.Name = source.Name;

            return result;
        }

        /// <summary>
        /// Projects a document with its API document type and its number.
        /// </summary>
        internal IDocument CreateFrom([CanBeNull] CashServer.Services.Data.Documents.IDocumentEntity source)
        {
            if (source == null)
            {
                return null;
            }

            Entity entity;
            if (cache.TryGetValue(source.Id, out entity))
            {
                return (IDocument) entity;
            }

            var result = new Documents.Document(source.Id);
            cache.Add(result.Id, result);

            // The document type is reached through the source's type object and converted to the
            // API enumeration, so the source must have a non-null Type.
            result.Type = source.Type.DocumentType.ToApiDocumentType();
            result.Number = source.Number;

            return result;
        }
    }
}
