/*
 * Converts cash-server entities into version-10 API data objects through overloads of CreateFrom.
 * Each overload returns null for a null source, then looks the source Id up in the shared cache
 * field and returns the earlier result on a hit. Otherwise it constructs the API object, adds it
 * to the cache before copying any property, and fills nested references by calling the matching
 * CreateFrom overload, so a graph that leads back to an entity still under construction gets the
 * same instance instead of recursing again. The two fiscal register mapping overloads are the
 * exception: they skip the cache and build a new object on every call.
 */
using System;
using System.Linq;

using Brarovo.Data;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Payment;
using Brarovo.CashServer.Services.Data.Survey;
using IxteMex.Api.Attributes.JetBrains;
using IxteMex.Api.Data;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Taxes;
using IxteMex.Api.Data.Combo;
using IxteMex.Api.Extensions;
using IxteMex.Api.Print;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

using IDonationType = IxteMex.Api.Data.Payments.IDonationType;
using IPaymentType = IxteMex.Api.Data.Payments.IPaymentType;


using API10 = IxteMex.Api.V10;
using API10Asm = IxteMex.Api.V10.Data.Assortment;


using API10Data = IxteMex.Api.V10.Data;
using API10DataOrders = IxteMex.Api.V10.Data.Orders;
using API10DataBrd = IxteMex.Api.V10.Data.Brd;
using API10DataCommon = IxteMex.Api.Data.Common;
using API10DataDevice = IxteMex.Api.V10.Data.Device;
using API10DataPayments = IxteMex.Api.V10.Data.Payments;
using API10DataPrint = IxteMex.Api.V10.Data.Print;
using API10DataTaxes = IxteMex.Api.V10.Data.Taxes;
using API10DataCombo = IxteMex.Api.V10.Data.Combo;

using IxteMex.Api.V10.Extensions;

using IxteMex.Api.V9;
using IxteMex.Api.V10.Data;
using IxteMex.Api.V10.Data.Assortment;
using IxteMex.Api.V10.Data.Brd;
using IxteMex.Api.V10.Data.Device;
using IxteMex.Api.V10.Data.Orders;
using IxteMex.Api.V10.Data.Payments;
using IxteMex.Api.V10.Data.Taxes;

using Order = IxteMex.Api.V10.Data.Orders.Order;

