/*
 * Turns cash-server backend objects into the client API's entity objects, with one CreateFrom
 * overload for each source type. Each entity overload returns null for null input and otherwise
 * looks up the source Id in one cache that all overloads share. On a hit it returns the earlier
 * object; on a miss it constructs the API object, adds it to the cache before filling its
 * properties, then copies fields, calling other overloads for nested references. Because of that
 * order, nested calls made while filling an object can already find it. The two mapping overloads
 * build fresh, uncached objects each time, though the entities inside them still go through the
 * cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PreliminaryOrders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Data.ProductStocks;
using Brarovo.CashServer.Services.Data.Survey;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMex.Api.Data;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Documents;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.PreliminaryOrders;
using IxteMex.Api.Data.Print;
using IxteMex.Api.Data.ProductStocks;
using IxteMex.Api.Data.Taxes;
using IxteMex.Api.Extensions;
using IxteMex.Api.V9Preview5.Extensions;
using IAddress = IxteMex.Api.Data.Brd.IAddress;
using IContainer = IxteMex.Api.Data.Orders.IContainer;
using IDonationType = IxteMex.Api.Data.Payments.IDonationType;
using IEmail = IxteMex.Api.Data.Brd.IEmail;
using IPhone = IxteMex.Api.Data.Brd.IPhone;
using IProductCategory = IxteMex.Api.Data.Assortment.IProductCategory;
using IProductTag = IxteMex.Api.Data.Assortment.IProductTag;
using ITable = IxteMex.Api.Data.Organization.Sections.ITable;
using ITerminal = IxteMex.Api.Data.Organization.ITerminal;
using IBaseDiscountType = Brarovo.CashServer.Services.Data.IBaseDiscountType;

namespace IxteMex.Api.V9Preview5.Data
{
    internal sealed partial class Projector
    {
        #region access to the original server data

        /// <summary>
        /// Holds every API entity built by this Projector instance, keyed only by Guid, so one
        /// backend Id yields one shared API object for the instance's lifetime. Hits are cast to
        /// the interface the caller asked for, so an Id already cached as a different entity type
        /// would make that cast throw InvalidCastException.
        /// </summary>
        private readonly Dictionary<Guid, IxteMex.Api.Data.Entity> cache = new Dictionary<Guid, IxteMex.Api.Data.Entity>();

        #endregion

        #region conversion of one object from backend representation to client one

        /// <summary>
        /// Builds the client view of a marketing source, which carries only its Name besides the
        /// Id.
        /// </summary>
        internal IxteMex.Api.Data.Brd.IMarketingSource CreateFrom(Brarovo.CashServer.Services.Data.IMarketingSource source)
        {
            // Null input gives null output here and in every other overload, so callers can pass
            // optional references straight through.
            if (source == null)
                return null;

            IxteMex.Api.Data.Entity cached;
            // A hit returns the object built earlier, even if the source's fields have changed
            // since then, because cached objects are never refreshed.
            if (cache.TryGetValue(source.Id, out cached))
                return (IxteMex.Api.Data.Brd.IMarketingSource) cached;

            var result = new IxteMex.Api.V9Preview5.Data.Brd.MarketingSource(source.Id);
            // Adding before the properties are set lets nested CreateFrom calls made while filling
            // reach this same object by Id.
            cache.Add(result.Id, result);

            result.Name = source.Name;
            return result;
        }

        /// <summary>
        /// Builds a survey item, converting the backend survey type enum to the API enum and
        /// copying the question text.
        /// </summary>
        internal IxteMex.Api.Data.Brd.ISurveyItem CreateFrom(Brarovo.CashServer.Services.Data.Survey.ISurveyItem source)
        {
            if (source == null)
                return null;

            IxteMex.Api.Data.Entity cached;
            if (cache.TryGetValue(source.Id, out cached))
                return (IxteMex.Api.Data.Brd.ISurveyItem)cached;

            var result = new IxteMex.Api.V9Preview5.Data.Brd.SurveyItem(source.Id);
            cache.Add(result.Id, result);

            result.Type = source.Type.ToApiSurveyType();
            result.Question = source.Question;
            return result;
        }

        /// <summary>
        /// Builds a payment type, mostly by copying flags, with several values derived rather than
        /// copied.
        /// </summary>
        internal IxteMex.Api.Data.Payments.IPaymentType CreateFrom(Brarovo.CashServer.Services.Data.IPaymentType source)
        {
            if (source == null)
                return null;

            IxteMex.Api.Data.Entity cached;
            if (cache.TryGetValue(source.Id, out cached))
                return (IxteMex.Api.Data.Payments.IPaymentType)cached;

            var result = new IxteMex.Api.V9Preview5.Data.Payments.PaymentType(source.Id);
            cache.Add(result.Id, result);

            result.Name = source.Name;
            result.IsCombinable = source.Combinable;
            result.PrintCheque = source.PrintCheque;
            result.ProcessAsDiscount = source.ProcessAsDiscount;
            result.FiscalizeAsDiscount = source.FiscalizeAsDiscount;
            result.Kind = source.GetPaymentTypeKind();
            // IsEnabled is computed by the payment service rather than read from a field on the
            // source.
            result.IsEnabled = Services.Payment.IsEnabled(source, false);
            result.IsHidden = source.HideInFront;
            result.CanDisplayChange = source.CanDisplayChange;
            // The cast fixes which CreateFrom overload is chosen at compile time, whatever the
            // runtime type of Discount is.
            result.DiscountType = CreateFrom((IBaseDiscountType)source.Discount);
            result.CanBeExternalProcessed = source.CanBeExternalProcessed();
            result.OpenCashDrawerOnPay = source.BaseType.OpenCashDrawerOnPay;
            // The null-conditional short-circuits the whole chain, so a null category collection
            // gives a null list, not an empty one; each category goes through the shared cache.
            result.CompatibleCategories = source.CompatibleCategories
                ?.Select(item => CreateFrom(item))
               .ToList();
            return result;
        }

        /// <summary>
        /// Builds a payment item. It needs the owning order because the point of sale is resolved
        /// against it. On a cache hit sourceOrder is ignored, so an item keeps the point of sale
        /// from the first order it was projected with.
        /// </summary>
        internal IxteMex.Api.Data.Payments.IPaymentItem CreateFrom(Brarovo.CashServer.Services.Data.IPaymentItem source, Brarovo.CashServer.Services.Data.Orders.IBaseOrder sourceOrder)
        {
            if (source == null)
                return null;
            IxteMex.Api.Data.Entity cached;
            if (cache.TryGetValue(source.Id, out cached))
                return (IxteMex.Api.Data.Payments.IPaymentItem)cached;

            var result = new IxteMex.Api.V9Preview5.Data.Payments.PaymentItem(source.Id);
            cache.Add(result.Id, result);
            result.Sum = source.Sum;
            result.MinSum = source.MinSum;
            result.MaxSum = source.MaxSum;
            result.Status = source.Status.ToApiPaymentStatus();
            // The additional data is produced by the payment's type from this item, not copied
            // from a field of the item itself.
            result.AdditionalData = source.Type.GetAdditionalData(source);
            result.CurrencyInfo = source.CurrencyInfo.ConvertToApi();
            // The nested payment type comes from the shared cache, so all items of one type
            // reference the same API object.
            result.Type = CreateFrom(source.Type);
            // A payment without DonationInfo gets a null DonationType through the null-conditional
            // and the null guard of that overload.
            result.DonationType = CreateFrom(source.DonationInfo?.DonationType); 
            result.IsPreliminary = source.IsPreliminary;
            result.IsExternal = source.IsExternal;
            result.IsFiscalizedExternally = source.IsFiscalizedExternally;
            result.IsFiscalizedLocally = source.IsFiscalizedLocally;
            result.IsProcessedExternally = source.IsProcessedExternally;
            result.IsProcessedAsDiscount = source.IsProcessedAsDiscount;
            result.IsFiscalizedAsDiscount = source.IsFiscalizedAsDiscount;
            result.IsPrepay = source.Prepay;
            result.PointOfSale = CreateFrom(source.GetPointOfSale(sourceOrder));
            result.OrganizationDetailsInfo = source.OrganizationDetailsInfo.ConvertToApi();
            result.GuestId = source.GuestId;
            
            return result;
        }

        /// <summary>
        /// Builds a donation type together with the payment types that may be used for it.
        /// </summary>
        internal IxteMex.Api.Data.Payments.IDonationType CreateFrom(Brarovo.CashServer.Services.Data.IDonationType source)
        {
            if (source == null)
                return null;

            IxteMex.Api.Data.Entity cached;
            if (cache.TryGetValue(source.Id, out cached))
                return (IxteMex.Api.Data.Payments.IDonationType) cached;

            var result = new IxteMex.Api.V9Preview5.Data.Payments.DonationType(source.Id);
            cache.Add(result.Id, result);

            result.Name = source.Name;
            result.OrderServiceTypes = source.OrderServiceTypes.ToApiOrderServiceTypes();
            // Only associated payment types whose IsDonationAllowed is true are kept. Each one is
            // projected through the cache, so it shares its instance with payment items that use
            // the same type.
            result.PaymentTypes = source.GetAssociatedPaymentTypes(true)
                .Where(paymentType => paymentType.IsDonationAllowed)
                .Select(item => CreateFrom(item))
                .ToList();

            return result;
        }

        /// <summary>
        /// Builds an additional currency by copying its names and the ShowCurrency flag.
        /// </summary>
        internal IxteMex.Api.Data.Payments.IAdditionalCurrency CreateFrom(Brarovo.CashServer.Services.Data.IAdditionalCurrency source)
        {
            if (source == null)
                return null;

            IxteMex.Api.Data.Entity cached;
            if (cache.TryGetValue(source.Id, out cached))
                return (IxteMex.Api.Data.Payments.IAdditionalCurrency) cached;

            var result = new IxteMex.Api.V9Preview5.Data.Payments.AdditionalCurrency(source.Id);
            cache.Add(result.Id, result);

            result.IsoName = source.IsoName;
            result.ShortNameForGui = source.ShortNameForGui;
            result.ShortName = source.ShortName;
            result.ShowCurrency = source.ShowCurrency;

            return result;
        }

        /// <summary>
        /// Builds a tax category with its name, VAT percent and IsCalculated flag.
        /// </summary>
        internal IxteMex.Api.Data.Taxes.ITaxCategory CreateFrom(Brarovo.CashServer.Services.Data.ITaxCategory source)
        {
            if (source == null)
                return null;

            IxteMex.Api.Data.Entity cached;
            if (cache.TryGetValue(source.Id, out cached))
                return (IxteMex.Api.Data.Taxes.ITaxCategory) cached;

            var result = new IxteMex.Api.V9Preview5.Data.Taxes.TaxCategory(source.Id);
            cache.Add(result.Id, result);

            result.Name = source.Name;
            result.VatPercent = source.VatPercent;
            result.IsCalculated = source.IsCalculated;

            return result;
        }

        /// <summary>
        /// The source here is already an API-side printer description, but it is still cached by Id
        /// so repeated lookups return one reference object.
        /// </summary>
        internal IxteMex.Api.Data.Print.IPrinterQueueRef CreateFrom(IxteMex.Api.Print.PrinterInfo source)
        {
            if (source == null)
                return null;

            IxteMex.Api.Data.Entity cached;
            if (cache.TryGetValue(source.Id, out cached))
                return (IxteMex.Api.Data.Print.IPrinterQueueRef)cached;

            var result = new IxteMex.Api.V9Preview5.Data.Print.PrinterQueueRef(source.Id);
            cache.Add(result.Id, result);

            result.CheckIsConfigured = source.CheckIsConfigured;

            return result;
        }

        /// <summary>
        /// Builds the cash register description, copying settings and converting nested collections
        /// and setups.
        /// </summary>
        internal IxteMex.Api.Data.Device.ICashRegisterInfo CreateFrom(Brarovo.CashServer.Services.Data.ICashRegister source)
        {
            if (source == null)
                return null;
            IxteMex.Api.Data.Entity cached;
            if (cache.TryGetValue(source.Id, out cached))
                return (IxteMex.Api.Data.Device.ICashRegisterInfo) cached;

            var result = new IxteMex.Api.V9Preview5.Data.Device.CashRegisterInfo(source.Id);
            cache.Add(result.Id, result);
            result.Name = source.Name;
            result.FriendlyName = source.FriendlyName;
            result.Number = source.Number;
            // HasDriver is derived: true exactly when the backend register has a Driver object.
            result.HasDriver = source.Driver != null;
            result.IsVirtual = source.IsVirtual();
            result.FullCheque = source.FullCheque;
            result.SerialNumber = source.SerialNumber;
            result.PrintChange = source.PrintChange;
            result.PrintNds = source.PrintNds;
            result.CheckCashDrawer = source.CheckCashDrawer;
            // A register without a virtual cheque printer gets a null Id rather than an empty
            // Guid.
            result.VirtualChequePrinterId = source.VirtualChequePrinter == null
                ? (Guid?)null
                : source.VirtualChequePrinter.Id;
            result.EmulateDayShift = source.EmulateDayShift;
            result.EmulateFiscalCheques = source.EmulateFiscalCheques;
            result.EmulateFiscalReports = source.EmulateFiscalReports;
            result.CloseEncashmentSetup = source.CloseEncashmentSetup.ConvertToApi();
            result.PrintOrderNumber = source.PrintOrderNumber;
            result.IsOfdSupported = source.IsOfdSupported;
            result.IsOfdVersionHigher10 = source.IsOfdVersionHigher10;
            // Unlike CompatibleCategories, these mapping collections are read without a null
            // check, so they must be non-null. Each mapping becomes a new uncached object.
            result.PaymentTypeToFiscalRegisterPaymentTypeIds = source.PaymentTypeToRegisterIdMappings
                .Select(item => CreateFrom(item))
                .ToList();
            result.TaxCategoryToFiscalRegisterTaxItems = source.TaxCategoryToTaxItemMapping
                .Select(item => CreateFrom(item))
                .ToList();

            return result;
        }

        /// <summary>
        /// Builds a printing device description with its friendly name and related terminal.
        /// </summary>
        internal IPrintingDeviceInfo CreateFrom(IPrintingDevice source)
        {
            if (source == null)
                return null;
            IxteMex.Api.Data.Entity cached;
            if (cache.TryGetValue(source.Id, out cached))
                return (IPrintingDeviceInfo)cached;

            var result = new IxteMex.Api.V9Preview5.Data.Device.PrintingDeviceInfo(source.Id);
            cache.Add(result.Id, result);
            result.FriendlyName = source.FriendlyName;
            // When TryGetRelatedTerminal finds nothing, the result is passed on as is and
            // RelatedTerminal ends up null through the null guard.
            result.RelatedTerminal = CreateFrom(source.TryGetRelatedTerminal());

            return result;
        }

        /// <summary>
        /// Mappings have no Id of their own, so a new object is created on every call; only the
        /// payment type inside goes through the cache.
        /// </summary>
        internal IPaymentTypeToFiscalRegisterPaymentTypeId CreateFrom(IPaymentTypeToRegisterIdMapping source)
        {
            if (source == null) return null;
            
            return new IxteMex.Api.V9Preview5.Data.Device.PaymentTypeToFiscalRegisterPaymentTypeId
            {
                PaymentType = CreateFrom(source.PaymentType),
                FiscalRegisterPaymentTypeId = source.RegisterId,
                IsDefaultNonCash = source.IsDefaultNonCash
            };
        }

        /// <summary>
        /// Copies a tax mapping into a new uncached object. TaxItem is dereferenced without a
        /// check, so it must be non-null.
        /// </summary>
        internal ITaxCategoryToFiscalRegisterTaxItem CreateFrom(ITaxCategoryToTaxItemMapping source)
        {
            if (source == null) return null;

            return new IxteMex.Api.V9Preview5.Data.Device.TaxCategoryToFiscalRegisterTaxItem
            {
                TaxCategoryId = source.TaxCategoryId,
                TaxPercent = source.TaxPercent,
                TaxId = source.TaxItem.TaxId
            };
        }

        /// <summary>
        /// Builds a cafe session. The backend OpenDate becomes OpenTime, and the register and
        /// responsible manager are projected through their own overloads.
        /// </summary>
        internal IxteMex.Api.Data.Device.ICafeSession CreateFrom(Brarovo.CashServer.Services.Data.ICafeSession source)
        {
            if (source == null)
                return null;
            IxteMex.Api.Data.Entity cached;
            if (cache.TryGetValue(source.Id, out cached))
                return (IxteMex.Api.Data.Device.ICafeSession) cached;

            var result = new IxteMex.Api.V9Preview5.Data.Device.CafeSession(source.Id);
            cache.Add(result.Id, result);
            result.Number = source.Number;
            result.OpenTime = source.OpenDate;
            result.CashRegister = CreateFrom(source.CashRegister);
            result.ResponsibleManager = CreateFrom(source.ResponsibleManager);

            return result;
        }

        /// <summary>
        /// Builds a nomenclature code with its marking flags and outer EAN code.
        /// </summary>
        internal IxteMex.Api.Data.Device.IOuterEconomicActivityNomenclatureCode CreateFrom(Brarovo.CashServer.Services.Data.IOuterEconomicActivityNomenclatureCode source)
        {
            if (source == null)
                return null;

            IxteMex.Api.Data.Entity cached;
            if (cache.TryGetValue(source.Id, out cached))
                return (IxteMex.Api.Data.Device.IOuterEconomicActivityNomenclatureCode)cached;

            var result = new IxteMex.Api.V9Preview5.Data.Device.OuterEconomicActivityNomenclatureCode(source.Id);
            cache.Add(result.Id, result);
            result.IsMarked = source.IsMarked;
            result.AllowSkipMarkScan = source.AllowSkipMarkScan;
            result.OuterEanCode = source.OuterEanCode;

            return result;
        }

        /// <summary>
        /// Builds a waiter team, which carries only its Name besides the Id.
        /// </summary>
        internal IxteMex.Api.Data.Device.IWaiterTeam CreateFrom(Brarovo.CashServer.Services.Data.IWaiterTeam source)
        {
            if (source == null)
                return null;
            IxteMex.Api.Data.Entity cached;
            if (cache.TryGetValue(source.Id, out cached))
                return (IxteMex.Api.Data.Device.IWaiterTeam) cached;

            var result = new IxteMex.Api.V9Preview5.Data.Device.WaiterTeam(source.Id);
            cache.Add(result.Id, result);
            result.Name = source.Name;
            return result;
        }

        /// <summary>
        /// Builds a document reference with its number and converted document type.
        /// </summary>
        internal IxteMex.Api.Data.Documents.IDocument CreateFrom(Brarovo.CashServer.Services.Data.Documents.IDocumentEntity source)
        {
            if (source == null)
                return null;

            IxteMex.Api.Data.Entity cached;
            if (cache.TryGetValue(source.Id, out cached))
                return (IxteMex.Api.Data.Documents.IDocument)cached;

            var result = new IxteMex.Api.V9Preview5.Data.Documents.Document(source.Id);
            cache.Add(result.Id, result);
            // The API type comes from the DocumentType of the source's Type, so Type must be
            // non-null for any non-null document.
            result.Type = source.Type.DocumentType.ToApiDocumentType();
            result.Number = source.Number;
            return result;
        }

        #endregion
    }
}
