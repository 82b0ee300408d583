/*
 * Holds the cash server's view of the restaurant-wide setup, filled from a persisted
 * Brarovo.Data.CafeSetup by ConvertFrom. That method copies plain values, turns second counts into
 * TimeSpans and builds fresh nested settings objects. It also resolves entity references through
 * the deserialization context, so properties expose server-side entities. The chart of accounts
 * and the VAT override list are owned objects that ConvertFrom updates in place, while the other
 * properties are reassigned. Bill and report header and footer texts are stored raw, and variables
 * such as ${CompanyName} in them are substituted from the current corporate properties each time
 * they are read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using log4net.Util;
using Brarovo.Common.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Documents;
using CafeSetupService = Brarovo.CashServer.Services.Data.ICafeSetup;
using Brarovo.CashServer.Services;

namespace Brarovo.CashServer.Data {
	[ServerRootEntity]
	public sealed class CafeSetup : ServerEntity, IRmsAssignable<Brarovo.Data.CafeSetup>, CafeSetupService {
		/// <summary>
		/// The cash server's current setup, as the config service holds it.
		/// </summary>
		public static CafeSetupService Instance => ServiceFactory.Instance.Config.CafeSetup.Instance;

		public ActionAfterPrintType AfterPrecheckTack { get; private set; }
		public ActionAfterPaymentType AfterPaymentTack { get; private set; }
		public int PrefixBarcodeWeightGoods { get; private set; }
		public int PrefixBarcodePieceGoods { get; private set; }
		public int PrefixBarcodeServiceCheques { get; private set; }
		public ActionAfterPrintType AfterPrintTack { get; private set; }
		public BlockPageType BlockPageType { get; private set; }
		public bool DisplayWaiterRevenueByDishes { get; private set; }
		public bool ShouldPrintServiceChequeOnOrderChangeTableOrItems { get; private set; }
		/// <summary>
		/// Returns the single ChartOfAccounts created with this object. ConvertFrom calls
		/// ConvertFrom on that same instance rather than replacing it, so a reference obtained
		/// earlier still points at the object that holds the converted data.
		/// </summary>
		public IChartOfAccounts ChartOfAccounts {
			get { return chartOfAccounts; }
		}
		private readonly ChartOfAccounts chartOfAccounts = new ChartOfAccounts();
		[DefaultType(typeof(CafeSessionSettings))]
		public ICafeSessionSettings CafeSessionSettings { get; private set; }
		[DefaultType(typeof(ReservesSettings))]
		public IReservesSettings ReservesSettings { get; private set; }
		[DefaultType(typeof(Entities.CashServerEntities.ChequeTemplatesSettings))]
		public IChequeTemplatesSettings ChequeTemplatesSettings { get; private set; }
		public TimeSpan AutoServicePrintDelay { get; private set; }

		private string billHeader;
		public string BillHeader {
			get {
				// Substitution runs on every read against a freshly built property dictionary. A
				// text such as "Welcome to ${CompanyName}" therefore shows the current company
				// name even if the corporate properties changed after ConvertFrom. The footer and
				// report header below behave the same way.
				return OptionConverter.SubstituteVariables(billHeader, Properties);
			}
		}

		private string billFooter;
		public string BillFooter {
			get {
				return OptionConverter.SubstituteVariables(billFooter, Properties);
			}
		}

		private string reportHeader;
		public string ReportHeader {
			get {
				return OptionConverter.SubstituteVariables(reportHeader, Properties);
			}
		}

		/// <summary>
		/// Starts as an empty string rather than null until ConvertFrom assigns it.
		/// </summary>
		public string LoginScreenCustomerDisplayText { get; private set; } = string.Empty;

		public bool RequirePrepayConfirmation { get; private set; }

		public bool CloseWindowAfterPrepay { get; private set; }

		public decimal? EncashmentWarningSum { get; private set; }

		private static IDictionary Properties {
			get {
				FrontCorporatedProperties corpInstance = FrontCorporatedProperties.Instance;
				// A new dictionary is built on each access from
				// FrontCorporatedProperties.Instance. Only Phone is guarded, with null mapped to
				// an empty string; the other five values are passed as they are.
				return new Dictionary<string, string>(6) {
					{"CompanyName", corpInstance.CompanyName},
					{"CompanyAddress", corpInstance.Address},
					{"LegalName", corpInstance.LegalName},
					{"LegalAddress", corpInstance.LegalAddress},
					{"TaxId", corpInstance.TaxId},
					{"Phone", corpInstance.Phone ?? string.Empty}
				};
			}
		}
		[DefaultType(typeof(Account))]
		public IAccount SalesNdsAccount { get; private set; }
		[DefaultType(typeof(TerminalsSettings))]
		public ITerminalsSettings TerminalSettings { get; private set; }
		[DefaultType(typeof(PenaltyOrBonusType))]
		public IPenaltyOrBonusType DeletionOfPrintedItemsPenaltyType { get; private set; }
		[DontSerializeIfDefaultValue]
		public bool StopListIsStrict { get; private set; }

		public decimal? MaximalChequeSum { get; private set; }

		[DontSerializeIfDefaultValue]
		public decimal MinimalChequeSum { get; private set; }

		public int MaxInitialRealGuestCount { get; private set; }

		public ITaxCategory PrepayTaxCategory { get; private set; }

		[DefaultType(typeof(ProductItemCategory))]
		public IProductItemCategory PrepayItemCategory { get; private set; }

		[DefaultType(typeof(ProductItemCategory))]
		public IProductItemCategory PaymentItemCategory { get; private set; }

		public bool ShouldPrintServiceChequeOnOrderStorno { get; private set; }

		public bool ShouldPrintServiceChequeOnPayInPayOut { get; private set; }

		public string CountryPhoneCode { get; private set; }
		[DefaultType(typeof(Entities.CashServerEntities.WaiterDebtSettings))]
		public IWaiterDebtSettings WaiterDebtSettings { get; private set; }
		[DefaultType(typeof(Entities.CashServerEntities.RestaurantKitchenSettings))]
		public IRestaurantKitchenSettings RestaurantKitchenSettings { get; private set; }
		public bool IncludeNdsInDishPrice { get; private set; }

		[DontSerializeIfDefaultValue]
		public bool ResetOrdersCounterAfterCafeSessionClose { get; private set; }

		[DontSerializeIfDefaultValue]
		public bool ThroughInputEnabled { get; private set; }

		public PbxSettings PbxSettings { get; private set; }

		public TapiSettings TapiSettings { get; private set; }

		public CashServer.Services.Data.OrderTypeFillRequirements OrderTypeFillRequirements { get; private set; }

		/// <summary>
		/// Owned list exposed through OverrideVats and filled by ConvertFrom; the field itself is
		/// never reassigned.
		/// </summary>
		private readonly List<IOverrideVatItem> overrideVats = new List<IOverrideVatItem>();
		public IList<IOverrideVatItem> OverrideVats {
			get { return overrideVats; }
		}

		[DontSerializeIfDefaultValue]
		public bool UseCashDrawersMapping { get; private set; }

		[DontSerializeIfDefaultValue]
		public bool NeverConfirmPermission { get; private set; }

		[DefaultType(typeof(CashFlowCategory))]
		public CashServer.Services.Data.ICashFlowCategory DefaultCashFlowCategory { get; private set; }
		[DefaultType(typeof(CashFlowCategory))]
		public CashServer.Services.Data.ICashFlowCategory PrepayCashFlowCategory { get; private set; }

		[DontSerializeIfDefaultValue]
		public Guid BackgroundImageId { get; private set; }

		[DefaultType(typeof(Account))]
		public IAccount PrepayReturnAccount { get; private set; }

		public FractionalProductAmountMode FractionalProductAmountMode { get; private set; }

		[DontSerializeIfDefaultValue]
		public bool ClosePersonalSessionWithOrdersForbidden { get; private set; }

		public InputRequisitesType InputRequisitesType { get; private set; }

		public bool CanReturnPrepayInAnotherCafeSession { get; private set; }

		[DontSerializeIfDefaultValue]
		public bool EditOrderIfFullPrepay { get; private set; }

		[DontSerializeIfDefaultValue]
		public bool DisplayRelativeNumberOfModifiers { get; private set; }

		[DontSerializeIfDefaultValue]
		public bool HideZeroMutexModifiers { get; private set; }

		[DontSerializeIfDefaultValue]
		public bool PrintVatInvoice { get; private set; }

		[DontSerializeIfDefaultValue]
		public bool DoNotAuthorizeBillCancellation { get; private set; }

		[DontSerializeIfDefaultValue]
		public bool PreventOrderEditAfterBill { get; private set; }

		[DontSerializeIfDefaultValue]
		public bool AllowChangePaymentTypeForPartialRefund { get; private set; }

		[DontSerializeIfDefaultValue]
		public bool UseEan128 { get; private set; }

		[DontSerializeIfDefaultValue]
		public bool UseForeignNameForMenuAndBills { get; private set; }

		[DefaultType(typeof(Documents.DocumentProcessingSettings))]
		public IDocumentProcessingSettings DocumentSettings { get; private set; }

		public TimeSpan CookingCompleteChequePrintDelay { get; private set; }

		public decimal? MaxOpenPriceLimit { get; private set; }

		[DontSerializeIfDefaultValue]
		public decimal MinOpenPriceLimit { get; private set; }

		[DontSerializeIfDefaultValue]
		public bool UseStopListForGroup { get; private set; }

		public VatInvoiceNumberCounterResetPeriodType VatInvoiceNumberCounterResetPeriodType { get; private set; }

		/// <summary>
		/// Overwrites this setup from source, step by step, with no rollback. An exception
		/// part-way, such as an unsupported order type fill requirement at the
		/// ConvertOrderTypeFillRequirement call, leaves earlier properties updated and later ones
		/// holding their old values. Nested settings objects are newly constructed on each call,
		/// while entity references are looked up in cache.
		/// </summary>
		public void ConvertFrom(Brarovo.Data.CafeSetup source, IDeserializationContext cache) {
			ReadPersistedEntityFields(source);
			ShouldPrintServiceChequeOnOrderChangeTableOrItems = source.ShouldPrintServiceChequeOnOrderChangeTableOrItems;
			ReservesSettings = new ReservesSettings(source.ReservesSettings);
			// The source stores a count of seconds; for example 5 becomes a TimeSpan of 00:00:05.
			// The kitchen print delay on the next line is converted the same way.
			AutoServicePrintDelay = TimeSpan.FromSeconds(source.AutoServicePrintDelaySeconds);
			CookingCompleteChequePrintDelay = TimeSpan.FromSeconds(source.KitchenPrintDelaySeconds);
			AfterPrecheckTack = source.AfterPrecheckTack;
			AfterPrintTack = source.AfterPrintTack;
			AfterPaymentTack = source.AfterPaymentTack;
			DisplayWaiterRevenueByDishes = source.DisplayWaiterRevenueByDishes;
			PrefixBarcodeWeightGoods = source.PrefixBarcodeWeightGoods;
			PrefixBarcodePieceGoods = source.PrefixBarcodePieceGoods;
			PrefixBarcodeServiceCheques = source.PrefixBarcodeServiceCheques;
			BlockPageType = source.BlockPageType;
			CafeSessionSettings = new CafeSessionSettings(source.CafeSessionSetup, cache);
			DeletionOfPrintedItemsPenaltyType = cache.GetServerEntityForIfNotNull<PenaltyOrBonusType, Brarovo.Data.PenaltyOrBonusType>(
				source.DeletionOfPrintedItemsPenaltyType);
			billHeader = source.ChequePrintSettings.BillHeader;
			billFooter = source.ChequePrintSettings.BillFooter;
			reportHeader = source.ChequePrintSettings.ReportHeader;
			// The sales NDS account comes from the source chart of accounts but is kept as a
			// separate property. It is resolved before the chart itself is converted.
			SalesNdsAccount = cache.GetServerEntityForIfNotNull<Account, Brarovo.Data.Account>(source.ChartOfAccounts.SalesNdsAccount);
			chartOfAccounts.ConvertFrom(source.ChartOfAccounts, cache);
			TerminalSettings = new TerminalsSettings(source.TerminalsSettings, cache);
			StopListIsStrict = source.StopListIsStrict;
			MaximalChequeSum = source.MaximalChequeSum;
			// Unlike MaximalChequeSum, which stays nullable, the minimum is collapsed to a
			// non-nullable decimal through GetValueOrFakeDefault.
			MinimalChequeSum = source.MinimalChequeSum.GetValueOrFakeDefault();
			MaxInitialRealGuestCount = source.MaxInitialRealGuestCount;
			PrepayTaxCategory = cache.GetServerEntityForIfNotNull<Entities.CashServerEntities.TaxCategory, Brarovo.Data.TaxCategory>(
				source.PrepayTaxCategory);
			// Both item categories, and PrepayReturnAccount further down, are looked up with
			// GetServerEntityFor instead of the IfNotNull variant used for the other references.
			PrepayItemCategory = cache.GetServerEntityFor<ProductItemCategory, Brarovo.Data.ProductItemCategory>(
				source.PrepayItemCategory);
			PaymentItemCategory = cache.GetServerEntityFor<ProductItemCategory, Brarovo.Data.ProductItemCategory>(
				source.PaymentItemCategory);
			RequirePrepayConfirmation = source.RequirePrepayConfirmation;
			CloseWindowAfterPrepay = source.CloseWindowAfterPrepay;
			EncashmentWarningSum = source.EncashmentWarningSum;
			LoginScreenCustomerDisplayText = source.LoginScreenCustomerDisplayText;
			ShouldPrintServiceChequeOnOrderStorno = source.ShouldPrintServiceChequeOnOrderStorno;
			ShouldPrintServiceChequeOnPayInPayOut = source.ShouldPrintServiceChequeOnPayInPayOut;
			ChequeTemplatesSettings = new Entities.CashServerEntities.ChequeTemplatesSettings(source.ChequePrintSettings, cache);
			CountryPhoneCode = source.CountryPhoneCode;
			WaiterDebtSettings = new Entities.CashServerEntities.WaiterDebtSettings(source.WaiterDebtSettings, cache);
			// Kitchen settings are built from the whole source setup, not from one nested settings
			// object.
			RestaurantKitchenSettings = new Entities.CashServerEntities.RestaurantKitchenSettings(source);
			IncludeNdsInDishPrice = source.IncludeNdsInDishPrice;
			PbxSettings = source.PbxSettings;
			TapiSettings = source.TapiSettings;
			ResetOrdersCounterAfterCafeSessionClose = source.ResetOrdersCounterAfterCafeSessionClose;
			ThroughInputEnabled = source.ThroughInputEnabled;
			// Throws for any fill requirement other than the four known instances, which stops
			// ConvertFrom at this point.
			OrderTypeFillRequirements = ConvertOrderTypeFillRequirement(source.OrderTypeFillRequirements);
			// Each source tax override becomes an OverrideVatItem, with its order type and its
			// base and new tax categories each resolved through cache. The resulting sequence is
			// passed to Set on the owned list.
			overrideVats.Set(
				source.OverrideTaxes.Select(
					v =>
						new OverrideVatItem(cache.GetServerEntityForIfNotNull<Entities.CashServerEntities.OrderType, Brarovo.Data.OrderType>(v.OrderType),
							cache.GetServerEntityForIfNotNull<CashServer.Data.Entities.CashServerEntities.TaxCategory, Brarovo.Data.TaxCategory>(
								v.BaseTaxCategory),
							cache.GetServerEntityForIfNotNull<CashServer.Data.Entities.CashServerEntities.TaxCategory, Brarovo.Data.TaxCategory>(
								v.NewTaxCategory))));
			UseCashDrawersMapping = source.UseCashDrawersMapping;
			NeverConfirmPermission = source.NeverConfirmPermission;
			DefaultCashFlowCategory = cache.GetServerEntityForIfNotNull<CashFlowCategory, Brarovo.Data.CashFlowCategory>(
				source.DefaultCashFlowCategory);
			PrepayCashFlowCategory = cache.GetServerEntityForIfNotNull<CashFlowCategory, Brarovo.Data.CashFlowCategory>(
				source.PrepayCashFlowCategory);
			// Guid.Empty stands for no background image and is used when BrarovoImage is null.
			BackgroundImageId = source.BrarovoImage?.ImageId ?? Guid.Empty;
			PrepayReturnAccount = cache.GetServerEntityFor<Account, Brarovo.Data.Account>(source.PrepayReturnAccount);
			FractionalProductAmountMode = source.FractionalProductAmountMode;
			ClosePersonalSessionWithOrdersForbidden = source.ClosePersonalSessionWithOrdersForbidden;
			InputRequisitesType = source.InputRequisitesType;
			// The property is named differently from its source: the value comes from
			// PrepayReturnInAnotherCafeSession.
			CanReturnPrepayInAnotherCafeSession = source.PrepayReturnInAnotherCafeSession;
			EditOrderIfFullPrepay = source.EditOrderIfFullPrepay;
			DisplayRelativeNumberOfModifiers = source.DisplayRelativeNumberOfModifiers;
			HideZeroMutexModifiers = source.HideZeroMutexModifiers;
			PrintVatInvoice = source.PrintVatInvoice;
			DoNotAuthorizeBillCancellation = source.DoNotAuthorizeBillCancellation;
			PreventOrderEditAfterBill = source.PreventOrderEditAfterBill;
			AllowChangePaymentTypeForPartialRefund = source.AllowChangePaymentTypeForPartialRefund;
			UseEan128 = source.UseEan128;
			UseForeignNameForMenuAndBills = source.UseForeignNameForMenuAndBills;
			DocumentSettings = new Documents.DocumentProcessingSettings(source.DocSettings);
			MinOpenPriceLimit = source.MinOpenPriceLimit;
			MaxOpenPriceLimit = source.MaxOpenPriceLimit;
			UseStopListForGroup = source.UseStopListForGroup;
			VatInvoiceNumberCounterResetPeriodType = source.VatInvoiceNumberCounterResetPeriodType;
		}

		/// <summary>
		/// Maps the persisted fill requirement to the service enumeration by comparing it by
		/// identity against the four known static instances, so only those exact objects match.
		/// </summary>
		static CashServer.Services.Data.OrderTypeFillRequirements ConvertOrderTypeFillRequirement(Brarovo.Data.OrderTypeFillRequirements requirement) {
			if (ReferenceEquals(requirement, Brarovo.Data.OrderTypeFillRequirements.NOT_REQUIRED)) {
				return CashServer.Services.Data.OrderTypeFillRequirements.NotRequired;
			}
			if (ReferenceEquals(requirement, Brarovo.Data.OrderTypeFillRequirements.FILL_ON_ORDER_CREATE)) {
				return CashServer.Services.Data.OrderTypeFillRequirements.FillOnOrderCreate;
			}
			if (ReferenceEquals(requirement, Brarovo.Data.OrderTypeFillRequirements.FILL_ON_SERVICE_PRINT)) {
				return CashServer.Services.Data.OrderTypeFillRequirements.FillOnServicePrint;
			}
			if (ReferenceEquals(requirement, Brarovo.Data.OrderTypeFillRequirements.FILL_ON_PRECHEQUE)) {
				return CashServer.Services.Data.OrderTypeFillRequirements.FillOnPrecheque;
			}
			// Any other value, including null or a distinct object equal in content to a known
			// one, is rejected with ArgumentOutOfRangeException, which propagates out of
			// ConvertFrom.
			throw new ArgumentOutOfRangeException(nameof(requirement), requirement, "Value not supported");
		}
	}
}