namespace IxteMex.Api.V10.Data
{
	internal sealed partial class Projector
	{
		/// <summary>
		/// Builds the API client and projects its addresses, phones, emails, marketing source and
		/// both counteragent references through other overloads; Addresses, Phones and Emails are
		/// enumerated without a null check, so they must not be null.
		/// </summary>
		internal IxteMex.Api.Data.Brd.IClient CreateFrom( Brarovo.CashServer.Services.Data.ICustomerEntity source )
		{
			if ( source == null )
				return null;

			IxteMex.Api.Data.Entity cachedResult;
			// The cache is shared by every overload and keyed by Id alone, so a hit is cast to the
			// client interface; an entry of another kind stored under the same Id would make this
			// cast throw InvalidCastException.
			if ( cache.TryGetValue( source.Id, out cachedResult ) )
				return (IxteMex.Api.Data.Brd.IClient)cachedResult;

			Brarovo.CashServer.Services.Data.ICustomerEntity src = source;
			var result = new global::IxteMex.Api.V10.Data.Brd.Client(src.Id);
			// Registered before any property is set: if a nested projection such as
			// LinkedCounteragent or Counteragent leads back to this customer, the lookup above
			// returns this half-filled instance rather than starting a second projection for the
			// same Id.
			cache.Add( result.Id, result );
			result.Name = src.Name;
			result.Surname = src.Surname;
			result.Nick = src.Nick;
			result.Comment = src.Comment;
			result.CardNumber = src.CardNumber;
			result.InBlacklist = src.InBlackList;
			result.BlacklistReason = src.BlackListReason;
			// Select keeps the source order, so each position in Addresses matches the same
			// position in src.Addresses, which MainAddressIndex depends on.
			result.Addresses = src.Addresses
				.Select( CreateFrom )
				.ToList();
			// A search result of -1 means no address has IsMain set and becomes null; the search
			// runs twice, once for the test and once for the value. For example, with addresses
			// [home, office] where only office is main, the index is 1 and points at
			// result.Addresses[1].
			result.MainAddressIndex = src.Addresses.IndexOf( a => a.IsMain ) == - 1
				? null : new Nullable<int>( src.Addresses.IndexOf( a => a.IsMain ) );
			result.Phones = src.Phones
				.Select( CreateFrom )
				.ToList();
			result.Emails = src.Emails
				.Select( CreateFrom )
				.ToList();
			result.MarketingSource = CreateFrom( src.MarketingSource );
			result.BraratroBizId = src.BraratroBizId;
			result.DateCreated = src.DateCreated;
			result.LinkedCounteragent = CreateFrom( src.LinkedCounteragent );
			result.Revision = src.LocalRevision;
			result.BirthDate = src.BirthDate;
			result.LastOrderDate = src.LastOrderDate;
			// Gender is translated into the API enumeration by ToApiGender rather than copied.
			result.Gender = src.Gender.ToApiGender();
			result.PersonalDataConsent = src.PersonalDataConsent;
			result.ReceivesOrderStatusNotifications = src.ReceivesOrderStatusNotifications;
			result.ReceivesLoyaltySystemNotifications = src.ReceivesLoyaltySystemNotifications;
			result.ReceivesPromotionalNotifications = src.ReceivesPromotionalNotifications;
			result.ConsentDateTo = src.ConsentDateTo;
			result.ConsentDateFrom = src.ConsentDateFrom;
			result.ProcessingDateFrom = src.ProcessingDateFrom;
			result.ProcessingDateTo = src.ProcessingDateTo;
			result.Counteragent = CreateFrom( src.Counteragent );
			return result;
		}
		
		/// <summary>
		/// Cached projection of a marketing source that carries only its Id and Name.
		/// </summary>
		internal IxteMex.Api.Data.Brd.IMarketingSource CreateFrom( Brarovo.CashServer.Services.Data.IMarketingSource source )
		{
			if ( source == null )
				return null;

			IxteMex.Api.Data.Entity cachedResult;
			if ( cache.TryGetValue( source.Id, out cachedResult ) )
				return (IxteMex.Api.Data.Brd.IMarketingSource)cachedResult;
			
			var src = source;
			var result = new API10DataBrd.MarketingSource(src.Id);
			cache.Add( result.Id, result );
			result.Name = src.Name;
			return result;
		}
		
		/// <summary>
		/// Cached projection of a survey item; its type goes through ToApiSurveyType and the
		/// question text is copied.
		/// </summary>
		internal IxteMex.Api.Data.Brd.ISurveyItem CreateFrom( Brarovo.CashServer.Services.Data.Survey.ISurveyItem source )
		{
			if ( source == null )
				return null;

			IxteMex.Api.Data.Entity cachedResult;
			if ( cache.TryGetValue( source.Id, out cachedResult ) )
				return (IxteMex.Api.Data.Brd.ISurveyItem)cachedResult;
			
			var src = source;
			var result = new API10DataBrd.SurveyItem(src.Id);
			cache.Add( result.Id, result );
			result.Type = src.Type.ToApiSurveyType();
			result.Question = src.Question;
			return result;
		}
		
