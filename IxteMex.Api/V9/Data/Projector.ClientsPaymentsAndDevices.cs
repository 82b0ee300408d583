/*
 * Converts cash-server domain objects (customers, payment types and items, donation types,
 * currencies, tax categories, printers, cash registers, sessions, documents and others) into V9
 * API objects, one CreateFrom overload per source type. Overloads return null for null input, and
 * nested references are projected by calling the matching overload. All overloads except the two
 * fiscal-mapping ones look up the source id in the shared cache first, and register a new target
 * before copying its fields. A reference graph projected through one Projector instance therefore
 * yields one API object per id, and a reference that leads back to an object still being built
 * gets that same instance.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using IxteMex.Api.Data;
using IxteMex.Api.Extensions;
using IxteMex.Api.V9.Extensions;

namespace IxteMex.Api.V9.Data
{
	#region Projector

	internal sealed partial class Projector
	{
		/// <summary>
		/// Shared by every cached overload and keyed only by source id. Entries persist for the
		/// life of this Projector instance, so a second call with the same id returns the first
		/// projection even if the source has changed since.
		/// </summary>
		private readonly Dictionary<Guid, Entity> cache = new Dictionary<Guid, Entity>();


		internal IxteMexApiV9::IxteMex.Api.Data.Brd.IClient CreateFrom(ICustomerEntity source)
		{
			// A null source maps to null, so optional references such as MarketingSource or
			// Counteragent stay null in the output instead of throwing.
			if (source == null)
				return null;

			Entity result;
			if (cache.TryGetValue(source.Id, out result))
				return (IxteMexApiV9::IxteMex.Api.Data.Brd.IClient)result;

			var it = source;

			var target = new Api.V9.Data.Brd.Client(it.Id);

			// Registering before any property is set lets nested CreateFrom calls below that reach
			// this customer id return this instance instead of building a second one. The
			// TryGetValue check above keeps Add from throwing on a duplicate id.
			cache.Add(target.Id, target);


			target.Name = it.Name;
			target.Surname = it.Surname;
			target.Nick = it.Nick;
			target.Comment = it.Comment;
			target.CardNumber = it.CardNumber;
			target.InBlacklist = it.InBlackList;
			target.BlacklistReason = it.BlackListReason;
			// Addresses are projected in source order, so the index computed on the next line
			// points at the same address in target.Addresses.
			target.Addresses = it.Addresses.Select(CreateFrom).ToList();
			// The index is the position of the address flagged IsMain in the source list, or null
			// when none is flagged. For example, addresses [A, B(main), C] give 1, and [A, C] with
			// no main address give null.
			target.MainAddressIndex = it.Addresses.IndexOf(a => a.IsMain) == -1 ? null : it.Addresses.IndexOf(a => a.IsMain);
			target.Phones = it.Phones.Select(CreateFrom).ToList();
			target.Emails = it.Emails.Select(CreateFrom).ToList();
			target.MarketingSource = CreateFrom(it.MarketingSource);
			target.BraratroBizId = it.BraratroBizId;
			target.DateCreated = it.DateCreated;
			target.LinkedCounteragent = CreateFrom(it.LinkedCounteragent);
			target.Revision = it.LocalRevision;
			target.BirthDate = it.BirthDate;
			target.LastOrderDate = it.LastOrderDate;
			target.Gender = it.Gender.ToApiGender();
			target.PersonalDataConsent = it.PersonalDataConsent;
			target.ReceivesOrderStatusNotifications = it.ReceivesOrderStatusNotifications;
			target.ReceivesLoyaltySystemNotifications = it.ReceivesLoyaltySystemNotifications;
			target.ReceivesPromotionalNotifications = it.ReceivesPromotionalNotifications;
			target.ConsentDateTo = it.ConsentDateTo;
			target.ConsentDateFrom = it.ConsentDateFrom;
			target.ProcessingDateFrom = it.ProcessingDateFrom;
			target.ProcessingDateTo = it.ProcessingDateTo;
			target.Counteragent = CreateFrom(it.Counteragent);
			
			return target;
		}

		/// <summary>
		/// Only the name is carried over. Because results are cached, all clients that share a
		/// marketing source id reference one MarketingSource object.
		/// </summary>
		internal IxteMexApiV9::IxteMex.Api.Data.Brd.IMarketingSource CreateFrom(IMarketingSource source)
		{
			if (source == null)
				return null;

			Entity result;
			if (cache.TryGetValue(source.Id, out result))
				return (IxteMexApiV9::IxteMex.Api.Data.Brd.IMarketingSource)result;

			var it = source;

			var target = new Api.V9.Data.Brd.MarketingSource(it.Id);

			cache.Add(target.Id, target);


			target.Name = it.Name;
			
			return target;
		}

		internal IxteMexApiV9::IxteMex.Api.Data.Brd.ISurveyItem CreateFrom(Brarovo.CashServer.Services.Data.Survey.ISurveyItem source)
		{
			if (source == null)
				return null;

			Entity result;
			if (cache.TryGetValue(source.Id, out result))
				return (IxteMexApiV9::IxteMex.Api.Data.Brd.ISurveyItem)result;

			var it = source;

			var target = new Api.V9.Data.Brd.SurveyItem(it.Id);

			cache.Add(target.Id, target);


			target.Type = it.Type.ToApiSurveyType();
			target.Question = it.Question;
			
			return target;
		}

		/// <summary>
		/// The result is cached, so every payment item, donation type and cash-register mapping
		/// that refers to this payment type shares one projected instance.
		/// </summary>
		internal IxteMexApiV9::IxteMex.Api.Data.Payments.IPaymentType CreateFrom(IPaymentType source)
		{
			if (source == null)
				return null;

			Entity result;
			if (cache.TryGetValue(source.Id, out result))
				return (IxteMexApiV9::IxteMex.Api.Data.Payments.IPaymentType)result;

			var it = source;

			var target = new Api.V9.Data.Payments.PaymentType(it.Id);

			cache.Add(target.Id, target);


			target.Name = it.Name;
			target.IsCombinable = it.Combinable;
			target.PrintCheque = it.PrintCheque;
			target.ProcessAsDiscount = it.ProcessAsDiscount;
			target.FiscalizeAsDiscount = it.FiscalizeAsDiscount;
			target.Kind = it.GetPaymentTypeKind();
			// IsEnabled is not copied from the entity. It is evaluated by the payment service when
			// the projection is built, and the cache then keeps that value for later calls.
			target.IsEnabled = Services.Payment.IsEnabled(it, false);
			target.IsHidden = it.HideInFront;
			target.CanDisplayChange = it.CanDisplayChange;
			target.DiscountType = CreateFrom(it.Discount);
			// CanBeExternalProcessed and Kind are computed by extension methods on the entity
			// rather than read from stored fields.
			target.CanBeExternalProcessed = it.CanBeExternalProcessed();
			target.OpenCashDrawerOnPay = it.BaseType.OpenCashDrawerOnPay;
			// The null-conditional keeps a missing category list as null in the output rather than
			// turning it into an empty list.
			target.CompatibleCategories = it.CompatibleCategories?.Select(CreateFrom)
				.ToList();
			
			return target;
		}

		/// <summary>
		/// The owning order is needed only to resolve the point of sale below. The cache key is
		/// still the payment item id alone, so a later call with a different order returns the
		/// first projection.
		/// </summary>
		internal IxteMexApiV9::IxteMex.Api.Data.Payments.IPaymentItem CreateFrom(IPaymentItem source, IBaseOrder sourceOrder)
		{
			if (source == null)
				return null;

			Entity result;
			if (cache.TryGetValue(source.Id, out result))
				return (IxteMexApiV9::IxteMex.Api.Data.Payments.IPaymentItem)result;

			var it = source;

			var target = new Api.V9.Data.Payments.PaymentItem(it.Id);

			cache.Add(target.Id, target);


			target.Sum = it.Sum;
			target.MinSum = it.MinSum;
			target.MaxSum = it.MaxSum;
			target.Status = it.Status.ToApiPaymentStatus();
			// Additional data is produced by the payment type from this item, so its shape depends
			// on the item's payment type.
			target.AdditionalData = it.Type.GetAdditionalData(it);
			target.CurrencyInfo = it.CurrencyInfo.ConvertToApi();
			target.Type = CreateFrom(it.Type);
			// When DonationInfo is absent, null reaches the donation overload's null guard and
			// DonationType stays null.
			target.DonationType = CreateFrom(it.DonationInfo?.DonationType);
			target.IsPreliminary = it.IsPreliminary;
			target.IsExternal = it.IsExternal;
			target.IsFiscalizedExternally = it.IsFiscalizedExternally;
			target.IsFiscalizedLocally = it.IsFiscalizedLocally;
			target.IsProcessedExternally = it.IsProcessedExternally;
			target.IsProcessedAsDiscount = it.IsProcessedAsDiscount;
			target.IsFiscalizedAsDiscount = it.IsFiscalizedAsDiscount;
			target.IsPrepay = it.Prepay;
			target.PointOfSale = CreateFrom(it.GetPointOfSale(sourceOrder));
			target.OrganizationDetailsInfo = it.OrganizationDetailsInfo.ConvertToApi();
			target.GuestId = it.GuestId;
			
			return target;
		}

		internal IxteMexApiV9::IxteMex.Api.Data.Payments.IDonationType CreateFrom(IDonationType source)
		{
			if (source == null)
				return null;

			Entity result;
			if (cache.TryGetValue(source.Id, out result))
				return (IxteMexApiV9::IxteMex.Api.Data.Payments.IDonationType)result;

			var it = source;

			var target = new Api.V9.Data.Payments.DonationType(it.Id);

			cache.Add(target.Id, target);


			target.Name = it.Name;
			target.OrderServiceTypes = it.OrderServiceTypes.ToApiOrderServiceTypes();
			// Only associated payment types that allow donations are listed, and each one goes
			// through the cached payment-type overload.
			target.PaymentTypes = it.GetAssociatedPaymentTypes(true)
				.Where(paymentType => paymentType.IsDonationAllowed)
				.Select(CreateFrom)
				.ToList();
			
			return target;
		}

		/// <summary>
		/// The id is copied through the constructor along with the display and ISO names.
		/// </summary>
		internal IxteMexApiV9::IxteMex.Api.Data.Payments.IAdditionalCurrency CreateFrom(IAdditionalCurrency source)
		{
			if (source == null)
				return null;

			Entity result;
			if (cache.TryGetValue(source.Id, out result))
				return (IxteMexApiV9::IxteMex.Api.Data.Payments.IAdditionalCurrency)result;

			var it = source;

			var target = new Api.V9.Data.Payments.AdditionalCurrency(it.Id);

			cache.Add(target.Id, target);


			target.IsoName = it.IsoName;
			target.ShortNameForGui = it.ShortNameForGui;
			target.ShortName = it.ShortName;
			target.ShowCurrency = it.ShowCurrency;
			
			return target;
		}

		internal IxteMexApiV9::IxteMex.Api.Data.Taxes.ITaxCategory CreateFrom(ITaxCategory source)
		{
			if (source == null)
				return null;

			Entity result;
			if (cache.TryGetValue(source.Id, out result))
				return (IxteMexApiV9::IxteMex.Api.Data.Taxes.ITaxCategory)result;

			var it = source;

			var target = new Api.V9.Data.Taxes.TaxCategory(it.Id);

			cache.Add(target.Id, target);


			target.Name = it.Name;
			target.VatPercent = it.VatPercent;
			target.IsCalculated = it.IsCalculated;
			
			return target;
		}

		/// <summary>
		/// Only the id and the CheckIsConfigured flag reach the API object.
		/// </summary>
		internal IxteMexApiV9::IxteMex.Api.Data.Print.IPrinterQueueRef CreateFrom(Api.Print.PrinterInfo source)
		{
			if (source == null)
				return null;

			Entity result;
			if (cache.TryGetValue(source.Id, out result))
				return (IxteMexApiV9::IxteMex.Api.Data.Print.IPrinterQueueRef)result;

			var it = source;

			var target = new Api.V9.Data.Print.PrinterQueueRef(it.Id);

			cache.Add(target.Id, target);


			target.CheckIsConfigured = it.CheckIsConfigured;
			
			return target;
		}

		/// <summary>
		/// Cached by register id, so sessions that share a register also share its
		/// CashRegisterInfo.
		/// </summary>
		internal IxteMexApiV9::IxteMex.Api.Data.Device.ICashRegisterInfo CreateFrom(ICashRegister source)
		{
			if (source == null)
				return null;

			Entity result;
			if (cache.TryGetValue(source.Id, out result))
				return (IxteMexApiV9::IxteMex.Api.Data.Device.ICashRegisterInfo)result;

			var it = source;

			var target = new Api.V9.Data.Device.CashRegisterInfo(it.Id);

			cache.Add(target.Id, target);


			target.Name = it.Name;
			target.FriendlyName = it.FriendlyName;
			target.Number = it.Number;
			// The driver object is not exported. Only whether one is attached is reported.
			target.HasDriver = it.Driver != null;
			target.IsVirtual = it.IsVirtual();
			target.FullCheque = it.FullCheque;
			target.SerialNumber = it.SerialNumber;
			target.PrintChange = it.PrintChange;
			target.PrintNds = it.PrintNds;
			target.CheckCashDrawer = it.CheckCashDrawer;
			// Only the id of the virtual cheque printer is exposed, and it is null when no such
			// printer is set.
			target.VirtualChequePrinterId = it.VirtualChequePrinter?.Id;
			target.EmulateDayShift = it.EmulateDayShift;
			target.EmulateFiscalCheques = it.EmulateFiscalCheques;
			target.EmulateFiscalReports = it.EmulateFiscalReports;
			target.CloseEncashmentSetup = it.CloseEncashmentSetup.ConvertToApi();
			target.PrintOrderNumber = it.PrintOrderNumber;
			target.IsOfdSupported = it.IsOfdSupported;
			target.IsOfdVersionHigher10 = it.IsOfdVersionHigher10;
			// The mapping overloads are uncached, but this loop runs only once per register
			// because the register itself is cached. The loop builds one new mapping object per
			// source mapping.
			target.PaymentTypeToFiscalRegisterPaymentTypeIds = it.PaymentTypeToRegisterIdMappings.Select(CreateFrom)
				.ToList();
			target.TaxCategoryToFiscalRegisterTaxItems = it.TaxCategoryToTaxItemMapping.Select(CreateFrom)
				.ToList();
			
			return target;
		}

		internal IxteMexApiV9::IxteMex.Api.Data.Device.IPrintingDeviceInfo CreateFrom(IPrintingDevice source)
		{
			if (source == null)
				return null;

			Entity result;
			if (cache.TryGetValue(source.Id, out result))
				return (IxteMexApiV9::IxteMex.Api.Data.Device.IPrintingDeviceInfo)result;

			var it = source;

			var target = new Api.V9.Data.Device.PrintingDeviceInfo(it.Id);

			cache.Add(target.Id, target);


			target.FriendlyName = it.FriendlyName;
			// The related terminal is looked up at projection time and passed to the overload that
			// matches its type.
			target.RelatedTerminal = CreateFrom(it.TryGetRelatedTerminal());
			
			return target;
		}

		internal IxteMexApiV9::IxteMex.Api.Data.Device.IPaymentTypeToFiscalRegisterPaymentTypeId CreateFrom(IPaymentTypeToRegisterIdMapping source)
		{
			if (source == null)
				return null;

			// The mapping has no id, so no cache is used and every call returns a fresh object.
			// Its PaymentType still comes from the cached overload.
			return new Api.V9.Data.Device.PaymentTypeToFiscalRegisterPaymentTypeId
			{
				PaymentType = CreateFrom(source.PaymentType),
				FiscalRegisterPaymentTypeId = source.RegisterId,				
				IsDefaultNonCash = source.IsDefaultNonCash
			};
		}

		internal IxteMexApiV9::IxteMex.Api.Data.Device.ITaxCategoryToFiscalRegisterTaxItem CreateFrom(ITaxCategoryToTaxItemMapping source)
		{
			if (source == null)
				return null;

			// Only ids and the percent are copied. The tax category is not projected as an object,
			// and the tax id is read through TaxItem.
			return new Api.V9.Data.Device.TaxCategoryToFiscalRegisterTaxItem
			{
				TaxCategoryId = source.TaxCategoryId,
				TaxPercent = source.TaxPercent,				
				TaxId = source.TaxItem.TaxId
			};
		}

		/// <summary>
		/// OpenDate is exposed as OpenTime. The nested register and manager go through their own
		/// cached overloads, so repeated references share instances.
		/// </summary>
		internal IxteMexApiV9::IxteMex.Api.Data.Device.ICafeSession CreateFrom(ICafeSession source)
		{
			if (source == null)
				return null;

			Entity result;
			if (cache.TryGetValue(source.Id, out result))
				return (IxteMexApiV9::IxteMex.Api.Data.Device.ICafeSession)result;

			var it = source;

			var target = new Api.V9.Data.Device.CafeSession(it.Id);

			cache.Add(target.Id, target);


			target.Number = it.Number;
			target.OpenTime = it.OpenDate;
			target.CashRegister = CreateFrom(it.CashRegister);
			target.ResponsibleManager = CreateFrom(it.ResponsibleManager);
			
			return target;
		}

		/// <summary>
		/// Copies the marking and accounting flags and the outer EAN code as they stand.
		/// </summary>
		internal IxteMexApiV9::IxteMex.Api.Data.Device.IOuterEconomicActivityNomenclatureCode CreateFrom(IOuterEconomicActivityNomenclatureCode source)
		{
			if (source == null)
				return null;

			Entity result;
			if (cache.TryGetValue(source.Id, out result))
				return (IxteMexApiV9::IxteMex.Api.Data.Device.IOuterEconomicActivityNomenclatureCode)result;

			var it = source;

			var target = new Api.V9.Data.Device.OuterEconomicActivityNomenclatureCode(it.Id);

			cache.Add(target.Id, target);


			target.IsMarked = it.IsMarked;
			target.AllowSkipMarkScan = it.AllowSkipMarkScan;
			target.OuterEanCode = it.OuterEanCode;
			target.PermissiveMode = it.PermissiveMode;
			target.ByInstanceAccounting = it.ByInstanceAccounting;
			
			return target;
		}

		internal IxteMexApiV9::IxteMex.Api.Data.Device.IWaiterTeam CreateFrom(IWaiterTeam source)
		{
			if (source == null)
				return null;

			Entity result;
			if (cache.TryGetValue(source.Id, out result))
				return (IxteMexApiV9::IxteMex.Api.Data.Device.IWaiterTeam)result;

			var it = source;

			var target = new Api.V9.Data.Device.WaiterTeam(it.Id);

			cache.Add(target.Id, target);


			target.Name = it.Name;
			
			return target;
		}

		/// <summary>
		/// The API document type comes from the entity's type descriptor, converted by
		/// ToApiDocumentType, and is followed by the document number.
		/// </summary>
		internal IxteMexApiV9::IxteMex.Api.Data.Documents.IDocument CreateFrom(IDocumentEntity source)
		{
			if (source == null)
				return null;

			Entity result;
			if (cache.TryGetValue(source.Id, out result))
				return (IxteMexApiV9::IxteMex.Api.Data.Documents.IDocument)result;

			var it = source;

			var target = new Api.V9.Data.Documents.Document(it.Id);

			cache.Add(target.Id, target);


			target.Type = it.Type.DocumentType.ToApiDocumentType();
			target.Number = it.Number;
			
			return target;
		}

	}

	#endregion
}
