/*
 * Converts device tasks, device settings, status-field requests and cheque data between the
 * internal model and the plugin API model, whose assembly is referenced under the IxteMexApiV8
 * extern alias so its namespaces can be named apart from the internal ones. Tasks going out to a
 * plugin are rebuilt as API task objects. Cheque, direct-IO and marking-check tasks coming back
 * are rebuilt as internal tasks bound to the caller's device id. Large converters delegate to
 * small ones: a cheque task or sale calls the contractor, FFD 1.2, country-specific data and
 * transfer-type mappers. The class holds no state, so calls can happen in any order.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMexApiV8::IxteMex.Api.Data.Device;
using IxteMexApiV8::IxteMex.Api.Data.Device.Results;
using IxteMexApiV8::IxteMex.Api.Data.Device.Settings;
using IxteMexApiV8::IxteMex.Api.Data.Device.Tasks;
using FfdDocumentType = Brarovo.CashServer.Services.Data.AgentTasks.FfdDocumentType;

namespace IxteMex.Api.V8.Extensions
{
	/// <summary>
	/// Extension methods converting device tasks, settings and results between the internal model
	/// and the plugin API model. ConvertToApi goes outward and ConvertToBrarovo goes inward. Most
	/// methods throw ArgumentNullException on a null argument. Enum switches throw on values they
	/// don't list, except where a fallback is noted.
	/// </summary>
	internal static class AgentTasksExtensions
	{
		/// <summary>
		/// Converts each internal field, flattens the per-field lists and removes repeats with
		/// Distinct. One internal field can map to two API fields, and unknown or null entries
		/// collapse to ErrorCode, so repeats can appear. Example: [ErrorCode, null,
		/// RegistrationNumber] becomes [ErrorCode, ErrorCode, RegistrationNumber,
		/// RegistrationNumberPrintFormat], and Distinct leaves three values. An empty input gives
		/// an empty list.
		/// </summary>
		public static List<CashRegisterStatusField> ConvertToApi(
			this IReadOnlyCollection<global::Brarovo.Data.CashRegisterStatusField> statusFields)
		{
			if (statusFields == null)
			{
				throw new ArgumentNullException(nameof(statusFields));
			}

			return statusFields.Select(statusField => statusField.ConvertToApi()).SelectMany(x => x)
				.Distinct().ToList();
		}

		/// <summary>
		/// Builds a CashRegisterSettings when the input is an ExternalCashRegisterSettings and a
		/// plain DeviceSettings otherwise. In both cases the shared fields and the device id come
		/// from FillApiExternalDeviceSettings.
		/// </summary>
		public static DeviceSettings ConvertToApi(this global::Brarovo.Data.DeviceSettings settings, Guid deviceId)
		{
			if (settings == null)
			{
				throw new ArgumentNullException(nameof(settings));
			}

			global::Brarovo.Data.ExternalCashRegisterSettings externalCashRegisterSettings = settings as global::Brarovo.Data.ExternalCashRegisterSettings;
			if (externalCashRegisterSettings != null)
			{
				var apiExternalCashRegisterSettings = new CashRegisterSettings();
				FillApiExternalDeviceSettings(apiExternalCashRegisterSettings, externalCashRegisterSettings, deviceId);
				// Font0Width and OfdProtocolVersion go through their own ConvertToApi overloads,
				// and a null source setting stays null through the ?. operator. The explicit cast
				// throws InvalidCastException if the converted object is not of the cast type.
				apiExternalCashRegisterSettings.Font0Width =
					(DeviceNumberSetting)externalCashRegisterSettings.Font0Width?.ConvertToApi();
				apiExternalCashRegisterSettings.OfdProtocolVersion =
					(DeviceCustomEnumSetting)externalCashRegisterSettings.OfdProtocolVersion?.ConvertToApi();
				// Both API lists are created fresh here. The loops below need
				// FiscalRegisterPaymentItems and FiscalRegisterTaxItems to be non-null; foreach
				// over a null collection throws NullReferenceException.
				apiExternalCashRegisterSettings.FiscalRegisterPaymentTypes = new List<FiscalRegisterPaymentType>();
				apiExternalCashRegisterSettings.FiscalRegisterTaxItems = new List<FiscalRegisterTaxItem>();
				foreach (global::Brarovo.Data.FiscalRegisterPaymentItem paymentItem in externalCashRegisterSettings.FiscalRegisterPaymentItems)
				{
					// Each payment item keeps only its id and name in the API form.
					apiExternalCashRegisterSettings.FiscalRegisterPaymentTypes.Add(
						new FiscalRegisterPaymentType { Id = paymentItem.PaymentId, Name = paymentItem.PaymentName });
				}
				foreach (global::Brarovo.Data.FiscalRegisterTaxItem taxItem in externalCashRegisterSettings.FiscalRegisterTaxItems)
				{
					// Tax items keep id, taxable flag, calculated flag, percent and name, in that
					// constructor order.
					apiExternalCashRegisterSettings.FiscalRegisterTaxItems.Add(new FiscalRegisterTaxItem(
						taxItem.TaxId, taxItem.IsTaxable, taxItem.IsCalculated, taxItem.TaxPercent, taxItem.TaxName));
				}

				return apiExternalCashRegisterSettings;
			}

			var apiExternalDeviceSettings = new DeviceSettings();
			FillApiExternalDeviceSettings(apiExternalDeviceSettings, settings, deviceId);
			return apiExternalDeviceSettings;
		}

		/// <summary>
		/// Fills a freshly created API settings object with the fields every device shares: device
		/// id, autorun and friendly name. Factory code, description and the generic settings list
		/// are copied only when the input is an ExternalDeviceSettings. Otherwise those API fields
		/// keep whatever the new object's defaults are.
		/// </summary>
		private static void FillApiExternalDeviceSettings(DeviceSettings apiSettings,
			global::Brarovo.Data.DeviceSettings settings, Guid deviceId)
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
			global::Brarovo.Data.ExternalDeviceSettings externalDeviceSettings = settings as global::Brarovo.Data.ExternalDeviceSettings;
			if (externalDeviceSettings != null)
			{
				// A null factory code or description becomes an empty string, so API consumers see
				// text rather than null for these two fields.
				apiSettings.FactoryCode = externalDeviceSettings.FactoryCode ?? string.Empty;
				apiSettings.Description = externalDeviceSettings.Description ?? string.Empty;
				// Each named setting is converted by its own ConvertToApi overload. The Settings
				// collection must be non-null here.
				apiSettings.Settings = externalDeviceSettings.Settings
					.Select(settingWithName => settingWithName.ConvertToApi()).ToList();
			}
		}

		/// <summary>
		/// Copies name, taxpayer id and phone number. The reverse conversion fills the agent type
		/// with COMMISSIONER, because the API constructor used here takes only these three values.
		/// </summary>
		internal static Contractor ConvertToApi(this global::Brarovo.Common.Contractor task)
		{
			if (task == null)
			{
				throw new ArgumentNullException(nameof(task));
			}

			return new Contractor(task.Name, task.TaxpayerId, task.PhoneNumber);
		}

		/// <summary>
		/// Copies the six FFD 1.2 fields one to one; the reverse conversion copies the same six
		/// fields in the same order.
		/// </summary>
		internal static Ffd12ChequeSaleData ConvertToApi(this global::Brarovo.Data.Ffd12ChequeSaleData task)
		{
			if (task == null)
			{
				throw new ArgumentNullException(nameof(task));
			}

			return new Ffd12ChequeSaleData(task.MarkingCode, task.Status, task.IsFractionalAmount,
				task.AmountNumerator, task.AmountDenominator, task.Unit);
		}

		internal static KzChequeSaleData ConvertToApi(this global::Brarovo.Data.KzChequeSaleData source)
		{
			if (source == null)
			{
				throw new ArgumentNullException(nameof(source));
			}

			// Only the unit is carried for this country-specific data.
			return new KzChequeSaleData(source.Unit);
		}

		/// <summary>
		/// Copies the marking codes into a new list, so a null MarkingCodes becomes an empty list
		/// and later changes to the source list do not reach the result. The container barcode is
		/// passed through as it is.
		/// </summary>
		internal static UkraineChequeSaleData ConvertToApi(this global::Brarovo.Data.UkraineChequeSaleData source)
		{
			if (source == null)
			{
				throw new ArgumentNullException(nameof(source));
			}

			var markingCodes = new List<string>();
			if (source.MarkingCodes != null)
			{
				markingCodes.AddRange(source.MarkingCodes);
			}

			return new UkraineChequeSaleData(markingCodes, source.ContainerBarcode);
		}

		internal static UzChequeSaleData ConvertToApi(this global::Brarovo.Common.UzChequeSaleData source)
		{
			if (source == null)
			{
				throw new ArgumentNullException(nameof(source));
			}

			// Only the fiscal code is carried; the reverse conversion does the same.
			return new UzChequeSaleData(source.FiscalCode);
		}

		/// <summary>
		/// Passes the before and after cheque content and the past order id and number to the API
		/// constructor unchanged. The reverse conversion reduces each before and after item back to
		/// its Markup.
		/// </summary>
		public static CashRegisterChequeExtensions ConvertToApi(this global::Brarovo.CashServer.Services.Data.CashRegisterChequeExtensions extensions)
		{
			if (extensions == null)
			{
				throw new ArgumentNullException(nameof(extensions));
			}

			return new CashRegisterChequeExtensions(extensions.BeforeCheque, extensions.AfterCheque, extensions.PastOrderId, extensions.PastOrderNumber);
		}

		/// <summary>
		/// Has no null guard, so a null argument fails with NullReferenceException when
		/// BeforeCheque is read. Select is deferred, so the Markup projection runs only when the
		/// internal object or a later caller enumerates it.
		/// </summary>
		public static global::Brarovo.CashServer.Services.Data.CashRegisterChequeExtensions ConvertToBrarovo(this CashRegisterChequeExtensions chequeExtensions)
		{
			return new global::Brarovo.CashServer.Services.Data.CashRegisterChequeExtensions(
				chequeExtensions.BeforeCheque.Select(d => d.Markup),
				chequeExtensions.AfterCheque.Select(d => d.Markup),
				chequeExtensions.PastOrderId,
				chequeExtensions.PastOrderNumber);
		}

		/// <summary>
		/// Returns null for a null sale or a comment line instead of throwing. The list overload
		/// depends on this and drops those entries. The transfer type goes through the strict
		/// mapper, which throws on unlisted values. Each optional sub-object (contractor, FFD 1.2,
		/// Kazakhstan, Ukraine, Uzbekistan data) is converted only when present.
		/// </summary>
		public static ChequeSale ConvertToApi(this global::Brarovo.Data.ChequeSale sale)
		{
			if (sale == null || sale.IsComment)
			{
				return null;
			}

			var result =
				new ChequeSale(
					sale.Name,
					sale.Code,
					sale.Price,
					sale.Amount,
					sale.GuestName,
					sale.Section,
					sale.Nds,
					sale.DiscountSum,
					sale.IncreaseSum,
					sale.Sum,
					sale.TaxId,
					sale.TransferType.ConvertToApi())
				{
					IsTaxable = sale.IsTaxable,
					Comment = sale.Comment,
					CommodityCode = sale.CommodityCode,
					CommodityMark = sale.CommodityMark,
					Discount = sale.Discount,
					Increase = sale.Increase,
					ItemCategory = sale.ItemCategory,
					Contractor = sale.Contractor?.ConvertToApi(),
					GtinCode = sale.GtinCode,
					ProductId = sale.ProductId,
					TaricCode = sale.TaricCode,
					Ffd12 = sale.Ffd12?.ConvertToApi(),
					KzChequeSaleData = sale.KzChequeSaleData?.ConvertToApi(),
					UkraineChequeSaleData = sale.UkraineChequeSaleData?.ConvertToApi(),
					UzChequeSaleData = sale.UzChequeSaleData?.ConvertToApi(),
					IsCalculated = sale.IsCalculated,
					IsSplitVat = sale.IsSplitVat
				};

			return result;
		}

		/// <summary>
		/// Skips null results, so comment lines and null entries disappear. Example: [sale,
		/// comment, sale] gives a two-item list. The sales list itself must be non-null, because
		/// foreach over null throws.
		/// </summary>
		public static List<ChequeSale> ConvertToApi(this List<global::Brarovo.Data.ChequeSale> sales)
		{
			var results = new List<ChequeSale>();
			foreach (global::Brarovo.Data.ChequeSale sale in sales)
			{
				ChequeSale apiSale = sale.ConvertToApi();
				if (apiSale != null)
				{
					results.Add(apiSale);
				}
			}
			return results;
		}

		/// <summary>
		/// Rebuilds an internal cheque task from the API task in three steps: build the payments,
		/// build the sales, then construct the task and copy scalar fields before appending the
		/// collected lists. Null CashPayments, CardPayments or Sales become empty lists. The
		/// deviceId argument is the device this task is bound to.
		/// </summary>
		public static global::Brarovo.Data.ChequeTask ConvertToBrarovo(this IxteMexApiV8::IxteMex.Api.Data.Device.Tasks.ChequeTask task, Guid deviceId)
		{
			if (task == null)
			{
				throw new ArgumentNullException(nameof(task));
			}

			// Cash payments are built as ChequeCardPayment objects too, with the same five fields
			// as card payments; only the target list tells them apart.
			var cashPayments = new List<global::Brarovo.Data.ChequeCardPayment>();
			if (task.CashPayments != null)
			{
				foreach (ChequePayment payment in task.CashPayments)
				{
					cashPayments.Add(new global::Brarovo.Data.ChequeCardPayment(payment.Name, payment.Sum, payment.Comment)
					{
						PaymentRegisterId = payment.PaymentRegisterId,
						IsDefaultNonCash = payment.IsDefaultNonCash
					});
				}
			}
			var cardPayments = new List<global::Brarovo.Data.ChequeCardPayment>();
			if (task.CardPayments != null)
			{
				foreach (ChequePayment payment in task.CardPayments)
				{
					cardPayments.Add(new global::Brarovo.Data.ChequeCardPayment(payment.Name, payment.Sum, payment.Comment)
					{
						PaymentRegisterId = payment.PaymentRegisterId,
						IsDefaultNonCash = payment.IsDefaultNonCash
					});
				}
			}
			var sales = new List<global::Brarovo.Data.ChequeSale>();
			if (task.Sales != null)
			{
				foreach (ChequeSale sale in task.Sales)
				{
					// The same fields are copied into the receipt lines as in the standalone
					// ChequeSale conversion, including comment, commodity codes, GTIN, TARIC,
					// IsSplitVat and the FFD 1.2 and country-specific data.
					sales.Add(
						new global::Brarovo.Data.ChequeSale(
							sale.Name, sale.Price, sale.Amount, sale.Section, sale.Vat, sale.DiscountSum,
							sale.IncreaseSum, sale.Sum)
						{
							TaxId = sale.TaxId,
							GuestName = sale.GuestName,
							Code = sale.Code,
							IsTaxable = sale.IsTaxable,
							Discount = sale.Discount,
							Increase = sale.Increase,
							TransferType = sale.TransferType.ConvertToBrarovo(),
							ItemCategory = sale.ItemCategory,
							Contractor = sale.Contractor?.ConvertToBrarovo(),
							ProductId = sale.ProductId,
							IsCalculated = sale.IsCalculated,
							Comment = sale.Comment,
							CommodityCode = sale.CommodityCode,
							CommodityMark = sale.CommodityMark,
							GtinCode = sale.GtinCode,
							TaricCode = sale.TaricCode,
							Ffd12 = sale.Ffd12 != null ? sale.Ffd12.ConvertToBrarovo() : null,
							KzChequeSaleData = sale.KzChequeSaleData != null ? sale.KzChequeSaleData.ConvertToBrarovo() : null,
							UkraineChequeSaleData = sale.UkraineChequeSaleData != null ? sale.UkraineChequeSaleData.ConvertToBrarovo() : null,
							UzChequeSaleData = sale.UzChequeSaleData != null ? sale.UzChequeSaleData.ConvertToBrarovo() : null,
							IsSplitVat = sale.IsSplitVat
						});
				}
			}

			// A null API id is replaced with a new Guid, so two conversions of the same id-less
			// task yield different ids. IsRefund, IsCancellation and CashPayment go to the
			// constructor, and are also assigned below, along with the settlement fields.
			var chequeTask = new global::Brarovo.Data.ChequeTask(task.Id ?? Guid.NewGuid(), deviceId, null, task.IsRefund, task.IsCancellation,
				task.CashPayment, task.OrderId)
			{
				CashPayment = task.CashPayment,
				SettlementAddress = task.SettlementAddress,
				SettlementPlace = task.SettlementPlace
			};

			// Storno is the internal name for the refund flag.
			chequeTask.Storno = task.IsRefund;
			chequeTask.IsCancellation = task.IsCancellation;
			chequeTask.CancellingSaleNumber = task.CancellingSaleNumber;
			// The API percent fields land in Discount and Increase; the absolute amounts go to
			// DiscountSum and IncreaseSum.
			chequeTask.Discount = task.DiscountPercent;
			chequeTask.Increase = task.IncreasePercent;
			chequeTask.ResultSum = task.ResultSum;
			chequeTask.DiscountSum = task.DiscountSum;
			chequeTask.IncreaseSum = task.IncreaseSum;

			chequeTask.OrderNum = task.OrderNumber;
			chequeTask.TableNum = task.TableNumber;
			chequeTask.PrintNds = task.PrintVat;
			chequeTask.PrintArticle = task.PrintArticle;
			// TextAfterCheque and TextBeforeCheque must be non-null; their ToString text is stored
			// as a plain string.
			chequeTask.TextAfterChequeString = task.TextAfterCheque.ToString();
			chequeTask.TextBeforeChequeString = task.TextBeforeCheque.ToString();

			chequeTask.CashierName = task.CashierName;
			chequeTask.CashierId = task.CashierId;
			chequeTask.CashierTaxpayerId = task.CashierTaxpayerId;
			// IsPrepay is derived rather than copied: it is true when at least one prepayment id
			// is present. Example: two ids set IsPrepay to true, and both ids are appended at the
			// end. PrepaymentIds must be non-null.
			chequeTask.IsPrepay = task.PrepaymentIds.Any();
			chequeTask.PrepaymentSum = task.PrepaymentSum;
			chequeTask.RoundSum = task.RoundSum;
			chequeTask.BillNumber = task.BillNumber;
			chequeTask.OperationTime = task.OperationTime;
			chequeTask.IsOfdElectronicChequeOnly = task.IsOfdElectronicChequeOnly;
			chequeTask.OfdPhoneNumber = task.OfdPhoneNumber;
			chequeTask.OfdEmail = task.OfdEmail;
			// A null API taxation system stays null through the nullable overload. Any other value
			// must be one of the six listed systems, or that overload throws.
			chequeTask.TaxationSystem = task.TaxationSystem.ConvertToBrarovo();
			chequeTask.AdditionalChequeAttribute = task.AdditionalChequeAttribute;
			// The document type comes from IsRefund alone. A cancellation that is not a refund is
			// still sent as a sale.
			chequeTask.DocumentType = task.IsRefund ? FfdDocumentType.SaleRefund : FfdDocumentType.Sale;

			// The lists are appended to collections the constructed task exposes, so those
			// collections must already exist after construction. AddRange keeps the order in which
			// sales and payments were read.
			chequeTask.Sales.AddRange(sales);
			chequeTask.CashPayments.AddRange(cashPayments);
			chequeTask.CardPayments.AddRange(cardPayments);
			chequeTask.PrepaymentIds.AddRange(task.PrepaymentIds);
			return chequeTask;
		}

		/// <summary>
		/// Used by both sale conversions for an attached contractor. Name, taxpayer id and phone
		/// are copied, and the agent type is fixed to COMMISSIONER whatever the API side held.
		/// </summary>
		private static global::Brarovo.Common.Contractor ConvertToBrarovo(this Contractor task)
		{
			if (task == null)
			{
				throw new ArgumentNullException(nameof(task));
			}

			return new global::Brarovo.Common.Contractor(task.Name, task.TaxpayerId, task.PhoneNumber,
				global::Brarovo.Data.FfdAgentType.COMMISSIONER);
		}

		/// <summary>
		/// Copies the six FFD 1.2 fields in the same order as the outward conversion, so a round
		/// trip keeps them.
		/// </summary>
		internal static global::Brarovo.Data.Ffd12ChequeSaleData ConvertToBrarovo(this Ffd12ChequeSaleData ffd12)
		{
			if (ffd12 == null)
			{
				throw new ArgumentNullException(nameof(ffd12));
			}

			return new global::Brarovo.Data.Ffd12ChequeSaleData(ffd12.MarkingCode, ffd12.Status, ffd12.IsFractionalAmount,
				ffd12.AmountNumerator, ffd12.AmountDenominator, ffd12.Unit);
		}

		internal static global::Brarovo.Data.KzChequeSaleData ConvertToBrarovo(this KzChequeSaleData source)
		{
			if (source == null)
			{
				throw new ArgumentNullException(nameof(source));
			}

			return new global::Brarovo.Data.KzChequeSaleData(source.Unit);
		}

		internal static global::Brarovo.Data.UkraineChequeSaleData ConvertToBrarovo(this UkraineChequeSaleData source)
		{
			if (source == null)
			{
				throw new ArgumentNullException(nameof(source));
			}

			// Like the outward version, copies the codes into a new list so a null MarkingCodes
			// becomes empty.
			var markingCodes = new List<string>();
			if (source.MarkingCodes != null)
			{
				markingCodes.AddRange(source.MarkingCodes);
			}

			return new global::Brarovo.Data.UkraineChequeSaleData(markingCodes, source.ContainerBarcode);
		}

		internal static global::Brarovo.Common.UzChequeSaleData ConvertToBrarovo(this UzChequeSaleData source)
		{
			if (source == null)
			{
				throw new ArgumentNullException(nameof(source));
			}

			return new global::Brarovo.Common.UzChequeSaleData(source.FiscalCode);
		}

		/// <summary>
		/// StatusFields goes through the collection overload, so repeats are removed and
		/// RegistrationNumber expands into two API fields. A null StatusFields throws
		/// ArgumentNullException there.
		/// </summary>
		internal static GetCashRegisterStatusTask ConvertToApi(this global::Brarovo.CashServer.Services.Data.AgentTasks.GetCashRegisterStatusTask task)
		{
			if (task == null)
			{
				throw new ArgumentNullException(nameof(task));
			}

			var result = new GetCashRegisterStatusTask(task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId)
			{
				StatusFields = task.StatusFields.ConvertToApi()
			};
			return result;
		}

		/// <summary>
		/// Binds the command to the given device. A null Command makes ConvertToBrarovo throw
		/// ArgumentNullException. Cashier name, id and taxpayer id are copied after construction.
		/// </summary>
		public static global::Brarovo.CashServer.Services.Data.AgentTasks.DirectIoTask ConvertToBrarovo(
			this IxteMexApiV8::IxteMex.Api.Data.Device.Tasks.DirectIoTask task, Guid deviceId)
		{
			if (task == null)
			{
				throw new ArgumentNullException(nameof(task));
			}

			var directIoTask = new global::Brarovo.CashServer.Services.Data.AgentTasks.DirectIoTask(deviceId, null, task.Command.ConvertToBrarovo())
			{
				CashierName = task.CashierName,
				CashierId = task.CashierId,
				CashierTaxpayerId = task.CashierTaxpayerId
			};

			return directIoTask;
		}

		/// <summary>
		/// The sale to check goes through the strict inward sale conversion, so a null ChequeSale
		/// throws ArgumentNullException instead of producing a task without a sale.
		/// </summary>
		public static global::Brarovo.CashServer.Services.Data.AgentTasks.CheckFfd12MarkingTask ConvertToBrarovo(
			this IxteMexApiV8::IxteMex.Api.Data.Device.Tasks.CheckFfd12MarkingTask task, Guid deviceId)
		{
			if (task == null)
			{
				throw new ArgumentNullException(nameof(task));
			}

			var directIoTask = new global::Brarovo.CashServer.Services.Data.AgentTasks.CheckFfd12MarkingTask(deviceId, null, task.ChequeSale.ConvertToBrarovo())
			{
				CashierName = task.CashierName,
				CashierId = task.CashierId,
				CashierTaxpayerId = task.CashierTaxpayerId
			};

			return directIoTask;
		}

		/// <summary>
		/// Matches on the value's ToString text, one case per known field name. A null value or
		/// text matching no case falls through to a list holding only ErrorCode, so requests for
		/// unknown fields are not rejected. Example: "OfdUrl" gives [OfdUrl], and an unlisted name
		/// gives [ErrorCode].
		/// </summary>
		public static IEnumerable<CashRegisterStatusField> ConvertToApi(this global::Brarovo.Data.CashRegisterStatusField type)
		{
			if (type != null)
			{
				switch (type.ToString())
				{
					case "ErrorCode":
						return new List<CashRegisterStatusField>
						{
							CashRegisterStatusField.ErrorCode
						};

					case "RegisterDateTime":
						return new List<CashRegisterStatusField>
						{
							CashRegisterStatusField.RegisterDateTime
						};

					case "IsOfdConnected":
						return new List<CashRegisterStatusField>
						{
							CashRegisterStatusField.IsOfdConnected
						};

					case "SessionStatus":
						return new List<CashRegisterStatusField>
						{
							CashRegisterStatusField.SessionStatus
						};

					case "RestaurantMode":
						return new List<CashRegisterStatusField>
						{
							CashRegisterStatusField.RestaurantMode
						};

					case "OfflineMode":
						return new List<CashRegisterStatusField>
						{
							CashRegisterStatusField.OfflineMode
						};

					case "FiscalStorage":
						return new List<CashRegisterStatusField>
						{
							CashRegisterStatusField.FiscalStorage
						};

					case "ExtendedStatus":
						return new List<CashRegisterStatusField>
						{
							CashRegisterStatusField.ExtendedStatus
						};

					case "OfdResponseCode":
						return new List<CashRegisterStatusField>
						{
							CashRegisterStatusField.OfdResponseCode
						};

					case "FnResponseCode":
						return new List<CashRegisterStatusField>
						{
							CashRegisterStatusField.FnResponseCode
						};

					case "OfdBufferedDocuments":
						return new List<CashRegisterStatusField>
						{
							CashRegisterStatusField.OfdBufferedDocuments
						};

					case "OfdDocumentNumber":
						return new List<CashRegisterStatusField>
						{
							CashRegisterStatusField.OfdDocumentNumber
						};

					case "OfdFirstUnsentDocumentNumber":
						return new List<CashRegisterStatusField>
						{
							CashRegisterStatusField.OfdFirstUnsentDocumentNumber
						};

					case "OfdUrl":
						return new List<CashRegisterStatusField>
						{
							CashRegisterStatusField.OfdUrl
						};

					case "OfdOrgName":
						return new List<CashRegisterStatusField>
						{
							CashRegisterStatusField.OfdOrgName
						};

					case "OfdSalesAddress":
						return new List<CashRegisterStatusField>
						{
							CashRegisterStatusField.OfdSalesAddress
						};

					// This is the only case returning two values. The reverse mapping sends
					// RegistrationNumberPrintFormat back to RegistrationNumber, so a round trip
					// collapses the pair into one field.
					case "RegistrationNumber":
						return new List<CashRegisterStatusField>
						{
							CashRegisterStatusField.RegistrationNumber,
							CashRegisterStatusField.RegistrationNumberPrintFormat
						};

					case "OfdChequeDateTime":
						return new List<CashRegisterStatusField>
						{
							CashRegisterStatusField.OfdChequeDateTime
						};

					case "OfdChequeSum":
						return new List<CashRegisterStatusField>
						{
							CashRegisterStatusField.OfdChequeSum
						};

					case "OfdTaxpayerIdNumber":
						return new List<CashRegisterStatusField>
						{
							CashRegisterStatusField.OfdTaxpayerIdNumber
						};

					case "StatusBarInfo":
						return new List<CashRegisterStatusField>
						{
							CashRegisterStatusField.StatusBarInfo
						};

					case "SerialNumber":
						return new List<CashRegisterStatusField>
						{
							CashRegisterStatusField.SerialNumber
						};

					case "SessionNumber":
						return new List<CashRegisterStatusField>
						{
							CashRegisterStatusField.SessionNumber
						};

					case "SalesSumTotal":
						return new List<CashRegisterStatusField>
						{
							CashRegisterStatusField.SalesSumTotal
						};

					case "SalesSum":
						return new List<CashRegisterStatusField>
						{
							CashRegisterStatusField.SalesSum
						};

					case "RefundsCount":
						return new List<CashRegisterStatusField>
						{
							CashRegisterStatusField.RefundsCount
						};

					case "RefundsSum":
						return new List<CashRegisterStatusField>
						{
							CashRegisterStatusField.RefundsSum
						};

					case "CancelCount":
						return new List<CashRegisterStatusField>
						{
							CashRegisterStatusField.CancelCount
						};

					case "CancelSum":
						return new List<CashRegisterStatusField>
						{
							CashRegisterStatusField.CancelSum
						};

					case "CashPaymentSum":
						return new List<CashRegisterStatusField>
						{
							CashRegisterStatusField.CashPaymentSum
						};

					case "NonCashPaymentsSum":
						return new List<CashRegisterStatusField>
						{
							CashRegisterStatusField.NonCashPaymentsSum
						};

					case "SalesCount":
						return new List<CashRegisterStatusField>
						{
							CashRegisterStatusField.SalesCount
						};
				}
			}
			// Fallback for null and unmatched names.
			return new List<CashRegisterStatusField>
			{
				CashRegisterStatusField.ErrorCode
			};
		}

		/// <summary>
		/// Pairs sale types with CASH and buy types with ELECTRON, each with its refund variant.
		/// Any other value throws ArgumentOutOfRangeException.
		/// </summary>
		public static CorrectionDocumentType ConvertToApi(this global::Brarovo.CashServer.Services.Data.AgentTasks.FfdDocumentType type)
		{
			switch (type)
			{
				case FfdDocumentType.Sale:
					return CorrectionDocumentType.CASH;

				case FfdDocumentType.SaleRefund:
					return CorrectionDocumentType.CASH_REFUND;

				case FfdDocumentType.Buy:
					return CorrectionDocumentType.ELECTRON;

				case FfdDocumentType.BuyRefund:
					return CorrectionDocumentType.ELECTRON_REFUND;

				default:
					throw new ArgumentOutOfRangeException("type", type, null);
			}
		}

		/// <summary>
		/// Copies each VAT entry with its taxable and calculated flags and the four amount fields;
		/// a null NdsSum gives an empty list. DocumentType and CorrectionReason use strict mappers
		/// that throw on unlisted values. TaxationSystem uses the lenient mapper, which maps null
		/// to null and unknown names to COMMON.
		/// </summary>
		public static Ffd10CorrectionTask ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.Ffd10CorrectionTask task)
		{
			if (task == null)
			{
				throw new ArgumentNullException(nameof(task));
			}

			var vatSum = new List<CashRegisterVatData>();
			if (task.NdsSum != null)
			{
				foreach (global::Brarovo.Data.CashRegisterVatData vatData in task.NdsSum)
				{
					vatSum.Add(new CashRegisterVatData(
						vatData.TaxId, vatData.IsTaxable, vatData.IsCalculated, vatData.TaxPercent, vatData.TaxName)
					{
						HaveTaxAmount = vatData.HaveTaxAmount,
						TaxAmount = vatData.TaxAmount,
						HaveTaxableSum = vatData.HaveTaxableSum,
						TaxableSum = vatData.TaxableSum
					});
				}
			}
			var apiTask =
				new Ffd10CorrectionTask(task.Id, task.CashierName, task.CashierId,
					task.CashierTaxpayerId)
				{
					DocumentType = task.DocumentType.ConvertToApi(),
					CorrectionReason = task.CorrectionReason.ConvertToApi(),
					CashSum = task.CashSum,
					NonCashSum = task.NonCashSum,
					PrepaymentSum = task.PrepaymentSum,
					CreditSum = task.CreditSum,
					ConsiderationSum = task.ConsiderationSum,
					DocumentDateTime = task.DocumentDateTime,
					DocumentNumber = task.DocumentNumber,
					TaxationSystem = task.TaxationSystem.ConvertToApi(),
					VatSum = vatSum
				};
			return apiTask;
		}

		/// <summary>
		/// Copies the same fields as the sale loop inside the cheque-task conversion. Unlike the
		/// outward constructor, this constructor takes no code or guest name, so those two go
		/// through the initializer. Optional sub-objects are converted only when present.
		/// </summary>
		public static global::Brarovo.Data.ChequeSale ConvertToBrarovo(this ChequeSale task)
		{
			if (task == null)
			{
				throw new ArgumentNullException(nameof(task));
			}

			return new global::Brarovo.Data.ChequeSale(
				task.Name,
				task.Price,
				task.Amount,
				task.Section,
				task.Vat,
				task.DiscountSum,
				task.IncreaseSum,
				task.Sum)
			{
				Code = task.Code,
				GuestName = task.GuestName,
				IsTaxable = task.IsTaxable,
				Comment = task.Comment,
				TaxId = task.TaxId,
				CommodityCode = task.CommodityCode,
				CommodityMark = task.CommodityMark,
				Discount = task.Discount,
				Increase = task.Increase,
				TransferType = task.TransferType.ConvertToBrarovo(),
				ItemCategory = task.ItemCategory,
				Contractor = task.Contractor != null ? task.Contractor.ConvertToBrarovo() : null,
				GtinCode = task.GtinCode,
				ProductId = task.ProductId,
				TaricCode = task.TaricCode,
				Ffd12 = task.Ffd12 != null ? task.Ffd12.ConvertToBrarovo() : null,
				KzChequeSaleData = task.KzChequeSaleData != null ? task.KzChequeSaleData.ConvertToBrarovo() : null,
				UkraineChequeSaleData =
					task.UkraineChequeSaleData != null ? task.UkraineChequeSaleData.ConvertToBrarovo() : null,
				UzChequeSaleData = task.UzChequeSaleData != null ? task.UzChequeSaleData.ConvertToBrarovo() : null,
				IsCalculated = task.IsCalculated,
				IsSplitVat = task.IsSplitVat
			};
		}

		/// <summary>
		/// Copies the command name and each parameter's name and value; a null parameter list
		/// becomes an empty one.
		/// </summary>
		public static CommandExecute ConvertToApi(this global::Brarovo.Data.CommandExecute task)
		{
			if (task == null)
			{
				throw new ArgumentNullException(nameof(task));
			}

			var parameters = new List<ParameterExecute>();
			if (task.Parameters != null)
			{
				foreach (global::Brarovo.Data.ParameterExecute parameter in task.Parameters)
				{
					parameters.Add(new ParameterExecute(parameter.Name, parameter.Value));
				}
			}

			var apiTask = new CommandExecute(task.Name)
			{
				Parameters = parameters
			};

			return apiTask;
		}

		/// <summary>
		/// The internal command and its parameters are built with object initializers rather than
		/// constructors. A null parameter list again becomes empty.
		/// </summary>
		public static global::Brarovo.Data.CommandExecute ConvertToBrarovo(this CommandExecute task)
		{
			if (task == null)
			{
				throw new ArgumentNullException(nameof(task));
			}

			var parameters = new List<global::Brarovo.Data.ParameterExecute>();
			if (task.Parameters != null)
			{
				foreach (ParameterExecute parameter in task.Parameters)
				{
					parameters.Add(new global::Brarovo.Data.ParameterExecute
					{
						Name = parameter.Name,
						Value = parameter.Value
					});
				}
			}
			return new global::Brarovo.Data.CommandExecute
			{
				Name = task.Name,
				Parameters = parameters
			};
		}

		public static CustomerDisplayTextTask ConvertToApi(
			this Brarovo.CashServer.Services.Data.AgentTasks.CustomerDisplayTextTask task)
		{
			if (task == null)
			{
				throw new ArgumentNullException(nameof(task));
			}

			// Carries only the display timeout and the four corner texts; no task id or cashier
			// data is passed.
			return new CustomerDisplayTextTask(task.MaxShowTimeMillis, task.TopLeft, task.TopRight, task.BottomLeft,
				task.BottomRight);
		}

		public static ZReportTask ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.ZReportTask task)
		{
			if (task == null)
			{
				throw new ArgumentNullException(nameof(task));
			}

			// The tape-print flag comes first, followed by the id and cashier fields shared by the
			// report and session tasks.
			return new ZReportTask(task.PrintCashRegisterTape, task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId);
		}

		public static XReportTask ConvertToApi(this global::Brarovo.CashServer.Services.Data.AgentTasks.XReportTask task)
		{
			if (task == null)
			{
				throw new ArgumentNullException(nameof(task));
			}

			return new XReportTask(task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId);
		}

		public static OpenSessionTask ConvertToApi(
			this Brarovo.CashServer.Services.Data.AgentTasks.OpenSessionTask task)
		{
			if (task == null)
			{
				throw new ArgumentNullException(nameof(task));
			}

			return new OpenSessionTask(task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId);
		}

		public static PrintTextTask ConvertToApi(
			this Brarovo.CashServer.Services.Data.AgentTasks.PrintTextTask task)
		{
			if (task == null)
			{
				throw new ArgumentNullException(nameof(task));
			}

			return new PrintTextTask(task.Document, task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId);
		}

		public static PayInTask ConvertToApi(
			this Brarovo.CashServer.Services.Data.AgentTasks.PayInTask task)
		{
			if (task == null)
			{
				throw new ArgumentNullException(nameof(task));
			}

			// The sum precedes the id and cashier fields; pay-out uses the same order.
			return new PayInTask(task.Sum, task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId);
		}

		public static PayOutTask ConvertToApi(
			this Brarovo.CashServer.Services.Data.AgentTasks.PayOutTask task)
		{
			if (task == null)
			{
				throw new ArgumentNullException(nameof(task));
			}

			return new PayOutTask(task.Sum, task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId);
		}

		public static DirectIoTask ConvertToApi(
			this Brarovo.CashServer.Services.Data.AgentTasks.DirectIoTask task)
		{
			if (task == null)
			{
				throw new ArgumentNullException(nameof(task));
			}

			// The command goes through the outward command conversion, which throws
			// ArgumentNullException when Command is null.
			var apiTask = new DirectIoTask(task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId)
			{
				Command = task.Command.ConvertToApi()
			};

			return apiTask;
		}

        public static CheckFfd12MarkingTask ConvertToApi(
	        this Brarovo.CashServer.Services.Data.AgentTasks.CheckFfd12MarkingTask task)
        {
	        if (task == null)
	        {
		        throw new ArgumentNullException(nameof(task));
	        }

	        // The sale goes through the outward sale conversion, which returns null for a null or
	        // comment sale. So ChequeSale here can end up null without an exception, unlike the
	        // inward marking-check conversion.
	        var apiTask = new CheckFfd12MarkingTask(task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId)
	        {
		        ChequeSale = task.ChequeSale.ConvertToApi()
	        };

	        return apiTask;
        }

        public static InternalCustomerDisplaySettings ConvertToApi(
			this global::Brarovo.Data.InternalCustomerDisplaySettings task)
		{
			if (task == null)
			{
				throw new ArgumentNullException(nameof(task));
			}

			// Copies the enabled flag, idle text and the character and row counts one to one.
			return new InternalCustomerDisplaySettings(task.IsEnabled, task.IdleText, task.Chars, task.Rows);
		}

		/// <summary>
		/// Maps OwnInitiative to SELF_DECISION and Warrant to ORDER. Any other value throws, and
		/// the reverse mapping below does the same.
		/// </summary>
		public static CorrectionReason ConvertToApi(
			this Brarovo.CashServer.Services.Data.AgentTasks.CorrectionReason type)
		{
			switch (type)
			{
				case Brarovo.CashServer.Services.Data.AgentTasks.CorrectionReason.OwnInitiative:
					return CorrectionReason.SELF_DECISION;

				case Brarovo.CashServer.Services.Data.AgentTasks.CorrectionReason.Warrant:
					return CorrectionReason.ORDER;

				default:
					throw new ArgumentOutOfRangeException(nameof(type), type, null);
			}
		}

		public static Brarovo.CashServer.Services.Data.AgentTasks.CorrectionReason ConvertToBrarovo(
			this IxteMexApiV8::IxteMex.Api.Data.Device.Tasks.CorrectionReason type)
		{
			switch (type)
			{
				case CorrectionReason.SELF_DECISION:
					return Brarovo.CashServer.Services.Data.AgentTasks.CorrectionReason.OwnInitiative;

				case CorrectionReason.ORDER:
					return Brarovo.CashServer.Services.Data.AgentTasks.CorrectionReason.Warrant;

				default:
					throw new ArgumentOutOfRangeException(nameof(type), type, null);
			}
		}

		/// <summary>
		/// Member names differ only in style, except BankPayingAgent, which pairs with
		/// BANKING_PAYMENT_AGENT. Unlisted values throw, so adding a member on one side needs a
		/// case here and in the reverse mapping.
		/// </summary>
		public static ChequeTransferType ConvertToApi(
			this global::Brarovo.Data.ChequeSale.ChequeTransferType type)
		{
			switch (type)
			{
				case global::Brarovo.Data.ChequeSale.ChequeTransferType.Agent:
					return ChequeTransferType.AGENT;

				case global::Brarovo.Data.ChequeSale.ChequeTransferType.BankingAgent:
					return ChequeTransferType.BANKING_AGENT;

				case global::Brarovo.Data.ChequeSale.ChequeTransferType.BankPayingAgent:
					return ChequeTransferType.BANKING_PAYMENT_AGENT;

				case global::Brarovo.Data.ChequeSale.ChequeTransferType.Cashier:
					return ChequeTransferType.CASHIER;

				case global::Brarovo.Data.ChequeSale.ChequeTransferType.PaymentAgent:
					return ChequeTransferType.PAYMENT_AGENT;

				case global::Brarovo.Data.ChequeSale.ChequeTransferType.PayingAgent:
					return ChequeTransferType.PAYING_AGENT;

				case global::Brarovo.Data.ChequeSale.ChequeTransferType.Other:
					return ChequeTransferType.OTHER;

				default:
					throw new ArgumentOutOfRangeException(nameof(type), type, null);
			}
		}

		public static global::Brarovo.Data.ChequeSale.ChequeTransferType ConvertToBrarovo(
			this ChequeTransferType type)
		{
			switch (type)
			{
				case ChequeTransferType.AGENT:
					return global::Brarovo.Data.ChequeSale.ChequeTransferType.Agent;

				case ChequeTransferType.BANKING_AGENT:
					return global::Brarovo.Data.ChequeSale.ChequeTransferType.BankingAgent;

				case ChequeTransferType.BANKING_PAYMENT_AGENT:
					return global::Brarovo.Data.ChequeSale.ChequeTransferType.BankPayingAgent;

				case ChequeTransferType.CASHIER:
					return global::Brarovo.Data.ChequeSale.ChequeTransferType.Cashier;

				case ChequeTransferType.PAYMENT_AGENT:
					return global::Brarovo.Data.ChequeSale.ChequeTransferType.PaymentAgent;

				case ChequeTransferType.PAYING_AGENT:
					return global::Brarovo.Data.ChequeSale.ChequeTransferType.PayingAgent;

				case ChequeTransferType.OTHER:
					return global::Brarovo.Data.ChequeSale.ChequeTransferType.Other;

				default:
					throw new ArgumentOutOfRangeException(nameof(type), type, null);
			}
		}

		/// <summary>
		/// The internal taxation system is a reference type matched by its ToString text. Null
		/// gives null, and any name outside the six cases becomes COMMON rather than throwing. The
		/// reverse mapping, by contrast, throws on an unlisted value.
		/// </summary>
		public static TaxationSystem? ConvertToApi(
			this global::Brarovo.Data.TaxationSystem type)
		{
			if (type == null)
			{
				return null;
			}
			switch (type.ToString())
			{
				case "COMMON":
					return TaxationSystem.COMMON;

				case "SIMPLIFIED1":
					return TaxationSystem.SIMPLIFIED1;

				case "SIMPLIFIED2":
					return TaxationSystem.SIMPLIFIED2;

				case "SINGLETAXONIMPUTEDINCOME":
					return TaxationSystem.SINGLETAXONIMPUTEDINCOME;

				case "SINGLEAGRICULTURALTAX":
					return TaxationSystem.SINGLEAGRICULTURALTAX;

				case "PATENT":
					return TaxationSystem.PATENT;

				default:
					return TaxationSystem.COMMON;
			}
		}

		/// <summary>
		/// Null stays null, so a task with no taxation system keeps none internally. A non-null
		/// value outside the six members throws ArgumentOutOfRangeException.
		/// </summary>
		public static global::Brarovo.Data.TaxationSystem ConvertToBrarovo(
			this TaxationSystem? type)
		{
			if (type == null)
			{
				return null;
			}

			switch (type)
			{
				case TaxationSystem.COMMON:
					return global::Brarovo.Data.TaxationSystem.COMMON;

				case TaxationSystem.SIMPLIFIED1:
					return global::Brarovo.Data.TaxationSystem.SIMPLIFIED1;

				case TaxationSystem.SIMPLIFIED2:
					return global::Brarovo.Data.TaxationSystem.SIMPLIFIED2;

				case TaxationSystem.SINGLETAXONIMPUTEDINCOME:
					return global::Brarovo.Data.TaxationSystem.SINGLETAXONIMPUTEDINCOME;

				case TaxationSystem.SINGLEAGRICULTURALTAX:
					return global::Brarovo.Data.TaxationSystem.SINGLEAGRICULTURALTAX;

				case TaxationSystem.PATENT:
					return global::Brarovo.Data.TaxationSystem.PATENT;

				default:
					throw new ArgumentOutOfRangeException(nameof(type), type, null);
			}
		}

		/// <summary>
		/// One to one for every API field except RegistrationNumberPrintFormat. Any value not
		/// listed throws.
		/// </summary>
		public static global::Brarovo.Data.CashRegisterStatusField ConvertToBrarovo(
			this CashRegisterStatusField type)
		{
			switch (type)
			{
				case CashRegisterStatusField.ErrorCode:
					return global::Brarovo.Data.CashRegisterStatusField.ErrorCode;

				case CashRegisterStatusField.RegisterDateTime:
					return global::Brarovo.Data.CashRegisterStatusField.RegisterDateTime;

				case CashRegisterStatusField.IsOfdConnected:
					return global::Brarovo.Data.CashRegisterStatusField.IsOfdConnected;

				case CashRegisterStatusField.SessionStatus:
					return global::Brarovo.Data.CashRegisterStatusField.SessionStatus;

				case CashRegisterStatusField.RestaurantMode:
					return global::Brarovo.Data.CashRegisterStatusField.RestaurantMode;

				case CashRegisterStatusField.OfflineMode:
					return global::Brarovo.Data.CashRegisterStatusField.OfflineMode;

				case CashRegisterStatusField.FiscalStorage:
					return global::Brarovo.Data.CashRegisterStatusField.FiscalStorage;

				case CashRegisterStatusField.ExtendedStatus:
					return global::Brarovo.Data.CashRegisterStatusField.ExtendedStatus;

				case CashRegisterStatusField.OfdResponseCode:
					return global::Brarovo.Data.CashRegisterStatusField.OfdResponseCode;

				case CashRegisterStatusField.FnResponseCode:
					return global::Brarovo.Data.CashRegisterStatusField.FnResponseCode;

				case CashRegisterStatusField.OfdBufferedDocuments:
					return global::Brarovo.Data.CashRegisterStatusField.OfdBufferedDocuments;

				case CashRegisterStatusField.OfdDocumentNumber:
					return global::Brarovo.Data.CashRegisterStatusField.OfdDocumentNumber;

				case CashRegisterStatusField.OfdFirstUnsentDocumentNumber:
					return global::Brarovo.Data.CashRegisterStatusField.OfdFirstUnsentDocumentNumber;

				case CashRegisterStatusField.OfdUrl:
					return global::Brarovo.Data.CashRegisterStatusField.OfdUrl;

				case CashRegisterStatusField.OfdOrgName:
					return global::Brarovo.Data.CashRegisterStatusField.OfdOrgName;

				case CashRegisterStatusField.OfdSalesAddress:
					return global::Brarovo.Data.CashRegisterStatusField.OfdSalesAddress;

				case CashRegisterStatusField.RegistrationNumber:
					return global::Brarovo.Data.CashRegisterStatusField.RegistrationNumber;

				case CashRegisterStatusField.OfdChequeDateTime:
					return global::Brarovo.Data.CashRegisterStatusField.OfdChequeDateTime;

				case CashRegisterStatusField.OfdChequeSum:
					return global::Brarovo.Data.CashRegisterStatusField.OfdChequeSum;

				case CashRegisterStatusField.OfdTaxpayerIdNumber:
					return global::Brarovo.Data.CashRegisterStatusField.OfdTaxpayerIdNumber;

				case CashRegisterStatusField.StatusBarInfo:
					return global::Brarovo.Data.CashRegisterStatusField.StatusBarInfo;

				case CashRegisterStatusField.SerialNumber:
					return global::Brarovo.Data.CashRegisterStatusField.SerialNumber;

				case CashRegisterStatusField.SessionNumber:
					return global::Brarovo.Data.CashRegisterStatusField.SessionNumber;

				case CashRegisterStatusField.SalesSumTotal:
					return global::Brarovo.Data.CashRegisterStatusField.SalesSumTotal;

				case CashRegisterStatusField.SalesSum:
					return global::Brarovo.Data.CashRegisterStatusField.SalesSum;

				case CashRegisterStatusField.RefundsCount:
					return global::Brarovo.Data.CashRegisterStatusField.RefundsCount;

				case CashRegisterStatusField.RefundsSum:
					return global::Brarovo.Data.CashRegisterStatusField.RefundsSum;

				case CashRegisterStatusField.CancelCount:
					return global::Brarovo.Data.CashRegisterStatusField.CancelCount;

				case CashRegisterStatusField.CancelSum:
					return global::Brarovo.Data.CashRegisterStatusField.CancelSum;

				case CashRegisterStatusField.CashPaymentSum:
					return global::Brarovo.Data.CashRegisterStatusField.CashPaymentSum;

				case CashRegisterStatusField.NonCashPaymentsSum:
					return global::Brarovo.Data.CashRegisterStatusField.NonCashPaymentsSum;

				// The print-format field has no internal counterpart and is folded into
				// RegistrationNumber, matching the one-to-two expansion in the outward mapping.
				case CashRegisterStatusField.RegistrationNumberPrintFormat:
					return global::Brarovo.Data.CashRegisterStatusField.RegistrationNumber;

				case CashRegisterStatusField.SalesCount:
					return global::Brarovo.Data.CashRegisterStatusField.SalesCount;

				default:
					throw new ArgumentOutOfRangeException(nameof(type), type, null);
			}
		}

		/// <summary>
		/// Maps the three e-invoice states by name and throws on anything else; the reverse mapping
		/// below is its exact inverse.
		/// </summary>
		public static EInvoiceType ConvertToApi(this Brarovo.CashServer.Services.Data.EInvoiceType type)
		{
			switch (type)
			{
				case global::Brarovo.CashServer.Services.Data.EInvoiceType.ENotConnected:
					return EInvoiceType.ENotConnected;
				case global::Brarovo.CashServer.Services.Data.EInvoiceType.ESent:
					return EInvoiceType.ESent;
				case global::Brarovo.CashServer.Services.Data.EInvoiceType.EReceived:
					return EInvoiceType.EReceived;
				default:
					throw new ArgumentOutOfRangeException(nameof(type), type, null);
			}
		}

		public static Brarovo.CashServer.Services.Data.EInvoiceType ConvertToBrarovo(this EInvoiceType type)
		{
			switch (type)
			{
				case EInvoiceType.ENotConnected:
					return global::Brarovo.CashServer.Services.Data.EInvoiceType.ENotConnected;
				case EInvoiceType.ESent:
					return global::Brarovo.CashServer.Services.Data.EInvoiceType.ESent;
				case EInvoiceType.EReceived:
					return global::Brarovo.CashServer.Services.Data.EInvoiceType.EReceived;
				default:
					throw new ArgumentOutOfRangeException(nameof(type), type, null);
			}
		}
	}
}