		/// <summary>
		/// Projects a payment type, including its discount and compatible categories through other
		/// overloads, so a payment type reached from several items or donation types maps to one
		/// instance.
		/// </summary>
		internal IxteMex.Api.Data.Payments.IPaymentType CreateFrom( Brarovo.CashServer.Services.Data.IPaymentType source )
		{
			if ( source == null )
				return null;

			IxteMex.Api.Data.Entity cachedResult;
			if ( cache.TryGetValue( source.Id, out cachedResult ) )
				return (IxteMex.Api.Data.Payments.IPaymentType)cachedResult;
			
			var src = source;
			var result = new API10DataPayments.PaymentType(src.Id);
			cache.Add( result.Id, result );
			result.Name = src.Name;
			result.IsCombinable = src.Combinable;
			result.PrintCheque = src.PrintCheque;
			result.ProcessAsDiscount = src.ProcessAsDiscount;
			result.FiscalizeAsDiscount = src.FiscalizeAsDiscount;
			result.Kind = src.GetPaymentTypeKind();
			// The enabled flag comes from the payment service, called with false as its second
			// argument, instead of from a field of the entity.
			result.IsEnabled = Services.Payment.IsEnabled( src, false );
			result.IsHidden = src.HideInFront;
			result.CanDisplayChange = src.CanDisplayChange;
			result.DiscountType = CreateFrom(src.Discount);
			result.CanBeExternalProcessed = src.CanBeExternalProcessed();
			// Read through BaseType, so a payment type whose BaseType is null throws here.
			result.OpenCashDrawerOnPay = src.BaseType.OpenCashDrawerOnPay;
			// Null-conditional: a null CompatibleCategories stays null in the result instead of
			// becoming an empty list.
			result.CompatibleCategories = src.CompatibleCategories?.Select( CreateFrom ).ToList();
			return result;
		}
		
		/// <summary>
		/// sourceOrder is used only to resolve the point of sale. Because the cache is keyed by the
		/// payment item Id alone, a second call for the same item with a different order returns
		/// the first result with the first point of sale.
		/// </summary>
		internal IxteMex.Api.Data.Payments.IPaymentItem CreateFrom( Brarovo.CashServer.Services.Data.IPaymentItem source, Brarovo.CashServer.Services.Data.Orders.IBaseOrder sourceOrder )
		{
			if ( source == null )
				return null;

			IxteMex.Api.Data.Entity cachedResult;
			if ( cache.TryGetValue( source.Id, out cachedResult ) )
				return (IxteMex.Api.Data.Payments.IPaymentItem)cachedResult;
			
			var src = source;
			var result = new API10DataPayments.PaymentItem(src.Id);
			cache.Add( result.Id, result );
			result.Sum = src.Sum;
			result.MinSum = src.MinSum;
			result.MaxSum = src.MaxSum;
			result.Status = src.Status.ToApiPaymentStatus();
			// The additional data is computed by the payment type from this item, so items of one
			// type can carry different data.
			result.AdditionalData = src.Type.GetAdditionalData( src );
			result.CurrencyInfo = src.CurrencyInfo.ConvertToApi();
			result.Type = CreateFrom( src.Type );
			// When DonationInfo is null, the null-conditional passes null and the donation
			// overload returns null.
			result.DonationType = CreateFrom( src.DonationInfo?.DonationType );
			result.IsPreliminary = src.IsPreliminary;
			result.IsExternal = src.IsExternal;
			result.IsFiscalizedExternally = src.IsFiscalizedExternally;
			result.IsFiscalizedLocally = src.IsFiscalizedLocally;
			result.IsProcessedExternally = src.IsProcessedExternally;
			result.IsProcessedAsDiscount = src.IsProcessedAsDiscount;
			result.IsFiscalizedAsDiscount = src.IsFiscalizedAsDiscount;
			result.IsPrepay = src.Prepay;
			result.PointOfSale = CreateFrom( src.GetPointOfSale( sourceOrder ) );
			result.OrganizationDetailsInfo = src.OrganizationDetailsInfo.ConvertToApi();
			// Only BankTransactionDetails is guarded against null here; CurrencyInfo and
			// OrganizationDetailsInfo are converted directly.
			result.BankTransactionDetails = src.BankTransactionDetails?.ConvertToApi();
			result.GuestId = src.GuestId;
			return result;
		}
		
