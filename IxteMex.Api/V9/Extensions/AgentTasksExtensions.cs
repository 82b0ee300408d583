/*
 * Translates data between the Brarovo cash server model and the IxteMex API types, reached through
 * the IxteMexApiV9 extern alias so that same-named types from both sides can sit together.
 * ConvertToApi methods build API objects from server tasks, device settings, sales and enums, and
 * ConvertToBrarovo methods go the other way. Composite converters hand work down to smaller ones:
 * a cheque task converts its sales, and each sale converts its contractor, per-country data,
 * measuring unit and recursively nested fiscal tags. The class keeps no state. Null handling
 * varies by method: some throw ArgumentNullException, others return null, and others return an
 * empty result.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Device;
using IxteMexApiV9::IxteMex.Api.Data.Device.Results;
using IxteMexApiV9::IxteMex.Api.Data.Device.Settings;
using IxteMexApiV9::IxteMex.Api.Data.Device.Tasks;
using IxteMexApiV9::IxteMex.Api.Data.Print;
using ExternalCashRegisterSettings = Brarovo.Data.ExternalCashRegisterSettings;
using ExternalDeviceBooleanSetting = Brarovo.Data.ExternalDeviceBooleanSetting;
using ExternalDeviceCustomEnumSetting = Brarovo.Data.ExternalDeviceCustomEnumSetting;
using ExternalDeviceNumberSetting = Brarovo.Data.ExternalDeviceNumberSetting;
using ExternalDeviceSetting = Brarovo.Data.ExternalDeviceSetting;
using ExternalDeviceSettings = Brarovo.Data.ExternalDeviceSettings;
using ExternalDeviceStringSetting = Brarovo.Data.ExternalDeviceStringSetting;
using FfdDocumentType = IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.FfdDocumentType;
using IPrinterDriverParameters = Brarovo.CashServer.Services.Data.Device.IPrinterDriverParameters;
using ICashRegisterDriverParameters = Brarovo.CashServer.Services.Data.Device.ICashRegisterDriverParameters;
using UzChequeSaleData = Brarovo.Common.UzChequeSaleData;
using XmlElement = System.Xml.Linq.XElement;
using ChequeTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.ChequeTask;
using BillTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.BillTask;
using CashRegisterTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.CashRegisterTask;
using DirectIoTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.DirectIoTask;
using CheckFfd12MarkingTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.CheckFfd12MarkingTask;
using ChequeSale = Brarovo.Data.ChequeSale;
using Contractor = IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.Contractor;
using IdentifierCode = Brarovo.CashServer.Services.Data.Orders.IdentifierCode;
using CodeVerificationResult = Brarovo.CashServer.Services.Data.Orders.CodeVerificationResult;
using Ffd12FiscalVerificationResult = Brarovo.CashServer.Services.Data.Orders.Ffd12FiscalVerificationResult;
using FfdAgentType = Brarovo.Data.FfdAgentType;
using TaxationSystem = Brarovo.Data.TaxationSystem;
using Ffd12ChequeSaleData = Brarovo.Data.Ffd12ChequeSaleData;
using KzChequeSaleData = Brarovo.Data.KzChequeSaleData;
using UkraineChequeSaleData = Brarovo.Data.UkraineChequeSaleData;
using CorrectionReason = Brarovo.CashServer.Services.Data.AgentTasks.CorrectionReason;
using ChequeTransferType = Brarovo.Data.ChequeSale.ChequeTransferType;
using CashRegisterStatusField = Brarovo.Data.CashRegisterStatusField;
using EInvoiceType = Brarovo.CashServer.Services.Data.EInvoiceType;
using FiscalModuleWarningCode = Brarovo.Data.FiscalModuleWarningCode;
using FiscalModuleErrorCode = Brarovo.Data.FiscalModuleErrorCode;
using FiscalTag = Brarovo.Data.FiscalTag;

namespace IxteMex.Api.V9.Extensions
{
	// ReSharper disable once InconsistentNaming
	internal static class AgentTasksExtensions
	{
		/// <summary>
		/// Maps every status field through the single-field converter further down, keeping source
		/// order. A null collection throws instead of yielding an empty list, so callers must pass
		/// at least an empty collection.
		/// </summary>
		public static List<IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField> ConvertToApi(this IReadOnlyCollection<CashRegisterStatusField> statusFields)
		{
			if (statusFields != null)
			{
				return statusFields.Select(ConvertToApi).ToList();
			}

			throw new ArgumentNullException(nameof(statusFields));
		}

		/// <summary>
		/// Builds API device settings for the given device id. An ExternalCashRegisterSettings
		/// input produces the richer CashRegisterSettings subtype, which carries font width, OFD
		/// protocol version, payment types and tax items. Any other settings object produces a
		/// plain DeviceSettings that holds only the shared fields filled by
		/// FillApiExternalDeviceSettings.
		/// </summary>
		public static DeviceSettings ConvertToApi(this Brarovo.Data.DeviceSettings settings, Guid deviceId)
		{
			if (settings == null)
			{
				throw new ArgumentNullException(nameof(settings));
			}

			{
				// The extra braces limit s to this block. The as-cast yields null for other
				// settings types, and control then falls through to the plain branch.
				var s = settings as ExternalCashRegisterSettings;
				if (s != null)
				{
					var apiSettings = new CashRegisterSettings();
					// Shared fields are filled first, and the cash-register properties are then
					// set on the same object.
					FillApiExternalDeviceSettings(apiSettings, s, deviceId);

					// The null-conditional call leaves the property null when the source setting
					// is absent. The explicit casts expect the generic setting converter to return
					// the number and custom-enum subtypes here; a different subtype raises
					// InvalidCastException.
					apiSettings.Font0Width = (DeviceNumberSetting)s.Font0Width?.ConvertToApi();
					apiSettings.OfdProtocolVersion = (DeviceCustomEnumSetting)s.OfdProtocolVersion?.ConvertToApi();

					// Each fiscal register payment item becomes one API payment type that carries
					// only its id and name, in source order.
					apiSettings.FiscalRegisterPaymentTypes = s.FiscalRegisterPaymentItems.Select(paymentItem => new FiscalRegisterPaymentType
					{
						Id = paymentItem.PaymentId,
						Name = paymentItem.PaymentName
					}).ToList();

					// Tax items are copied field by field into the API result type through its
					// positional constructor, in source order.
					apiSettings.FiscalRegisterTaxItems = s.FiscalRegisterTaxItems
						.Select(taxItem => new IxteMexApiV9::IxteMex.Api.Data.Device.Results.FiscalRegisterTaxItem(taxItem.TaxId, taxItem.IsTaxable, taxItem.IsCalculated, taxItem.TaxPercent, taxItem.TaxName)).ToList();

					return apiSettings;
				}
			}

			// Fallback for every settings object that is not an ExternalCashRegisterSettings.
			var result = new DeviceSettings();
			FillApiExternalDeviceSettings(result, settings, deviceId);
			return result;
		}

		/// <summary>
		/// Copies the fields shared by all device settings onto an API object that already exists.
		/// Device id, autorun flag and friendly name are always set. Factory code, description and
		/// the list of individual settings are set only when the source is an
		/// ExternalDeviceSettings; otherwise they keep whatever the API object already held.
		/// </summary>
		private static void FillApiExternalDeviceSettings(DeviceSettings apiSettings, Brarovo.Data.DeviceSettings settings, Guid deviceId)
		{
			if (apiSettings == null)
			{
				throw new ArgumentNullException(nameof(apiSettings));
			}

			if (settings == null)
			{
				throw new ArgumentNullException(nameof(settings));
			}

			apiSettings.DeviceId = deviceId;
			apiSettings.Autorun = settings.Autorun;
			apiSettings.FriendlyName = settings.FriendlyName;

			var s = settings as ExternalDeviceSettings;
			if (s != null)
			{
				// A missing factory code or description becomes an empty string, so the API object
				// never receives null for these two fields.
				apiSettings.FactoryCode = s.FactoryCode ?? string.Empty;
				apiSettings.Description = s.Description ?? string.Empty;
				// Each setting goes through the pattern-matching converter below. Setting subtypes
				// that converter does not recognise come back as null entries in this list and are
				// not dropped.
				apiSettings.Settings = s.Settings.Select(ConvertToApi).ToList();
			}
		}

		/// <summary>
		/// Chooses the API setting subtype by the runtime type of the source setting. Null throws
		/// ArgumentNullException, and an instance that matches none of the four typed cases returns
		/// null.
		/// </summary>
		internal static DeviceSetting ConvertToApi(this ExternalDeviceSetting setting)
		{
			switch (setting)
			{
				case null:                                 throw new ArgumentNullException(nameof(setting));
				case ExternalDeviceBooleanSetting s:       return new DeviceBooleanSetting {Name = s.Name, Value = s.Value, Label = s.Label};
				// Custom enum values are rebuilt one by one, keeping name, label and the default
				// flag, so the API list has the same order as the source.
				case ExternalDeviceCustomEnumSetting s:    return new DeviceCustomEnumSetting {Name = s.Name, Label = s.Label, IsList = s.IsList, Values = s.Values.Select(v => new DeviceCustomEnumSettingValue {Name = v.Name, Label = v.Label, IsDefault = v.IsDefault}).ToList()};
				// Number settings also carry their minimum and maximum, plus a SettingKind
				// converted through its own ConvertToApi extension.
				case ExternalDeviceNumberSetting s:        return new DeviceNumberSetting {Name = s.Name, Label = s.Label, Value = s.Value, MaxValue = s.MaxValue, MinValue = s.MinValue, SettingKind = s.SettingKind.ConvertToApi()};
				// AllowedValues is always a new empty list; nothing from the source is copied into
				// it.
				case ExternalDeviceStringSetting s:        return new DeviceStringSetting {Name = s.Name, Label = s.Label, Value = s.Value, MaxLength = s.MaxLength, AllowedValues = new List<string>() };
				default: return null;
			}
		}
		
		/// <summary>
		/// Converts a contractor. The agent type is mapped by the string-based FfdAgentType
		/// converter further down, and any value that converter cannot map, including a null agent
		/// type, falls back to Commissioner. For example, an agent type holding "ATTORNEY" gives
		/// Attorney, while an unlisted string gives Commissioner.
		/// </summary>
		internal static Contractor ConvertToApi(this Brarovo.Common.Contractor task)
		{
			if (task == null)
			{
				throw new ArgumentNullException(nameof(task));
			}

			// Name, taxpayer id and phone number are passed through unchanged.
			return new Contractor(
				task.Name,
				task.TaxpayerId,
				task.PhoneNumber,
				ConvertToApi(task.FfdAgentType) ?? IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.FfdAgentType.Commissioner);
		}

		/// <summary>
		/// Copies the six marking fields one to one. Numerator and denominator are passed
		/// unchanged, not reduced or checked, and the reverse converter reads the same six fields
		/// back.
		/// </summary>
		internal static IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.Ffd12ChequeSaleData ConvertToApi(this Ffd12ChequeSaleData task)
		{
			if (task == null)
			{
				throw new ArgumentNullException(nameof(task));
			}

			return new IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.Ffd12ChequeSaleData(
				task.MarkingCode,
				task.Status,
				task.IsFractionalAmount,
				task.AmountNumerator,
				task.AmountDenominator,
				task.Unit);
		}

		/// <summary>
		/// Only the unit is carried across for this sale data.
		/// </summary>
		internal static IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.KzChequeSaleData ConvertToApi(this KzChequeSaleData source)
		{
			if (source == null)
			{
				throw new ArgumentNullException(nameof(source));
			}

			return new IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.KzChequeSaleData(source.Unit);
		}

		/// <summary>
		/// A null list of marking codes becomes an empty list. ToList always gives the API object a
		/// new list, not the source's own instance. The container barcode is passed as is.
		/// </summary>
		internal static IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.UkraineChequeSaleData ConvertToApi(this UkraineChequeSaleData source)
		{
			if (source == null)
			{
				throw new ArgumentNullException(nameof(source));
			}

			return new IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.UkraineChequeSaleData((source.MarkingCodes ?? new List<string>()).ToList(), source.ContainerBarcode);
		}

		/// <summary>
		/// Only the fiscal code is carried across.
		/// </summary>
		internal static IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.UzChequeSaleData ConvertToApi(this UzChequeSaleData source)
		{
			if (source == null)
			{
				throw new ArgumentNullException(nameof(source));
			}

			return new IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.UzChequeSaleData(source.FiscalCode);
		}

		/// <summary>
		/// Wraps each before-cheque and after-cheque markup string in its own print Document,
		/// keeping order, and passes the past order id and number unchanged. The reverse converter
		/// unwraps Markup again, so a round trip returns the same strings.
		/// </summary>
		public static IxteMexApiV9::IxteMex.Api.Data.Device.CashRegisterChequeExtensions ConvertToApi(this Brarovo.CashServer.Services.Data.CashRegisterChequeExtensions extensions)
		{
			if (extensions == null)
			{
				throw new ArgumentNullException(nameof(extensions));
			}

			// Both markup sequences must be non-null, because Select is called on them directly.
			return new IxteMexApiV9::IxteMex.Api.Data.Device.CashRegisterChequeExtensions(extensions.BeforeCheque.Select(markup => new IxteMexApiV9::IxteMex.Api.Data.Print.Document { Markup = markup }).ToList(), extensions.AfterCheque.Select(markup => new IxteMexApiV9::IxteMex.Api.Data.Print.Document { Markup = markup }).ToList(), extensions.PastOrderId, extensions.PastOrderNumber);
		}

		/// <summary>
		/// Maps the four server document types to API cheque types. Any other value returns null,
		/// and callers decide what to do with that.
		/// </summary>
		public static FfdDocumentType? ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.FfdDocumentType type)
		{
			switch (type)
			{
				case Brarovo.CashServer.Services.Data.AgentTasks.FfdDocumentType.Sale:      return FfdDocumentType.Cheque;
				case Brarovo.CashServer.Services.Data.AgentTasks.FfdDocumentType.SaleRefund: return FfdDocumentType.ReturnCheque;
				case Brarovo.CashServer.Services.Data.AgentTasks.FfdDocumentType.Buy: return FfdDocumentType.BuyCheque;
				case Brarovo.CashServer.Services.Data.AgentTasks.FfdDocumentType.BuyRefund: return FfdDocumentType.ReturnBuyCheque;
			}
			return null;
		}

		/// <summary>
		/// Resolves the server document type for a cheque task. An explicit API type wins when it
		/// is one of the four mapped values; otherwise the type is derived from the task's refund
		/// and buy flags. For example, a null type with IsRefund true and IsBuy false yields
		/// SaleRefund, both flags true yield BuyRefund, and both flags false yield Sale.
		/// </summary>
		public static Brarovo.CashServer.Services.Data.AgentTasks.FfdDocumentType ConvertToBrarovo(this FfdDocumentType? type, IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.ChequeTask task)
		{
			if (type.HasValue)
			{
				switch (type.Value)
				{
					case FfdDocumentType.Cheque     : return Brarovo.CashServer.Services.Data.AgentTasks.FfdDocumentType.Sale;
					case FfdDocumentType.ReturnCheque: return Brarovo.CashServer.Services.Data.AgentTasks.FfdDocumentType.SaleRefund;
					case FfdDocumentType.BuyCheque  : return Brarovo.CashServer.Services.Data.AgentTasks.FfdDocumentType.Buy;
					case FfdDocumentType.ReturnBuyCheque: return Brarovo.CashServer.Services.Data.AgentTasks.FfdDocumentType.BuyRefund;
				}
			}

			// Reached when type is null or holds a value outside the four cases. The task's flags
			// are read here, so task must be non-null on this path.
			if (task.IsRefund)
			{
				return task.IsBuy ? Brarovo.CashServer.Services.Data.AgentTasks.FfdDocumentType.BuyRefund : Brarovo.CashServer.Services.Data.AgentTasks.FfdDocumentType.SaleRefund;
			}
			
			return task.IsBuy ? Brarovo.CashServer.Services.Data.AgentTasks.FfdDocumentType.Buy : Brarovo.CashServer.Services.Data.AgentTasks.FfdDocumentType.Sale;
		}

		/// <summary>
		/// Reverse of the extensions converter above. The argument and both document lists are
		/// dereferenced directly, so they must be non-null.
		/// </summary>
		public static Brarovo.CashServer.Services.Data.CashRegisterChequeExtensions ConvertToBrarovo(this IxteMexApiV9::IxteMex.Api.Data.Device.CashRegisterChequeExtensions chequeExtensions)
		{
			return new Brarovo.CashServer.Services.Data.CashRegisterChequeExtensions(
				chequeExtensions.BeforeCheque.Select(d => d.Markup),
				chequeExtensions.AfterCheque.Select(d => d.Markup),
				chequeExtensions.PastOrderId,
				chequeExtensions.PastOrderNumber);
		}

		/// <summary>
		/// Converts one sale for sending. Null input and comment lines both return null, so comment
		/// rows never reach the API; the list overload below relies on this to filter them out.
		/// </summary>
		public static IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.ChequeSale ConvertToApi(this ChequeSale sale)
		{
			if (sale == null || sale.IsComment)
			{
				return null;
			}

			// The positional constructor takes the core price, amount, discount and tax figures
			// together with the transfer type. The transfer type conversion throws
			// ArgumentOutOfRangeException for unmapped values, and that aborts the whole sale.
			return new IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.ChequeSale(sale.Name, sale.Code, sale.Price, sale.Amount, sale.GuestName, sale.Section, sale.Nds, sale.DiscountSum, sale.IncreaseSum, sale.Sum, sale.TaxId, sale.TransferType.ConvertToApi())
			{
				// Optional sub-objects use null-conditional calls, so an absent contractor,
				// country-specific data or measuring unit stays null. FiscalTags goes through the
				// list converter, which returns null for a null list, and OrderItemIds is copied
				// into a new list when present.
				IsTaxable             = sale.IsTaxable,
				Comment               = sale.Comment,
				CommodityCode         = sale.CommodityCode,
				CommodityMark         = sale.CommodityMark,
				Discount              = sale.Discount,
				Increase              = sale.Increase,
				ItemCategory          = sale.ItemCategory,
				Contractor            = sale.Contractor?.ConvertToApi(),
				GtinCode              = sale.GtinCode,
				ProductId             = sale.ProductId,
				TaricCode             = sale.TaricCode,
				Ffd12                 = sale.Ffd12?.ConvertToApi(),
				KzChequeSaleData      = sale.KzChequeSaleData?.ConvertToApi(),
				UkraineChequeSaleData = sale.UkraineChequeSaleData?.ConvertToApi(),
				UzChequeSaleData      = sale.UzChequeSaleData?.ConvertToApi(),
				IsCalculated          = sale.IsCalculated,
				IsSplitVat            = sale.IsSplitVat,
				MeasuringUnit         = sale.MeasuringUnit?.ConvertToApi(),
				FiscalTags            = ConvertToApi(sale.FiscalTags),
				OrderItemIds          = sale.OrderItemIds?.ToList()
			};
		}

		/// <summary>
		/// Converts sales in order and drops every null result, which means comment lines and null
		/// entries. For example, three sales of which one is a comment give a list of two.
		/// </summary>
		public static List<IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.ChequeSale> ConvertToApi(this List<Brarovo.Data.ChequeSale> sales)
		{
			return sales.Select(ConvertToApi).Where(sale => sale != null).ToList();
		}

		/// <summary>
		/// Null input gives an empty list, not null. Every element goes through the single-sale
		/// converter, which throws on a null element.
		/// </summary>
		public static List<Brarovo.Data.ChequeSale> ConvertToBrarovo(this List<IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.ChequeSale> sales)
		{
			return sales?.Select(ConvertToBrarovo).ToList() ?? new List<Brarovo.Data.ChequeSale>();
		}

		/// <summary>
		/// Returns null for a null list, keeping absence distinct from an empty list. A null
		/// element reaches the single-tag converter and throws ArgumentNullException.
		/// </summary>
		public static List<IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.FiscalTag> ConvertToApi(this List<FiscalTag> fiscalTags)
		{
			if (fiscalTags == null)
				return null;
			
			return fiscalTags.Select(ConvertToApi).ToList();
		}

		/// <summary>
		/// Same null contract as the list converter above, in the other direction.
		/// </summary>
		public static List<FiscalTag> ConvertToBrarovo(this List<IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.FiscalTag> fiscalTags)
		{
			if (fiscalTags == null)
				return null;
			
			return fiscalTags.Select(ConvertToBrarovo).ToList();
		}

		/// <summary>
		/// Builds the server cheque task from an API task for the given device. Payments and sales
		/// are converted first. The result is then created with id, refund, cancellation, cash
		/// payment and order id, scalar fields are copied one by one, and finally the converted
		/// collections are appended to the result's own lists.
		/// </summary>
		public static Brarovo.Data.ChequeTask ConvertToBrarovo(this IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.ChequeTask task, Guid deviceId)
		{
			if (task == null)
			{
				throw new ArgumentNullException(nameof(task));
			}

			// Cash payments are converted into the same ChequeCardPayment type used for card
			// payments. A null list leaves this list empty.
			var cashPayments = new List<Brarovo.Data.ChequeCardPayment>();
			if (task.CashPayments != null)
			{
				cashPayments.AddRange(task.CashPayments
				                          .Select(el => new Brarovo.Data.ChequeCardPayment(el.Name, el.Sum, el.Comment) {PaymentRegisterId = el.PaymentRegisterId, IsDefaultNonCash = el.IsDefaultNonCash}));
			}

			var cardPayments = new List<Brarovo.Data.ChequeCardPayment>();
			if (task.CardPayments != null)
			{
				cardPayments.AddRange(task.CardPayments.Select(el => new Brarovo.Data.ChequeCardPayment(el.Name, el.Sum, el.Comment) {PaymentRegisterId = el.PaymentRegisterId, IsDefaultNonCash = el.IsDefaultNonCash} ));
			}

			// A null sales list yields no sales; a null sale inside the list throws.
			var sales = ConvertToBrarovo(task.Sales);

			// When the API task has no id, Guid.NewGuid is used, so each conversion of such a task
			// produces a different id. The third constructor argument is always null here.
			var result = new Brarovo.Data.ChequeTask(task.Id ?? Guid.NewGuid(), deviceId, null, task.IsRefund, task.IsCancellation, task.CashPayment, task.OrderId)
			{
				CashPayment = task.CashPayment,
				SettlementAddress = task.SettlementAddress,
				SettlementPlace = task.SettlementPlace
			};

			// Storno mirrors the refund flag.
			result.Storno = task.IsRefund;
			result.IsCancellation = task.IsCancellation;
			result.CancellingSaleNumber = task.CancellingSaleNumber;
			result.Discount = task.DiscountPercent;
			result.Increase = task.IncreasePercent;
			result.ResultSum = task.ResultSum;
			result.DiscountSum = task.DiscountSum;
			result.IncreaseSum = task.IncreaseSum;
			result.OrderNum = task.OrderNum;
			result.TableNum = task.TableNum;
			result.PrintNds = task.PrintVat;
			result.PrintArticle    = task.PrintArticle;
			// The text blocks are stored in their string form.
			result.TextAfterChequeString  = task.TextAfterCheque.ToString();
			result.TextBeforeChequeString = task.TextBeforeCheque.ToString();
			result.CashierName     = task.CashierName;
			// A missing cashier id becomes Guid.Empty instead of staying null.
			result.CashierId       = task.CashierId ?? Guid.Empty;
			result.CashierTaxpayerId = task.CashierTaxpayerId;

			// The prepay flag is derived, not copied: any prepayment id marks the cheque as
			// prepaid. For example, two ids give true and an empty list gives false. The list must
			// be non-null, since Count is read directly.
			result.IsPrepay = task.PrepaymentIds.Count != 0;
			result.PrepaymentSum = task.PrepaymentSum;

			result.RoundSum                = task.RoundSum;
			result.BillNumber              = task.BillNumber;
			result.OperationTime           = task.OperationTime;
			result.IsOfdElectronicChequeOnly = task.IsOfdElectronicChequeOnly;
			result.OfdPhoneNumber          = task.OfdPhoneNumber;
			result.OfdEmail                = task.OfdEmail;
			result.IsInternetPayment       = task.IsInternetPayment;

			// Taxation system goes through the nullable converter, so a null or unlisted API value
			// becomes a null server value.
			result.TaxationSystem          = ConvertToBrarovo(task.TaxationSystem);
			result.AdditionalChequeAttribute = task.AdditionalChequeAttribute;
			// Uses the fallback logic of the document-type converter, which needs the task itself
			// to read its refund and buy flags.
			result.DocumentType            = task.DocumentType.ConvertToBrarovo(task);

			// Collections are appended with AddRange to lists the result already holds, not
			// assigned, so these four list properties must already be non-null on the new
			// ChequeTask.
			result.Sales.AddRange(sales);
			result.CashPayments.AddRange(cashPayments);
			result.CardPayments.AddRange(cardPayments);
			result.PrepaymentIds.AddRange(task.PrepaymentIds);

			return result;
		}

		#region Task

		/// <summary>
		/// Reverse of the contractor converter. An API agent type that is null or unlisted gives
		/// the server's COMMISSIONER value.
		/// </summary>
		private static Brarovo.Common.Contractor ConvertToBrarovo(this IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.Contractor task)
		{
			if (task == null)
			{
				throw new ArgumentNullException(nameof(task));
			}

			return new Brarovo.Common.Contractor(
				task.Name,
				task.TaxpayerId,
				task.PhoneNumber,
				ConvertToBrarovo(task.AgentType) ?? FfdAgentType.COMMISSIONER);
		}


		/// <summary>
		/// Copies the same six marking fields back to the server type, unchanged.
		/// </summary>
		internal static Ffd12ChequeSaleData ConvertToBrarovo(this IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.Ffd12ChequeSaleData ffd12)
		{
			if (ffd12 == null)
			{
				throw new ArgumentNullException(nameof(ffd12));
			}

			return new Ffd12ChequeSaleData(
				ffd12.MarkingCode,
				ffd12.Status,
				ffd12.IsFractionalAmount,
				ffd12.AmountNumerator,
				ffd12.AmountDenominator,
				ffd12.Unit);
		}

		/// <summary>
		/// Carries only the unit back.
		/// </summary>
		internal static KzChequeSaleData ConvertToBrarovo(this IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.KzChequeSaleData source)
		{
			if (source == null)
			{
				throw new ArgumentNullException(nameof(source));
			}

			return new KzChequeSaleData(source.Unit);
		}

		/// <summary>
		/// Mirrors the API-side converter: null marking codes become an empty new list, and a
		/// non-null list is copied into a new one.
		/// </summary>
		internal static UkraineChequeSaleData ConvertToBrarovo(this IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.UkraineChequeSaleData source)
		{
			if (source == null)
			{
				throw new ArgumentNullException(nameof(source));
			}

			return new UkraineChequeSaleData((source.MarkingCodes ?? new List<string>()).ToList(), source.ContainerBarcode);
		}

		/// <summary>
		/// Carries only the fiscal code back.
		/// </summary>
		internal static UzChequeSaleData ConvertToBrarovo(this IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.UzChequeSaleData source)
		{
			if (source == null)
			{
				throw new ArgumentNullException(nameof(source));
			}

			return new UzChequeSaleData(source.FiscalCode);
		}

		/// <summary>
		/// Converts a status request. The requested fields go through the collection converter at
		/// the top of the class, which throws when StatusFields is null.
		/// </summary>
		internal static GetCashRegisterStatusTask ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.GetCashRegisterStatusTask task)
		{
			if (task == null)
			{
				throw new ArgumentNullException(nameof(task));
			}

			return new GetCashRegisterStatusTask(task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId)
			{
				StatusFields = ConvertToApi(task.StatusFields)
			};
		}

		/// <summary>
		/// Each device setting is converted with the ConvertToApi overload that matches its element
		/// type. Settings must be non-null, because Select is called on it directly.
		/// </summary>
		internal static ConfigureDeviceSettingsTask ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.ConfigureDeviceSettingsTask task)
		{
			if (task == null)
			{
				throw new ArgumentNullException(nameof(task));
			}

			return new ConfigureDeviceSettingsTask(task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId)
			{
				Settings = task.Settings.Select(ConvertToApi).ToList()
			};
		}

		/// <summary>
		/// Parameters become a dictionary keyed by name. A null parameter list gives a null
		/// dictionary, and two parameters with the same name make ToDictionary throw
		/// ArgumentException.
		/// </summary>
		public static IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.DirectIoTask ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.DirectIoTask task)
		{
			if (task == null)
			{
				throw new ArgumentNullException(nameof(task));
			}

			return new IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.DirectIoTask(
				task.CommandCode,
				task.Parameters?.ToDictionary(item => item.Name, item => item.Value),
				task.Id,
				task.CashierName,
				task.CashierId,
				task.CashierTaxpayerId);
		}

		/// <summary>
		/// Rebuilds the server direct I/O message for a device. Each dictionary entry becomes a
		/// ParameterExecute in the dictionary's enumeration order, a null dictionary gives a null
		/// parameter list, and a missing cashier id becomes Guid.Empty.
		/// </summary>
		public static Brarovo.CashServer.Services.Data.FrontAgentMessages.DirectIoTask ConvertToBrarovo(this IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.DirectIoTask task, Guid deviceId)
		{
			if (task == null)
			{
				throw new ArgumentNullException(nameof(task));
			}

			return new DirectIoTask(deviceId, null,
				new Brarovo.Data.CommandExecute(task.CommandCode) { Parameters = task.Parameters?.Select(item => new Brarovo.Data.ParameterExecute(item.Key, item.Value)).ToList() })
			{
				CashierName = task.CashierName,
				CashierId = task.CashierId ?? Guid.Empty,
				CashierTaxpayerId = task.CashierTaxpayerId
			};
		}

		/// <summary>
		/// Wraps the converted sale in a marking-check message for the device. A null ChequeSale on
		/// the API task throws from the sale converter.
		/// </summary>
		public static Brarovo.CashServer.Services.Data.FrontAgentMessages.CheckFfd12MarkingTask ConvertToBrarovo(this IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CheckFfd12MarkingTask task, Guid deviceId)
		{
			if (task == null)
			{
				throw new ArgumentNullException(nameof(task));
			}

			return new CheckFfd12MarkingTask(deviceId, null, ConvertToBrarovo(task.ChequeSale))
			{
				CashierName = task.CashierName,
				CashierId = task.CashierId ?? Guid.Empty,
				CashierTaxpayerId = task.CashierTaxpayerId
			};
		}

		/// <summary>
		/// Creates the cash-register parameter subtype and fills its capability flags when the
		/// source implements ICashRegisterDriverParameters; otherwise it creates a plain printer
		/// parameter object. In both cases page geometry, margins, font widths and printing
		/// capabilities are copied afterwards onto the same result.
		/// </summary>
		public static PrinterDriverParameters ConvertToApi(this IPrinterDriverParameters parameters)
		{
			PrinterDriverParameters result;
			
			if (parameters is ICashRegisterDriverParameters cashRegisterParameters)
			{
				result = new CashRegisterDriverParameters
				{
					CanPrintText = cashRegisterParameters.CanPrintText,
					ZeroCashOnClose = cashRegisterParameters.ZeroCashOnClose,
					IsCancellationSupported = cashRegisterParameters.IsCancellationSupported,
					IsBillTaskSupported = cashRegisterParameters.IsBillTaskSupported,
					NeedToCheckBillNumber = cashRegisterParameters.NeedToCheckBillNumber,
					IsRegisterStatusSupported = cashRegisterParameters.IsRegisterStatusSupported,
					PrintNonFiscalPrepayCheque = cashRegisterParameters.PrintNonFiscalPrepayCheque,
					PrintDatailedChequeWithPrepay = cashRegisterParameters.PrintDetailedChequeWithPrepay,
					IsCustomDuplicateCheckSupported = cashRegisterParameters.IsCustomDuplicateCheckSupported,
					IsBuyChequeSupported = cashRegisterParameters.IsBuyChequeSupported,
					IsMultipleMarkingCodesPerUnitSupported = cashRegisterParameters.IsMultipleMarkingCodesPerUnitSupported
				};
			}
			else
			{
				result = new PrinterDriverParameters();
			}

			// Shared printer fields, set on whichever subtype was created above.
			result.Font0Width = parameters.Font0Width;
			result.Font1Width = parameters.Font1Width;
			result.Font2Width = parameters.Font2Width;
			result.PageWidth = parameters.PageWidth;
			result.PageHeight = parameters.PageHeight;
			result.Dpi = parameters.Dpi;
			result.MarginLeft = parameters.MarginLeft;
			result.MarginRight = parameters.MarginRight;
			result.MarginTop = parameters.MarginTop;
			result.MarginBottom = parameters.MarginBottom;

			result.CanUseFontSizes = parameters.CanUseFontSizes;
			result.CanPrintBarcode = parameters.CanPrintBarCode;
			result.CanPrintLogo = parameters.CanPrintLogo;
			result.CanPrintQRCode = parameters.CanPrintQRCode;
			result.CanPrintImage = parameters.CanPrintImage;

			return result;
		}

		/// <summary>
		/// Both measuring-unit converters dereference source directly. The sale converters
		/// therefore call them only behind a null check or a null-conditional call.
		/// </summary>
		internal static Brarovo.Data.MeasuringUnitInfo ConvertToBrarovo(this IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.MeasuringUnitInfo source) => new Brarovo.Data.MeasuringUnitInfo(source.FullName, source.Name, source.Code);
		internal static IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.MeasuringUnitInfo ConvertToApi(this Brarovo.Data.MeasuringUnitInfo source) => new IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.MeasuringUnitInfo(source.FullName, source.Name, source.Code);

		/// <summary>
		/// Converts a correction task. Tax items are rebuilt first, then the result is created from
		/// address, place and cashier data, and the remaining sums, date, number and enum
		/// attributes are set on it.
		/// </summary>
		public static Ffd10CorrectionTask ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.Ffd10CorrectionTask task)
		{
			if (task == null)
			{
				throw new ArgumentNullException(nameof(task));
			}

			var taxItems = new List<CashRegisterVatData>();
			// A null NdsSum gives an empty VatSum list. Each entry keeps its tax identity together
			// with the optional tax amount and taxable sum and their presence flags.
			if (task.NdsSum != null)
			{
				taxItems.AddRange(task.NdsSum.Select(el => new CashRegisterVatData(el.TaxId, el.IsTaxable, el.IsCalculated, el.TaxPercent, el.TaxName)
				{
					HaveTaxAmount = el.HaveTaxAmount,
					TaxAmount = el.TaxAmount,
					HaveTaxableSum = el.HaveTaxableSum,
					TaxableSum = el.TaxableSum
				} ));
			}

			var result = new Ffd10CorrectionTask(task.SettlementAddress, task.SettlementPlace, task.Id, task.CashierName,
			                                     task.CashierId, task.CashierTaxpayerId);
			// Value requires the document type to be one of the four mapped ones. For any other
			// value the mapper returns null, and Value then throws InvalidOperationException.
			result.DocumentType = task.DocumentType.ConvertToApi().Value;
			// Correction reasons outside the two mapped values throw ArgumentOutOfRangeException.
			result.CorrectionReason = task.CorrectionReason.ConvertToApi();
			result.CashSum = task.CashSum;
			result.NonCashSum = task.NonCashSum;
			result.PrepaymentSum = task.PrepaymentSum;
			result.CreditSum = task.CreditSum;
			result.ConsiderationSum = task.ConsiderationSum;
			result.DocumentDateTime = task.DocumentDateTime;
			result.DocumentNumber = task.DocumentNumber;
			// A null or unlisted taxation system becomes null here.
			result.TaxationSystem = task.TaxationSystem.ConvertToApi();
			result.VatSum = taxItems;

			return result;
		}

		/// <summary>
		/// Converts an API sale into the server sale. Collections are normalised before
		/// construction: missing fiscal tags, identifier codes and order item ids become empty
		/// lists, so the server sale never holds null for them. Optional sub-objects stay null when
		/// absent.
		/// </summary>
		public static ChequeSale ConvertToBrarovo(this IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.ChequeSale task)
		{
			if (task == null)
			{
				throw new ArgumentNullException(nameof(task));
			}

			// Null tags inside the list are kept as null entries and are not dropped. For example,
			// [A, null] gives [A', null].
			var fiscalTags       = task.FiscalTags?.Select(i => { return i == null ? null : ConvertToBrarovo(i); }).ToList() ?? new List<FiscalTag>();
			// Codes is a list of lists. A null outer list gives an empty list, a null inner list
			// gives an empty inner list, and a null code inside an inner list throws from the
			// identifier code converter.
			var codes            = task.Codes?.Select(i => i?.Select(j => ConvertToBrarovo(j)).ToList() ?? new List<Brarovo.Data.ChequeSaleIdentifierCode>()).ToList() ?? new List<List<Brarovo.Data.ChequeSaleIdentifierCode>>();
			var orderItemIds     = task.OrderItemIds?.ToList() ?? new List<Guid>();

			// The transfer type conversion throws for unlisted values, so an unknown API transfer
			// type aborts the whole sale conversion.
			return new ChequeSale(task.Name, task.Price, task.Amount, task.Section, task.Vat, task.DiscountSum, task.IncreaseSum, task.Sum)
			{
				Code                  = task.Code,
				GuestName             = task.GuestName,
				IsTaxable             = task.IsTaxable,
				Comment               = task.Comment,
				TaxId                 = task.TaxId,
				CommodityCode         = task.CommodityCode,
				CommodityMark         = task.CommodityMark,
				Discount              = task.Discount,
				Increase              = task.Increase,
				TransferType          = task.TransferType.ConvertToBrarovo(),
				ItemCategory          = task.ItemCategory,
				Contractor            = task.Contractor != null ? task.Contractor.ConvertToBrarovo() : null,
				GtinCode              = task.GtinCode,
				ProductId             = task.ProductId,
				TaricCode             = task.TaricCode,
				Ffd12                 = task.Ffd12 != null ? task.Ffd12.ConvertToBrarovo() : null,
				KzChequeSaleData      = task.KzChequeSaleData != null ? task.KzChequeSaleData.ConvertToBrarovo() : null,
				UkraineChequeSaleData = task.UkraineChequeSaleData != null ? task.UkraineChequeSaleData.ConvertToBrarovo() : null,
				UzChequeSaleData      = task.UzChequeSaleData != null ? task.UzChequeSaleData.ConvertToBrarovo() : null,
				IsCalculated          = task.IsCalculated,
				IsSplitVat            = task.IsSplitVat,
				MeasuringUnit         = task.MeasuringUnit != null ? task.MeasuringUnit.ConvertToBrarovo() : null,
				FiscalTags            = fiscalTags,
				Codes                 = codes,
				OrderItemIds          = orderItemIds
			};
		}

		#endregion

		#region Orders

		/// <summary>
		/// Copies id and code into a new server identifier code; null input throws.
		/// </summary>
		public static Brarovo.Data.ChequeSaleIdentifierCode ConvertToBrarovo(this IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.ChequeSaleIdentifierCode task)
		{
			if (task == null)
			{
				throw new ArgumentNullException(nameof(task));
			}

			return new Brarovo.Data.ChequeSaleIdentifierCode {Id = task.Id, Code = task.Code};
		}

		/// <summary>
		/// Converts a fiscal tag and, recursively, its whole child tree. Null children stay null at
		/// the same positions, and a null ChildTags becomes an empty list, so the API tag always
		/// has a child list.
		/// </summary>
		public static IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.FiscalTag ConvertToApi(this FiscalTag task)
		{
			if (task == null)
			{
				throw new ArgumentNullException(nameof(task));
			}

			var childTags = task.ChildTags?.Select(i =>
			{
				// Checked here because calling the converter itself with null would throw.
				if (i is null)
				{
					return null;
				}

				return ConvertToApi(i);
			}).ToList() ?? new List<IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.FiscalTag>();
			return new IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.FiscalTag{ Code = task.Code, Value = task.Value, ChildTags = childTags };
		}

		/// <summary>
		/// Mirror of the recursive converter above. Recursion depth follows the depth of the input
		/// tree.
		/// </summary>
		public static FiscalTag ConvertToBrarovo(this IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.FiscalTag task)
		{
			if (task == null)
			{
				throw new ArgumentNullException(nameof(task));
			}

			var childTags = task.ChildTags?.Select(i =>
			{
				if (i is null)
				{
					return null;
				}

				return ConvertToBrarovo(i);
			}).ToList() ?? new List<FiscalTag>();
			return new FiscalTag {Code = task.Code, Value = task.Value, ChildTags = childTags };
		}

		/// <summary>
		/// Passes the display time limit and the four corner texts unchanged.
		/// </summary>
		public static CustomerDisplayTextTask ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.CustomerDisplayTextTask task)
		{
			if (task == null)
			{
				throw new ArgumentNullException(nameof(task));
			}

			return new CustomerDisplayTextTask(
				task.MaxShowTimeMillis,
				task.TopLeft,
				task.TopRight,
				task.BottomLeft,
				task.BottomRight);
		}

		/// <summary>
		/// Only the tape-printing flag is specific to this task. Id and cashier data are passed the
		/// same way as in the other task converters that take them.
		/// </summary>
		public static ZReportTask ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.ZReportTask task)
		{
			if (task == null)
			{
				throw new ArgumentNullException(nameof(task));
			}

			return new ZReportTask(
				task.PrintCashRegisterTape,
				task.Id,
				task.CashierName,
				task.CashierId,
				task.CashierTaxpayerId);
		}

		/// <summary>
		/// Carries only the id and cashier data.
		/// </summary>
		public static XReportTask ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.XReportTask task)
		{
			if (task == null)
			{
				throw new ArgumentNullException(nameof(task));
			}

			return new XReportTask(
				task.Id,
				task.CashierName,
				task.CashierId,
				task.CashierTaxpayerId);
		}

		/// <summary>
		/// Carries only the id and cashier data.
		/// </summary>
		public static OpenSessionTask ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.OpenSessionTask task)
		{
			if (task == null)
			{
				throw new ArgumentNullException(nameof(task));
			}

			return new OpenSessionTask(
				task.Id,
				task.CashierName,
				task.CashierId,
				task.CashierTaxpayerId);
		}

		/// <summary>
		/// The document string becomes the Markup of a new print Document.
		/// </summary>
		public static PrintTextTask ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.PrintTextTask task)
		{
			if (task == null)
			{
				throw new ArgumentNullException(nameof(task));
			}

			return new PrintTextTask(
				new IxteMexApiV9::IxteMex.Api.Data.Print.Document { Markup = task.Document },
				task.Id,
				task.CashierName,
				task.CashierId,
				task.CashierTaxpayerId);
		}

		/// <summary>
		/// Sum is passed unchanged; its sign and range are not checked here.
		/// </summary>
		public static PayInTask ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.PayInTask task)
		{
			if (task == null)
			{
				throw new ArgumentNullException(nameof(task));
			}

			return new PayInTask(
				task.Sum,
				task.Id,
				task.CashierName,
				task.CashierId,
				task.CashierTaxpayerId);
		}

		/// <summary>
		/// Sum is passed unchanged; its sign and range are not checked here.
		/// </summary>
		public static PayOutTask ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.PayOutTask task)
		{
			if (task == null)
			{
				throw new ArgumentNullException(nameof(task));
			}

			return new PayOutTask(
				task.Sum,
				task.Id,
				task.CashierName,
				task.CashierId,
				task.CashierTaxpayerId);
		}

		/// <summary>
		/// Carries only the id and cashier data.
		/// </summary>
		public static AutosearchDeviceSettingsTask ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.AutosearchDeviceSettingsTask task)
		{
			if (task == null)
			{
				throw new ArgumentNullException(nameof(task));
			}

			return new AutosearchDeviceSettingsTask(
				task.Id,
				task.CashierName,
				task.CashierId,
				task.CashierTaxpayerId);
		}

		/// <summary>
		/// The sale goes through the sending converter, so a null or comment sale leaves ChequeSale
		/// null on the API task.
		/// </summary>
		public static IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CheckFfd12MarkingTask ConvertToApi(this
			Brarovo.CashServer.Services.Data.AgentTasks.CheckFfd12MarkingTask task)
		{
			if (task == null)
			{
				throw new ArgumentNullException(nameof(task));
			}

			return new IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CheckFfd12MarkingTask(
				task.Id,
				task.CashierName,
				task.CashierId,
				task.CashierTaxpayerId)
			{
				ChequeSale = ConvertToApi(task.ChequeSale)
			};
		}

		/// <summary>
		/// FdNumber is passed unchanged together with the usual id and cashier data.
		/// </summary>
		public static GetFiscalTagsTask ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.GetFiscalTagsTask task)
		{
			if (task == null)
			{
				throw new ArgumentNullException(nameof(task));
			}

			return new GetFiscalTagsTask(
				task.FdNumber,
				task.Id,
				task.CashierName,
				task.CashierId,
				task.CashierTaxpayerId);
		}

		/// <summary>
		/// Copies the enabled flag, idle text and the character and row counts of the display.
		/// </summary>
		public static InternalCustomerDisplaySettings ConvertToApi(this Brarovo.Data.InternalCustomerDisplaySettings task)
		{
			if (task == null)
			{
				throw new ArgumentNullException(nameof(task));
			}

			return new InternalCustomerDisplaySettings(
				task.IsEnabled,
				task.IdleText,
				task.Chars,
				task.Rows);
		}

		/// <summary>
		/// Only Value is carried over.
		/// </summary>
		public static IxteMexApiV9::IxteMex.Api.Data.Orders.IdentifierCode ConvertToApi(this IdentifierCode task)
		{
			if (task == null)
			{
				throw new ArgumentNullException(nameof(task));
			}

			return new IxteMexApiV9::IxteMex.Api.Data.Orders.IdentifierCode
			{
				Value = task.Value
			};
		}

		/// <summary>
		/// Copies the allowed flag, parameters and user message into a new API result.
		/// </summary>
		public static IxteMexApiV9::IxteMex.Api.Data.Orders.CodeVerificationResult ConvertToApi(this CodeVerificationResult task)
		{
			if (task == null)
			{
				throw new ArgumentNullException(nameof(task));
			}

			return new IxteMexApiV9::IxteMex.Api.Data.Orders.CodeVerificationResult
			{
				IsAllowed = task.IsAllowed,
				Parameters = task.Parameters,
				UserMessage = task.UserMessage
			};
		}

		/// <summary>
		/// Support flags go through their own ConvertToApi extension; support state and message are
		/// copied directly.
		/// </summary>
		public static IxteMexApiV9::IxteMex.Api.Data.Orders.IdentifierCodeSupportResult ConvertToApi(this IdentifierCodeSupportResult task)
		{
			if (task == null)
			{
				throw new ArgumentNullException(nameof(task));
			}

			return new IxteMexApiV9::IxteMex.Api.Data.Orders.IdentifierCodeSupportResult
			{
				IsSupported = task.IsSupported,
				CodeHandlerFlags = task.CodeHandlerFlags.ConvertToApi(),
				Message = task.Message
			};
		}

		/// <summary>
		/// Both validation results are copied directly.
		/// </summary>
		public static IxteMexApiV9::IxteMex.Api.Data.Orders.Ffd12FiscalVerificationResult ConvertToApi(this Ffd12FiscalVerificationResult task)
		{
			if (task == null)
			{
				throw new ArgumentNullException(nameof(task));
			}

			return new IxteMexApiV9::IxteMex.Api.Data.Orders.Ffd12FiscalVerificationResult
			{
				LocalValidationResult = task.LocalValidationResult,
				OnlineValidationResult = task.OnlineValidationResult
			};
		}
		#endregion

		/// <summary>
		/// Only two correction reasons are mapped: OwnInitiative becomes Etc and Warrant becomes
		/// Order. Any other value throws ArgumentOutOfRangeException. The reverse mapper below is
		/// its exact inverse.
		/// </summary>
		public static IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CorrectionReason ConvertToApi(this CorrectionReason type)
		{
			switch (type)
			{
				case CorrectionReason.OwnInitiative : return IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CorrectionReason.Etc;
				case CorrectionReason.Warrant : return IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CorrectionReason.Order;
				default: throw new ArgumentOutOfRangeException(nameof(type), type, null);
			}
		}

		public static CorrectionReason ConvertToBrarovo(this IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CorrectionReason type)
		{
			switch (type)
			{
				case    IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CorrectionReason.Etc: return CorrectionReason.OwnInitiative;
				case IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CorrectionReason.Order: return CorrectionReason.Warrant;
				default: throw new ArgumentOutOfRangeException(nameof(type), type, null);
			}
		}

		/// <summary>
		/// One-to-one mapping of the seven transfer types, where PAYMENT and PayingAgent carry
		/// different names on the API side. Any other value throws.
		/// </summary>
		public static IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.ChequeTransferType ConvertToApi(this ChequeTransferType type)
		{
			switch (type)
			{
				case ChequeTransferType.PAYMENT:                return IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.ChequeTransferType.Payment;
				case ChequeTransferType.PayingAgent:           return IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.ChequeTransferType.PaymentAgent;
				case ChequeTransferType.ReceivingPayment:       return IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.ChequeTransferType.ReceivingPayment;
				case ChequeTransferType.ReceivingPaymentAgent:  return IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.ChequeTransferType.ReceivingPaymentAgent;
				case ChequeTransferType.CorrespondentWriteOff:  return IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.ChequeTransferType.CorrespondentWriteOff;
				case ChequeTransferType.CorrespondentPrepayment: return IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.ChequeTransferType.CorrespondentPrepayment;
				case ChequeTransferType.CorrespondentAcquisition: return IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.ChequeTransferType.CorrespondentAcquisition;
				default: throw new ArgumentOutOfRangeException(nameof(type), type, null);
			}
		}
		
		/// <summary>
		/// Exact inverse of the mapping above, with the same throw for unlisted values.
		/// </summary>
		public static ChequeTransferType ConvertToBrarovo(this IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.ChequeTransferType type)
		{
			switch (type)
			{
				case IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.ChequeTransferType.Payment:                return ChequeTransferType.PAYMENT;
				case IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.ChequeTransferType.PaymentAgent:           return ChequeTransferType.PayingAgent;
				case IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.ChequeTransferType.ReceivingPayment:       return ChequeTransferType.ReceivingPayment;
				case IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.ChequeTransferType.ReceivingPaymentAgent:  return ChequeTransferType.ReceivingPaymentAgent;
				case IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.ChequeTransferType.CorrespondentWriteOff:  return ChequeTransferType.CorrespondentWriteOff;
				case IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.ChequeTransferType.CorrespondentPrepayment: return ChequeTransferType.CorrespondentPrepayment;
				case IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.ChequeTransferType.CorrespondentAcquisition: return ChequeTransferType.CorrespondentAcquisition;
				default: throw new ArgumentOutOfRangeException(nameof(type), type, null);
			}
		}

		/// <summary>
		/// Maps by the string held in _Value, so a server agent type is recognised only when that
		/// string matches one of the seven listed exactly, including case. A null type or an
		/// unlisted string returns null, and the contractor converter then substitutes
		/// Commissioner.
		/// </summary>
		public static IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.FfdAgentType? ConvertToApi(this FfdAgentType type)
		{
			// For a null type, type?._Value is null, which matches no case and reaches the null
			// return.
			switch (type?._Value)
			{
				// зависит от строкового значения.
				case "BANK_PAYMENT_AGENT"   : return IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.FfdAgentType.BankPaymentAgent;
				case "BANK_PAYMENT_SUBAGENT": return IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.FfdAgentType.BankPaymentSubagent;
				case "PAYMENT_AGENT"        : return IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.FfdAgentType.PaymentAgent;
				case "PAYMENT_SUBAGENT"     : return IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.FfdAgentType.PaymentSubagent;
				case "ATTORNEY"             : return IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.FfdAgentType.Attorney;
				case "COMMISSIONER"         : return IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.FfdAgentType.Commissioner;
				case "AGENT"                : return IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.FfdAgentType.Agent;
			}
			return null;
		}

		/// <summary>
		/// Returns the server's static agent type instance for each API value, and null when no
		/// value is given or the value is not listed.
		/// </summary>
		public static FfdAgentType ConvertToBrarovo(this IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.FfdAgentType? type)
		{
			if (type.HasValue)
			{
				switch (type.Value)
				{
					case IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.FfdAgentType.BankPaymentAgent   : return FfdAgentType.BANK_PAYMENT_AGENT;
					case IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.FfdAgentType.BankPaymentSubagent: return FfdAgentType.BANK_PAYMENT_SUBAGENT;
					case IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.FfdAgentType.PaymentAgent       : return FfdAgentType.PAYMENT_AGENT;
					case IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.FfdAgentType.PaymentSubagent    : return FfdAgentType.PAYMENT_SUBAGENT;
					case IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.FfdAgentType.Attorney           : return FfdAgentType.ATTORNEY;
					case IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.FfdAgentType.Commissioner       : return FfdAgentType.COMMISSIONER;
					case IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.FfdAgentType.Agent              : return FfdAgentType.AGENT;
				}
			}
			return null;
		}

		/// <summary>
		/// Same string-based matching for the six taxation systems. Null or an unlisted string
		/// returns null, and the correction task stores that as is.
		/// </summary>
		public static IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.TaxationSystem? ConvertToApi(this TaxationSystem type)
		{
			switch (type?._Value)
			{
				// зависит от строкового значения.
				case "COMMON"                   : return IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.TaxationSystem.Common;
				case "SIMPLIFIED1"              : return IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.TaxationSystem.Simplified1;
				case "SIMPLIFIED2"              : return IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.TaxationSystem.Simplified2;
				case "SINGLETAXONIMPUTEDINCOME" : return IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.TaxationSystem.SingleTaxOnImputedIncome;
				case "SINGLEAGRICULTURALTAX"    : return IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.TaxationSystem.SingleAgriculturalTax;
				case "PATENT"                   : return IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.TaxationSystem.Patent;
			}
			return null;
		}
		
		/// <summary>
		/// Inverse mapping. A missing or unlisted API value returns null, which the cheque task
		/// converter stores unchanged.
		/// </summary>
		public static TaxationSystem ConvertToBrarovo(this IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.TaxationSystem? type)
		{
			if (type.HasValue)
			{
				switch (type.Value)
				{
					case IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.TaxationSystem.Common                   : return TaxationSystem.COMMON;
					case IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.TaxationSystem.Simplified1              : return TaxationSystem.SIMPLIFIED1;
					case IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.TaxationSystem.Simplified2              : return TaxationSystem.SIMPLIFIED2;
					case IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.TaxationSystem.SingleTaxOnImputedIncome : return TaxationSystem.SINGLETAXONIMPUTEDINCOME;
					case IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.TaxationSystem.SingleAgriculturalTax    : return TaxationSystem.SINGLEAGRICULTURALTAX;
					case IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.TaxationSystem.Patent                   : return TaxationSystem.PATENT;
				}
			}
			return null;
		}

		/// <summary>
		/// Matches on the text of ToString, so server and API field names must be spelled
		/// identically. A name outside the list returns the API enum's default value, its zero
		/// value, without throwing, unlike the reverse mapper below.
		/// </summary>
		public static IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField ConvertToApi(this CashRegisterStatusField type)
		{
			switch (type.ToString())
			{
				case "ErrorCode"                    : return IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.ErrorCode;
				case "RegisterDateTime"             : return IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.RegisterDateTime;
				case "IsOfdConnected"               : return IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.IsOfdConnected;
				case "SessionStatus"                : return IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.SessionStatus;
				case "RestaurantMode"               : return IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.RestaurantMode;
				case "OfflineMode"                  : return IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.OfflineMode;
				case "FiscalStorage"                : return IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.FiscalStorage;
				case "ExtendedStatus"               : return IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.ExtendedStatus;
				case "OfdResponseCode"              : return IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.OfdResponseCode;
				case "FnResponseCode"               : return IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.FnResponseCode;
				case "OfdBufferedDocuments"         : return IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.OfdBufferedDocuments;
				case "OfdDocumentNumber"            : return IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.OfdDocumentNumber;
				case "OfdFirstUnsentDocumentNumber" : return IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.OfdFirstUnsentDocumentNumber;
				case "OfdUrl"                       : return IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.OfdUrl;
				case "OfdOrgName"                   : return IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.OfdOrgName;
				case "OfdSalesAddress"              : return IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.OfdSalesAddress;
				case "OfdChequeDateTime"            : return IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.OfdChequeDateTime;
				case "OfdChequeSum"                 : return IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.OfdChequeSum;
				case "OfdTaxpayerIdNumber"          : return IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.OfdTaxpayerIdNumber;
				case "StatusBarInfo"                : return IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.StatusBarInfo;
				case "SerialNumber"                 : return IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.SerialNumber;
				case "SessionNumber"                : return IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.SessionNumber;
				case "SalesSumTotal"                : return IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.SalesSumTotal;
				case "SalesSum"                     : return IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.SalesSum;
				case "RefundsCount"                 : return IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.RefundsCount;
				case "RefundsSum"                   : return IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.RefundsSum;
				case "CancelCount"                  : return IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.CancelCount;
				case "CancelSum"                    : return IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.CancelSum;
				case "CashPaymentSum"               : return IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.CashPaymentSum;
				case "NonCashPaymentsSum"           : return IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.NonCashPaymentsSum;
				case "RegistrationNumber"           : return IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.RegistrationNumber;
				case "SalesCount"                   : return IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.SalesCount;
				case "NearPaperEnd"                 : return IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.NearPaperEnd;
				case "FiscalModuleSerialNumber"     : return IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.FiscalModuleSerialNumber;
				case "FiscalModuleActivationDate"   : return IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.FiscalModuleActivationDate;
				case "FiscalModuleExpirationDate"   : return IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.FiscalModuleExpirationDate;
				case "FiscalModuleHealth"           : return IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.FiscalModuleHealth;
			}
			// Unmatched names reach this line silently, so an unlisted server field is sent as the
			// zero-valued API field.
			return default;
		}
		
		/// <summary>
		/// Direct enum-to-enum mapping of the same field set. An unlisted value throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public static CashRegisterStatusField ConvertToBrarovo(this IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField type)
		{
			switch (type)
			{
				case IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.ErrorCode: return CashRegisterStatusField.ErrorCode;
				case IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.RegisterDateTime: return CashRegisterStatusField.RegisterDateTime;
				case IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.IsOfdConnected: return CashRegisterStatusField.IsOfdConnected;
				case IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.SessionStatus: return CashRegisterStatusField.SessionStatus;
				case IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.RestaurantMode: return CashRegisterStatusField.RestaurantMode;
				case IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.OfflineMode: return CashRegisterStatusField.OfflineMode;
				case IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.FiscalStorage: return CashRegisterStatusField.FiscalStorage;
				case IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.ExtendedStatus: return CashRegisterStatusField.ExtendedStatus;
				case IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.OfdResponseCode: return CashRegisterStatusField.OfdResponseCode;
				case IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.FnResponseCode: return CashRegisterStatusField.FnResponseCode;
				case IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.OfdBufferedDocuments: return CashRegisterStatusField.OfdBufferedDocuments;
				case IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.OfdDocumentNumber: return CashRegisterStatusField.OfdDocumentNumber;
				case IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.OfdFirstUnsentDocumentNumber: return CashRegisterStatusField.OfdFirstUnsentDocumentNumber;
				case IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.OfdUrl: return CashRegisterStatusField.OfdUrl;
				case IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.OfdOrgName: return CashRegisterStatusField.OfdOrgName;
				case IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.OfdSalesAddress: return CashRegisterStatusField.OfdSalesAddress;
				case IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.OfdChequeDateTime: return CashRegisterStatusField.OfdChequeDateTime;
				case IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.OfdChequeSum: return CashRegisterStatusField.OfdChequeSum;
				case IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.OfdTaxpayerIdNumber: return CashRegisterStatusField.OfdTaxpayerIdNumber;
				case IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.StatusBarInfo: return CashRegisterStatusField.StatusBarInfo;
				case IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.SerialNumber: return CashRegisterStatusField.SerialNumber;
				case IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.SessionNumber: return CashRegisterStatusField.SessionNumber;
				case IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.SalesSumTotal: return CashRegisterStatusField.SalesSumTotal;
				case IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.SalesSum: return CashRegisterStatusField.SalesSum;
				case IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.RefundsCount: return CashRegisterStatusField.RefundsCount;
				case IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.RefundsSum: return CashRegisterStatusField.RefundsSum;
				case IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.CancelCount: return CashRegisterStatusField.CancelCount;
				case IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.CancelSum: return CashRegisterStatusField.CancelSum;
				case IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.CashPaymentSum: return CashRegisterStatusField.CashPaymentSum;
				case IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.NonCashPaymentsSum: return CashRegisterStatusField.NonCashPaymentsSum;
				case IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.RegistrationNumber: return CashRegisterStatusField.RegistrationNumber;
				case IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.SalesCount: return CashRegisterStatusField.SalesCount;
				case IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.NearPaperEnd: return CashRegisterStatusField.NearPaperEnd;
				case IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.FiscalModuleSerialNumber: return CashRegisterStatusField.FiscalModuleSerialNumber;
				case IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.FiscalModuleActivationDate: return CashRegisterStatusField.FiscalModuleActivationDate;
				case IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.FiscalModuleExpirationDate: return CashRegisterStatusField.FiscalModuleExpirationDate;
				case IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.FiscalModuleHealth: return CashRegisterStatusField.FiscalModuleHealth;
				default:
					throw new ArgumentOutOfRangeException(nameof(type), type, null);
			}
		}

		/// <summary>
		/// The three EInvoiceType values map to identically named API values; any other value
		/// throws.
		/// </summary>
		public static IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.EInvoiceType ConvertToApi(this EInvoiceType type)
		{
			switch (type)
			{
				case EInvoiceType.UA : return IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.EInvoiceType.UA;
				case EInvoiceType.TR : return IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.EInvoiceType.TR;
				case EInvoiceType.PL : return IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.EInvoiceType.PL;
				default: throw new ArgumentOutOfRangeException(nameof(type), type, null);
			}
		}

		/// <summary>
		/// Inverse of the mapping above.
		/// </summary>
		public static EInvoiceType ConvertToBrarovo(this IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.EInvoiceType type)
		{
			switch (type)
			{
				case IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.EInvoiceType.UA : return EInvoiceType.UA;
				case IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.EInvoiceType.TR : return EInvoiceType.TR;
				case IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.EInvoiceType.PL : return EInvoiceType.PL;
				default: throw new ArgumentOutOfRangeException(nameof(type), type, null);
			}
		}

		/// <summary>
		/// Fiscal module warning codes map one to one, None included; unlisted values throw.
		/// </summary>
		public static IxteMexApiV9::IxteMex.Api.Data.Device.Results.FiscalModuleWarningCode ConvertToApi(this FiscalModuleWarningCode type)
		{
			switch (type)
			{
				case FiscalModuleWarningCode.None:                       return IxteMexApiV9::IxteMex.Api.Data.Device.Results.FiscalModuleWarningCode.None;
				case FiscalModuleWarningCode.CloseToMemoryExhaustion:    return IxteMexApiV9::IxteMex.Api.Data.Device.Results.FiscalModuleWarningCode.CloseToMemoryExhaustion;
				case FiscalModuleWarningCode.CloseToActivationDeadline:  return IxteMexApiV9::IxteMex.Api.Data.Device.Results.FiscalModuleWarningCode.CloseToActivationDeadline;
				case FiscalModuleWarningCode.CloseToExpirationDate:      return IxteMexApiV9::IxteMex.Api.Data.Device.Results.FiscalModuleWarningCode.CloseToExpirationDate;
				default: throw new ArgumentOutOfRangeException(nameof(type), type, null);
			}
		}

		/// <summary>
		/// Inverse of the warning mapping above.
		/// </summary>
		public static FiscalModuleWarningCode ConvertToBrarovo(this IxteMexApiV9::IxteMex.Api.Data.Device.Results.FiscalModuleWarningCode type)
		{
			switch (type)
			{
				case IxteMexApiV9::IxteMex.Api.Data.Device.Results.FiscalModuleWarningCode.None:                       return FiscalModuleWarningCode.None;
				case IxteMexApiV9::IxteMex.Api.Data.Device.Results.FiscalModuleWarningCode.CloseToMemoryExhaustion:    return FiscalModuleWarningCode.CloseToMemoryExhaustion;
				case IxteMexApiV9::IxteMex.Api.Data.Device.Results.FiscalModuleWarningCode.CloseToActivationDeadline:  return FiscalModuleWarningCode.CloseToActivationDeadline;
				case IxteMexApiV9::IxteMex.Api.Data.Device.Results.FiscalModuleWarningCode.CloseToExpirationDate:      return FiscalModuleWarningCode.CloseToExpirationDate;
				default: throw new ArgumentOutOfRangeException(nameof(type), type, null);
			}
		}

		/// <summary>
		/// Error codes map one to one across the three listed values, None included; others throw.
		/// </summary>
		public static IxteMexApiV9::IxteMex.Api.Data.Device.Results.FiscalModuleErrorCode ConvertToApi(this FiscalModuleErrorCode type)
		{
			switch (type)
			{
				case FiscalModuleErrorCode.None:              return IxteMexApiV9::IxteMex.Api.Data.Device.Results.FiscalModuleErrorCode.None;
				case FiscalModuleErrorCode.MemoryExhausted:   return IxteMexApiV9::IxteMex.Api.Data.Device.Results.FiscalModuleErrorCode.MemoryExhausted;
				case FiscalModuleErrorCode.ExpirationDateOut: return IxteMexApiV9::IxteMex.Api.Data.Device.Results.FiscalModuleErrorCode.ExpirationDateOut;
				default: throw new ArgumentOutOfRangeException(nameof(type), type, null);
			}
		}

		/// <summary>
		/// Inverse of the error mapping above.
		/// </summary>
		public static FiscalModuleErrorCode ConvertToBrarovo(this IxteMexApiV9::IxteMex.Api.Data.Device.Results.FiscalModuleErrorCode type)
		{
			switch (type)
			{
				case IxteMexApiV9::IxteMex.Api.Data.Device.Results.FiscalModuleErrorCode.None:              return FiscalModuleErrorCode.None;
				case IxteMexApiV9::IxteMex.Api.Data.Device.Results.FiscalModuleErrorCode.MemoryExhausted:   return FiscalModuleErrorCode.MemoryExhausted;
				case IxteMexApiV9::IxteMex.Api.Data.Device.Results.FiscalModuleErrorCode.ExpirationDateOut: return FiscalModuleErrorCode.ExpirationDateOut;
				default: throw new ArgumentOutOfRangeException(nameof(type), type, null);
			}
		}
	}
}
