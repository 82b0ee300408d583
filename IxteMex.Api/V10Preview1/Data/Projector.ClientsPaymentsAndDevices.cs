/*
 * Turns cash-server service entities (customers, payment types and items, donation types,
 * currencies, tax categories, printers, cash registers, printing devices, sessions, nomenclature
 * codes, waiter teams, documents and others) into V10Preview1 API data objects. Nearly every
 * CreateFrom overload follows the same path: null input gives null, a hit on the source Id in the
 * shared cache returns the existing object, and otherwise a new API object is registered in the
 * cache through AddTo before Members copies the fields. Overloads call one another for nested
 * references, so within one Projector an Id reached from several places yields a single shared API
 * object. The two mapping overloads skip the cache and build a fresh object on each call.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Survey;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMex.Api.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Brd;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Documents;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Print;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Taxes;
using IxteMex.Api.Print;
using IxteMex.Api.V10Preview1.Data.Brd;
using IxteMex.Api.V10Preview1.Data.Device;
using IxteMex.Api.V10Preview1.Data.Documents;
using IxteMex.Api.V10Preview1.Data.Payments;
using IxteMex.Api.V10Preview1.Data.Print;
using IxteMex.Api.V10Preview1.Data.Taxes;
using IxteMex.Api.V10Preview1.Extensions;

using OuterEconomicActivityNomenclatureCode = IxteMex.Api.V10Preview1.Data.Device.OuterEconomicActivityNomenclatureCode;
using Document = IxteMex.Api.V10Preview1.Data.Documents.Document;
using Entity = IxteMex.Api.Data.Entity;

namespace IxteMex.Api.V10Preview1.Data
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    internal sealed partial class Projector
    {
        /// <summary>
        /// Shared by all overloads in this class and keyed by Id alone, so each cast on a cache hit
        /// relies on that Id having been stored by the overload for the same kind of entity. It
        /// lives as long as the Projector, so repeated projections of the same Id return the first
        /// object built, not a fresh copy.
        /// </summary>
        private readonly Dictionary<Guid, Entity> cache = new Dictionary<Guid, Entity>();

        #region ICustomer
        
		/// <summary>
		/// Builds the API client from a customer entity, including its addresses, phones, emails,
		/// marketing source and counteragents, each projected through the matching overload.
		/// </summary>
		internal IClient CreateFrom(ICustomerEntity source)
		{
	        if (source == null) return null;
	        Entity entity;
		    // A cache hit returns the object already built for this customer without re-reading
		    // any of the source fields.
		    if (cache.TryGetValue(source.Id, out entity)) return (IClient) entity;

            // The client is put into the cache before Members runs, so a nested projection that
            // leads back to this customer Id finds this instance instead of building a second one
            // or looping.
            return new Client(source.Id)
                .AddTo(cache)
                .Members(m =>
                {
                    m.Name = source.Name;
                    m.Surname = source.Surname;
                    m.Nick = source.Nick;
                    m.Comment = source.Comment;
                    m.CardNumber = source.CardNumber;
                    m.InBlacklist = source.InBlackList;
                    m.BlacklistReason = source.BlackListReason;
                    // Addresses keep their source order, which MainAddressIndex below depends on.
                    m.Addresses = source.Addresses.Select(CreateFrom).ToList();
                    // Position of the main address within the same list, or null when IndexOf
                    // finds none. Example: addresses [A, B (IsMain), C] give 1, while [A, C] with
                    // no main address gives null.
                    m.MainAddressIndex = source.Addresses.IndexOf(a => a.IsMain) == -1 ? null : source.Addresses.IndexOf(a => a.IsMain);
                    m.Phones = source.Phones.Select(CreateFrom).ToList();
                    m.Emails = source.Emails.Select(CreateFrom).ToList();
                    // A null marketing source passes through the null check of its overload and
                    // stays null.
                    m.MarketingSource = CreateFrom(source.MarketingSource);
                    m.BraratroBizId = source.BraratroBizId;
                    m.DateCreated = source.DateCreated;
                    // The linked counteragent and the counteragent below are both projected
                    // through the cache, so if they share an Id they become the same object.
                    m.LinkedCounteragent = CreateFrom(source.LinkedCounteragent);
                    // Revision is taken from the local revision of the source.
                    m.Revision = source.LocalRevision;
                    m.BirthDate = source.BirthDate;
                    m.LastOrderDate = source.LastOrderDate;
                    // The service gender value is converted to its API form by ToApiGender.
                    m.Gender = source.Gender.ToApiGender();
                    m.PersonalDataConsent = source.PersonalDataConsent;
                    m.ReceivesOrderStatusNotifications = source.ReceivesOrderStatusNotifications;
                    m.ReceivesLoyaltySystemNotifications = source.ReceivesLoyaltySystemNotifications;
                    m.ReceivesPromotionalNotifications = source.ReceivesPromotionalNotifications;
                    m.ConsentDateTo = source.ConsentDateTo;
                    m.ConsentDateFrom = source.ConsentDateFrom;
                    m.ProcessingDateFrom = source.ProcessingDateFrom;
                    m.ProcessingDateTo = source.ProcessingDateTo;
                    m.Counteragent = CreateFrom(source.Counteragent);
                });
        }
		#endregion
		
        #region IMarketingSource
		/// <summary>
		/// Projects a marketing source; only its name is copied.
		/// </summary>
		internal IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IMarketingSource CreateFrom(Brarovo.CashServer.Services.Data.IMarketingSource source)
		{
			if (source == null) return null;
			Entity entity;
			if (cache.TryGetValue(source.Id, out entity)) return (IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IMarketingSource) entity;

		    return new MarketingSource(source.Id)
		        .AddTo(cache)
		        .Members(m =>
		        {
					m.Name = source.Name;
				});
		}
		#endregion

		#region ISurveyItem
		/// <summary>
		/// Projects a survey item with its question and its converted type.
		/// </summary>
		internal IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.ISurveyItem CreateFrom(Brarovo.CashServer.Services.Data.Survey.ISurveyItem source)
		{
			if (source == null) return null;
			Entity entity;
			if (cache.TryGetValue(source.Id, out entity)) return (IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.ISurveyItem) entity;

		    return new SurveyItem(source.Id)
		        .AddTo(cache)
		        .Members(m =>
		        {
					// The survey type is mapped to the API enum by ToApiSurveyType.
					m.Type = source.Type.ToApiSurveyType();
					m.Question = source.Question;
				});
		}
		#endregion
        
        #region IPaymentType
		/// <summary>
		/// Projects a payment type, copying its flags and resolving its kind, enabled state and
		/// discount type.
		/// </summary>
		internal IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.IPaymentType CreateFrom(Brarovo.CashServer.Services.Data.IPaymentType source)
		{
			if (source == null) return null;
			Entity entity;
			if (cache.TryGetValue(source.Id, out entity)) return (IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.IPaymentType) entity;

		    return new PaymentType(source.Id)
		        .AddTo(cache)
		        .Members(m =>
		        {
		            m.Name = source.Name;
		            m.IsCombinable = source.Combinable;
		            m.PrintCheque = source.PrintCheque;
		            m.ProcessAsDiscount = source.ProcessAsDiscount;
		            m.FiscalizeAsDiscount = source.FiscalizeAsDiscount;
		            // The kind is computed from the source by GetPaymentTypeKind, not stored on
		            // it.
		            m.Kind = source.GetPaymentTypeKind();
		            // Enabled state comes from the payment service rather than a field of the
		            // source; false is passed as the second argument.
		            m.IsEnabled = Services.Payment.IsEnabled(source, false);
		            m.IsHidden = source.HideInFront;
		            m.CanDisplayChange = source.CanDisplayChange;
		            // The discount type goes through its own cached overload, so payment types
		            // sharing a discount share one API object.
		            m.DiscountType = CreateFrom(source.Discount);
		            m.CanBeExternalProcessed = source.CanBeExternalProcessed();
		            // The cash-drawer flag is read from the base type, so the source's BaseType
		            // must be non-null here.
		            m.OpenCashDrawerOnPay = source.BaseType.OpenCashDrawerOnPay;
                    // Unlike the client collections, a null category list is allowed and stays
                    // null instead of becoming an empty list.
                    m.CompatibleCategories = source.CompatibleCategories?.Select(CreateFrom).ToList();
		        });
		}
   
		#endregion
        
        #region IPaymentItem
		/// <summary>
		/// Projects a payment item; the owning order is needed only to work out the point of sale.
		/// </summary>
		internal IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.IPaymentItem CreateFrom(Brarovo.CashServer.Services.Data.IPaymentItem source, Brarovo.CashServer.Services.Data.Orders.IBaseOrder sourceOrder)
		{
			if (source == null) return null;
			Entity entity;
			if (cache.TryGetValue(source.Id, out entity)) return (IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.IPaymentItem) entity;

		    return new PaymentItem(source.Id)
		        .AddTo(cache)
		        .Members(m =>
		        {
		            m.Sum = source.Sum;
                    m.MinSum = source.MinSum;
                    m.MaxSum = source.MaxSum;
                    m.Status = source.Status.ToApiPaymentStatus();
                    // Additional data is built from both the payment type and the item by the
                    // API-side extension.
                    m.AdditionalData = IxteMex.Api.V10Preview1.Extensions.PaymentTypeExtensions.GetAdditionalData(source.Type, source);
                    m.CurrencyInfo = source.CurrencyInfo.ConvertToApi();
                    // Payment items with the same type Id all point at one cached API payment
                    // type.
                    m.Type = CreateFrom(source.Type);
		            // When the item has no donation info, null reaches the donation type overload
		            // and the property stays null.
		            m.DonationType = CreateFrom(source.DonationInfo?.DonationType);
		            m.IsPreliminary = source.IsPreliminary;
		            m.IsExternal = source.IsExternal;
		            m.IsFiscalizedExternally = source.IsFiscalizedExternally;
		            m.IsFiscalizedLocally = source.IsFiscalizedLocally;
		            m.IsProcessedExternally = source.IsProcessedExternally;
		            m.IsProcessedAsDiscount = source.IsProcessedAsDiscount;
		            m.IsFiscalizedAsDiscount = source.IsFiscalizedAsDiscount;
		            m.IsPrepay = source.Prepay;
		            // The point of sale is resolved from the item together with its order, then
		            // projected through the cache.
		            m.PointOfSale = CreateFrom(IxteMex.Api.Extensions.PaymentItemExtensions.GetPointOfSale(source, sourceOrder));
                    m.OrganizationDetailsInfo = source.OrganizationDetailsInfo.ConvertToApi();
                    m.GuestId = source.GuestId;
				});
		}
		#endregion

        #region IDonationType
		/// <summary>
		/// Projects a donation type with its service types and the payment types usable for it.
		/// </summary>
		internal IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.IDonationType CreateFrom(Brarovo.CashServer.Services.Data.IDonationType source)
		{
			if (source == null) return null;
			Entity entity;
			if (cache.TryGetValue(source.Id, out entity)) return (IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.IDonationType)entity;

		    return new DonationType(source.Id)
		        .AddTo(cache)
		        .Members(m =>
		        {
					m.Name = source.Name;
					m.OrderServiceTypes = source.OrderServiceTypes.ToApiOrderServiceTypes();
		            // Associated payment types are fetched with true as the argument and filtered
		            // to those with IsDonationAllowed set. Example: three associated types of
		            // which one allows donations give a list of one. Each goes through the cached
		            // payment type overload.
		            m.PaymentTypes = source.GetAssociatedPaymentTypes(true)
		                .Where(paymentType => paymentType.IsDonationAllowed)
		                .Select(CreateFrom)
		                .ToList();
				});
		}
		#endregion

		#region IAdditionalCurrency
		/// <summary>
		/// Projects an additional currency's names and display flag.
		/// </summary>
		internal IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.IAdditionalCurrency CreateFrom(Brarovo.CashServer.Services.Data.IAdditionalCurrency source)
		{
			if (source == null) return null;
			Entity entity;
			if (cache.TryGetValue(source.Id, out entity)) return (IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.IAdditionalCurrency) entity;

		    return new AdditionalCurrency(source.Id)
		        .AddTo(cache)
		        .Members(m =>
		        {
		            m.IsoName = source.IsoName;
                    m.ShortNameForGui = source.ShortNameForGui;
                    m.ShortName = source.ShortName;
                    m.ShowCurrency = source.ShowCurrency;
		        });
		}
		#endregion

		#region ITaxCategory
		/// <summary>
		/// Projects a tax category with its VAT percent and calculated flag.
		/// </summary>
		internal IxteMexApiV10Preview1::IxteMex.Api.Data.Taxes.ITaxCategory CreateFrom(Brarovo.CashServer.Services.Data.ITaxCategory source)
		{
			if (source == null) return null;
			Entity entity;
			if (cache.TryGetValue(source.Id, out entity)) return (IxteMexApiV10Preview1::IxteMex.Api.Data.Taxes.ITaxCategory) entity;

		    return new TaxCategory(source.Id)
		        .AddTo(cache)
		        .Members(m =>
		        {
					m.Name = source.Name;
					m.VatPercent = source.VatPercent;
					m.IsCalculated = source.IsCalculated;
				});
		}
		#endregion
        
        #region PrintQueueRef
        /// <summary>
        /// Projects printer info to a queue reference that carries only whether the check is
        /// configured.
        /// </summary>
        internal IPrinterQueueRef CreateFrom(PrinterInfo source)
        {
            if (source == null) return null;
            Entity entity;
            if (cache.TryGetValue(source.Id, out entity)) return (IPrinterQueueRef) entity;

            return new PrinterQueueRef(source.Id)
                .AddTo(cache)
                .Members(m => 
                {
                    m.CheckIsConfigured = source.CheckIsConfigured;
				});
		}
		#endregion

		#region ICashRegister
		/// <summary>
		/// Projects a cash register's settings, emulation flags and fiscal mappings.
		/// </summary>
		internal ICashRegisterInfo CreateFrom(ICashRegister source)
		{
			if (source == null) return null;
			Entity entity;
			if (cache.TryGetValue(source.Id, out entity)) return (ICashRegisterInfo) entity;

		    return new CashRegisterInfo(source.Id)
		        .AddTo(cache)
		        .Members(m =>
		        {
					m.Name = source.Name;
					m.FriendlyName = source.FriendlyName;
					m.Number = source.Number;
					// Only the presence of a driver is exposed; the driver object itself is not
					// projected.
					m.HasDriver = source.Driver != null;
					m.IsVirtual = source.IsVirtual();
					m.FullCheque = source.FullCheque;
		            m.SerialNumber = source.SerialNumber;
					m.PrintChange = source.PrintChange;
					m.PrintNds = source.PrintNds;
					m.CheckCashDrawer = source.CheckCashDrawer;
					// Null when the register has no virtual cheque printer.
					m.VirtualChequePrinterId = source.VirtualChequePrinter?.Id;
					m.EmulateDayShift = source.EmulateDayShift;
					m.EmulateFiscalCheques = source.EmulateFiscalCheques;
					m.EmulateFiscalReports = source.EmulateFiscalReports;
		            // The encashment close setup is converted by ConvertToApi.
		            m.CloseEncashmentSetup = source.CloseEncashmentSetup.ConvertToApi();
		            m.PrintOrderNumber = source.PrintOrderNumber;
					m.IsOfdSupported = source.IsOfdSupported;
		            m.IsOfdVersionHigher10 = source.IsOfdVersionHigher10;
				    // Each mapping is rebuilt on every projection because the mapping overloads do
				    // not use the cache.
				    m.PaymentTypeToFiscalRegisterPaymentTypeIds = source.PaymentTypeToRegisterIdMappings.Select(CreateFrom).ToList();
		            // The tax-category mappings likewise produce new objects each time this
		            // register is built.
		            m.TaxCategoryToFiscalRegisterTaxItems = source.TaxCategoryToTaxItemMapping.Select(CreateFrom).ToList();
				});
		}
		#endregion

        #region IPrintingDevice
		/// <summary>
		/// Projects a printing device with its friendly name and related terminal.
		/// </summary>
		internal IPrintingDeviceInfo CreateFrom(IPrintingDevice source)
		{
			if (source == null) return null;
			Entity entity;
			if (cache.TryGetValue(source.Id, out entity)) return (IPrintingDeviceInfo) entity;

		    return new PrintingDeviceInfo(source.Id)
		        .AddTo(cache)
		        .Members(m =>
		        {
					m.FriendlyName = source.FriendlyName;
					// If TryGetRelatedTerminal yields null, RelatedTerminal stays null through the
					// null check of the overload it is passed to.
					m.RelatedTerminal = CreateFrom(source.TryGetRelatedTerminal());
				});
		}
		#endregion

        #region IPaymentTypeToRegisterIdMapping
        /// <summary>
        /// Builds a new mapping object on every call; only the payment type inside it is shared
        /// through the cache.
        /// </summary>
        internal IPaymentTypeToFiscalRegisterPaymentTypeId CreateFrom(IPaymentTypeToRegisterIdMapping source)
        {
            if (source == null) return null;

            return new PaymentTypeToFiscalRegisterPaymentTypeId
            {
                PaymentType = CreateFrom(source.PaymentType),
                FiscalRegisterPaymentTypeId = source.RegisterId,
                IsDefaultNonCash = source.IsDefaultNonCash
            };
        }
        #endregion

        #region ITaxCategoryToTaxItemMapping
        /// <summary>
        /// Copies the tax category Id, percent and fiscal tax Id; the source's TaxItem must be
        /// non-null.
        /// </summary>
        internal ITaxCategoryToFiscalRegisterTaxItem CreateFrom(ITaxCategoryToTaxItemMapping source)
        {
            if (source == null) return null;

            return new TaxCategoryToFiscalRegisterTaxItem
            {
                TaxCategoryId = source.TaxCategoryId,
                TaxPercent = source.TaxPercent,
                TaxId = source.TaxItem.TaxId
            };
        }
        #endregion

        #region ICafeSession
		/// <summary>
		/// Projects a cafe session with its number, open time, cash register and responsible
		/// manager.
		/// </summary>
		internal IxteMexApiV10Preview1::IxteMex.Api.Data.Device.ICafeSession CreateFrom(Brarovo.CashServer.Services.Data.ICafeSession source)
		{
			if (source == null) return null;
			Entity entity;
			if (cache.TryGetValue(source.Id, out entity)) return (IxteMexApiV10Preview1::IxteMex.Api.Data.Device.ICafeSession) entity;

		    return new CafeSession(source.Id)
		        .AddTo(cache)
		        .Members(m =>
		        {
					m.Number = source.Number;
					// The API's OpenTime is taken from the source's OpenDate.
					m.OpenTime = source.OpenDate;
					// The register goes through the cached cash register overload, so sessions on
					// the same register share it.
					m.CashRegister = CreateFrom(source.CashRegister);
					m.ResponsibleManager = CreateFrom(source.ResponsibleManager);
				});
		}
		#endregion

		#region IOuterEconomicActivityNomenclatureCode
		/// <summary>
		/// Projects a nomenclature code's marking and accounting flags and its outer EAN code.
		/// </summary>
		internal IxteMexApiV10Preview1::IxteMex.Api.Data.Device.IOuterEconomicActivityNomenclatureCode CreateFrom(Brarovo.CashServer.Services.Data.IOuterEconomicActivityNomenclatureCode source)
		{
			if (source == null) return null;
			Entity entity;
			if (cache.TryGetValue(source.Id, out entity)) return (IxteMexApiV10Preview1::IxteMex.Api.Data.Device.IOuterEconomicActivityNomenclatureCode) entity;

		    return new OuterEconomicActivityNomenclatureCode(source.Id)
		        .AddTo(cache)
		        .Members(m =>
		        {
		            m.IsMarked = source.IsMarked;
                    m.AllowSkipMarkScan = source.AllowSkipMarkScan;
                    m.OuterEanCode = source.OuterEanCode;
                    m.PermissiveMode = source.PermissiveMode;
                    m.ByInstanceAccounting = source.ByInstanceAccounting;
				});
		}
		#endregion

        #region IWaiterTeam
		/// <summary>
		/// Projects a waiter team; only its name is copied.
		/// </summary>
		internal IxteMexApiV10Preview1::IxteMex.Api.Data.Device.IWaiterTeam CreateFrom(Brarovo.CashServer.Services.Data.IWaiterTeam source)
		{
			if (source == null) return null;
			Entity entity;
			if (cache.TryGetValue(source.Id, out entity)) return (IxteMexApiV10Preview1::IxteMex.Api.Data.Device.IWaiterTeam) entity;

		    return new WaiterTeam(source.Id)
		        .AddTo(cache)
		        .Members(m =>
		        {
					m.Name = source.Name;
				});
		}
		#endregion

        #region IDocument
		/// <summary>
		/// Projects a document entity to its API type and number.
		/// </summary>
		internal IxteMexApiV10Preview1::IxteMex.Api.Data.Documents.IDocument CreateFrom(IDocumentEntity source)
		{
			if (source == null) return null;
			Entity entity;
			if (cache.TryGetValue(source.Id, out entity)) return (IxteMexApiV10Preview1::IxteMex.Api.Data.Documents.IDocument) entity;

		    return new Document(source.Id)
		        .AddTo(cache)
		        .Members(m =>
		        {
					// The document type is read from the nested type entity and converted by
					// ToApiDocumentType, so source.Type must be non-null.
					m.Type = source.Type.DocumentType.ToApiDocumentType();
					m.Number = source.Number;
				});
		}
		#endregion
    }
}