		/// <summary>
		/// Projects a donation type with its service types and the payment types it may be paid
		/// with.
		/// </summary>
		internal IxteMex.Api.Data.Payments.IDonationType CreateFrom( Brarovo.CashServer.Services.Data.IDonationType source )
		{
			if ( source == null )
				return null;

			IxteMex.Api.Data.Entity cachedResult;
			if ( cache.TryGetValue( source.Id, out cachedResult ) )
				return (IxteMex.Api.Data.Payments.IDonationType)cachedResult;
			
			var src = source;
			var result = new API10DataPayments.DonationType(src.Id);
			cache.Add( result.Id, result );
			result.Name = src.Name;
			result.OrderServiceTypes = src.OrderServiceTypes.ToApiOrderServiceTypes();
			// Only associated payment types with IsDonationAllowed set are kept, and each goes
			// through the cached payment type overload.
			result.PaymentTypes = src.GetAssociatedPaymentTypes( true )
				.Where( paymentType => paymentType.IsDonationAllowed )
				.Select( CreateFrom )
				.ToList();
			return result;
		}

		/// <summary>
		/// Cached projection of an additional currency with its ISO and display names and the
		/// ShowCurrency flag.
		/// </summary>
		internal IxteMex.Api.Data.Payments.IAdditionalCurrency CreateFrom( Brarovo.CashServer.Services.Data.IAdditionalCurrency source )
		{
			if ( source == null )
				return null;

			IxteMex.Api.Data.Entity cachedResult;
			if ( cache.TryGetValue( source.Id, out cachedResult ) )
				return (IxteMex.Api.Data.Payments.IAdditionalCurrency)cachedResult;
			
			var src = source;
			var result = new API10DataPayments.AdditionalCurrency(src.Id);
			cache.Add( result.Id, result );
			result.IsoName = src.IsoName;
			result.ShortNameForGui = src.ShortNameForGui;
			result.ShortName = src.ShortName;
			result.ShowCurrency = src.ShowCurrency;
			return result;
		}
		
		/// <summary>
		/// Cached projection of a tax category with its VAT percent and IsCalculated flag.
		/// </summary>
		internal IxteMex.Api.Data.Taxes.ITaxCategory CreateFrom( Brarovo.CashServer.Services.Data.ITaxCategory source )
		{
			if ( source == null )
				return null;

			IxteMex.Api.Data.Entity cachedResult;
			if ( cache.TryGetValue( source.Id, out cachedResult ) )
				return (IxteMex.Api.Data.Taxes.ITaxCategory)cachedResult;
			
			var src = source;
			var result = new API10DataTaxes.TaxCategory(src.Id);
			cache.Add( result.Id, result );
			result.Name = src.Name;
			result.VatPercent = src.VatPercent;
			result.IsCalculated = src.IsCalculated;
			return result;
		}

		/// <summary>
		/// The source here is printer info from the print layer rather than a cash-server entity,
		/// but it is cached by Id in the same way; only CheckIsConfigured is copied.
		/// </summary>
		internal IxteMex.Api.Data.Print.IPrinterQueueRef CreateFrom( IxteMex.Api.Print.PrinterInfo source )
		{
			if ( source == null )
				return null;

			IxteMex.Api.Data.Entity cachedResult;
			if ( cache.TryGetValue( source.Id, out cachedResult ) )
				return (IxteMex.Api.Data.Print.IPrinterQueueRef)cachedResult;

			var src = source;
			var result = new API10DataPrint.PrinterQueueRef( src.Id );
			cache.Add( result.Id, result );
			result.CheckIsConfigured = src.CheckIsConfigured;
			return result;
		}

		/// <summary>
		/// Projects a cash register with its emulation and printing settings and its two fiscal
		/// register mapping lists.
		/// </summary>
		internal IxteMex.Api.Data.Device.ICashRegisterInfo CreateFrom( Brarovo.CashServer.Services.Data.ICashRegister source )
		{
			if ( source == null )
				return null;

			IxteMex.Api.Data.Entity cachedResult;
			if ( cache.TryGetValue( source.Id, out cachedResult ) )
				return (IxteMex.Api.Data.Device.ICashRegisterInfo)cachedResult;
			
			var src = source;
			var result = new API10DataDevice.CashRegisterInfo(src.Id);
			cache.Add( result.Id, result );
			result.Name = src.Name;
			result.FriendlyName = src.FriendlyName;
			result.Number = src.Number;
			// Only whether a driver is present is exposed, not the driver itself.
			result.HasDriver = src.Driver != null;
			result.IsVirtual = src.IsVirtual();
			result.FullCheque = src.FullCheque;
			result.SerialNumber = src.SerialNumber;
			result.PrintChange = src.PrintChange;
			result.PrintNds = src.PrintNds;
			result.CheckCashDrawer = src.CheckCashDrawer;
			// Keeps just the Id of the virtual cheque printer, null when none is set, rather than
			// projecting the printer.
			result.VirtualChequePrinterId = src.VirtualChequePrinter == null ? null : new Nullable<Guid>(src.VirtualChequePrinter.Id);
			result.EmulateDayShift = src.EmulateDayShift;
			result.EmulateFiscalCheques = src.EmulateFiscalCheques;
			result.EmulateFiscalReports = src.EmulateFiscalReports;
			result.CloseEncashmentSetup = src.CloseEncashmentSetup.ConvertToApi();
			result.PrintOrderNumber = src.PrintOrderNumber;
			result.IsOfdSupported = src.IsOfdSupported;
			result.IsOfdVersionHigher10 = src.IsOfdVersionHigher10;

			// Both mapping lists are rebuilt whenever the register is first projected, since their
			// entries are not cached; both source collections are enumerated without a null check.
			result.PaymentTypeToFiscalRegisterPaymentTypeIds = src.PaymentTypeToRegisterIdMappings.Select( CreateFrom ).ToList();
			result.TaxCategoryToFiscalRegisterTaxItems = src.TaxCategoryToTaxItemMapping.Select( CreateFrom ).ToList();

			return result;
		}

		internal IxteMex.Api.Data.Device.IPrintingDeviceInfo CreateFrom( Brarovo.CashServer.Services.Data.IPrintingDevice source )
		{
			if ( source == null )
				return null;

			IxteMex.Api.Data.Entity cachedResult;
			if ( cache.TryGetValue( source.Id, out cachedResult ) )
				return (IxteMex.Api.Data.Device.IPrintingDeviceInfo)cachedResult;
			
			var src = source;
			var result = new API10DataDevice.PrintingDeviceInfo(src.Id);
			cache.Add( result.Id, result );
			result.FriendlyName = src.FriendlyName;
			// The terminal comes from TryGetRelatedTerminal and is projected by the terminal
			// overload of CreateFrom.
			result.RelatedTerminal = CreateFrom( src.TryGetRelatedTerminal() );
			return result;
		}
		
		/// <summary>
		/// Not cached: each call creates a new mapping object, while the payment type inside it is
		/// shared through the cache.
		/// </summary>
		internal IxteMex.Api.Data.Device.IPaymentTypeToFiscalRegisterPaymentTypeId CreateFrom( Brarovo.CashServer.Services.Data.IPaymentTypeToRegisterIdMapping source )
		{
			if ( source == null )
				return null;
			return new global::IxteMex.Api.V10.Data.Device.PaymentTypeToFiscalRegisterPaymentTypeId
			{
				PaymentType = CreateFrom ( source.PaymentType ), 
				FiscalRegisterPaymentTypeId = source.RegisterId, 
				IsDefaultNonCash = source.IsDefaultNonCash, 
			};
		}
	
		/// <summary>
		/// Not cached: each call creates a new mapping object. TaxItem is dereferenced without a
		/// check, so every mapping must carry a tax item, of which only TaxId is kept.
		/// </summary>
		internal IxteMex.Api.Data.Device.ITaxCategoryToFiscalRegisterTaxItem CreateFrom( Brarovo.CashServer.Services.Data.ITaxCategoryToTaxItemMapping source )
		{
			if ( source == null )
				return null;
			return new global::IxteMex.Api.V10.Data.Device.TaxCategoryToFiscalRegisterTaxItem
			{
				TaxCategoryId = source.TaxCategoryId, 
				TaxPercent = source.TaxPercent, 
				TaxId = source.TaxItem.TaxId, 
			};
		}
		
		/// <summary>
		/// Projects a session with its cash register and responsible manager through cached
		/// overloads, so the register object is the same instance any other projection of that
		/// register returns.
		/// </summary>
		internal IxteMex.Api.Data.Device.ICafeSession CreateFrom( Brarovo.CashServer.Services.Data.ICafeSession source )
		{
			if ( source == null )
				return null;

			IxteMex.Api.Data.Entity cachedResult;
			if ( cache.TryGetValue( source.Id, out cachedResult ) )
				return (IxteMex.Api.Data.Device.ICafeSession)cachedResult;
			
			var src = source;
			var result = new API10DataDevice.CafeSession(src.Id);
			cache.Add( result.Id, result );
			result.Number = src.Number;
			result.OpenTime = src.OpenDate;
			result.CashRegister = CreateFrom( src.CashRegister );
			result.ResponsibleManager = CreateFrom( src.ResponsibleManager );
			return result;
		}
		
		/// <summary>
		/// Cached projection of a nomenclature code with its marking and scanning flags and outer
		/// EAN code.
		/// </summary>
		internal IxteMex.Api.Data.Device.IOuterEconomicActivityNomenclatureCode CreateFrom( Brarovo.CashServer.Services.Data.IOuterEconomicActivityNomenclatureCode source )
		{
			if ( source == null )
				return null;

			IxteMex.Api.Data.Entity cachedResult;
			if ( cache.TryGetValue( source.Id, out cachedResult ) )
				return (IxteMex.Api.Data.Device.IOuterEconomicActivityNomenclatureCode)cachedResult;
			
			var src = source;
			var result = new API10DataDevice.OuterEconomicActivityNomenclatureCode(src.Id);
			cache.Add( result.Id, result );
			result.IsMarked = src.IsMarked;
			result.AllowSkipMarkScan = src.AllowSkipMarkScan;
			result.OuterEanCode = src.OuterEanCode;
			result.PermissiveMode = src.PermissiveMode;
			result.ByInstanceAccounting = src.ByInstanceAccounting;
			return result;
		}

		/// <summary>
		/// Cached projection of a waiter team that carries only its Id and Name.
		/// </summary>
		internal IxteMex.Api.Data.Device.IWaiterTeam CreateFrom( Brarovo.CashServer.Services.Data.IWaiterTeam source )
		{
			if ( source == null )
				return null;

			IxteMex.Api.Data.Entity cachedResult;
			if ( cache.TryGetValue( source.Id, out cachedResult ) )
				return (IxteMex.Api.Data.Device.IWaiterTeam)cachedResult;

			var src = source;
			var result = new API10DataDevice.WaiterTeam(src.Id);
			cache.Add( result.Id, result );
			result.Name = src.Name;
			return result;
		}

		/// <summary>
		/// Cached projection of a combo definition category with its name and position.
		/// </summary>
		internal IxteMex.Api.Data.Combo.IComboDefinitionCategory CreateFrom( Brarovo.CashServer.Services.Data.IComboDefinitionCategory source )
		{
			if ( source == null )
				return null;

			IxteMex.Api.Data.Entity cachedResult;
			if ( cache.TryGetValue( source.Id, out cachedResult ) )
				return (IxteMex.Api.Data.Combo.IComboDefinitionCategory)cachedResult;

			var src = source;
			var result = new API10DataCombo.ComboDefinitionCategory( src.Id );
			cache.Add( result.Id, result );
			result.Name = src.Name;
			result.Position = src.Position;
			return result;
		}
	}
}
