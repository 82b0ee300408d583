/*
 * Converts device data between the V7 device API model, reached through the IxteMexApiV7 extern
 * alias, and the cash-server model, in both directions. Inbound, device info and settings become
 * cash-server settings: cash-register settings are told apart by runtime type, and both kinds are
 * built through the service data factory. Inbound results for cash register totals, status, direct
 * IO, marking checks, query info and scale weight are wrapped in cash-server result objects. Each
 * is stamped with the configured agent id, the current local time in Unix milliseconds, the
 * machine name, a null task id and success set to true. Outbound, agent post results are mapped to
 * API result types, and every public converter throws ArgumentNullException on a null input.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Data.Device;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.CashServer.Services.Data;
using IxteMexApiV7::IxteMex.Api.Data.Device;
using IxteMexApiV7::IxteMex.Api.Data.Device.Results;
using IxteMexApiV7::IxteMex.Api.Data.Device.Settings;
using IxteMexApiV7::IxteMex.Api.Data.Device.Tasks;
using RequiredParameter = Brarovo.Data.RequiredParameter;
using SupportedCommand = Brarovo.Data.SupportedCommand;
using CashServerDeviceInfo = Brarovo.CashServer.Services.Data.Device.DeviceInfo;
using CashRegisterResult = Brarovo.Data.CashRegisterResult;
using CashRegisterVatData = Brarovo.Data.CashRegisterVatData;
using FiscalRegisterTaxItem = Brarovo.Data.FiscalRegisterTaxItem;
using CashRegisterStatus = Brarovo.CashServer.Services.Data.Device.CashRegisterStatus;
using DirectIoResult = Brarovo.CashServer.Services.Data.AgentTasks.DirectIoResult;
using CheckFfd12MarkingResult = Brarovo.CashServer.Services.Data.AgentTasks.CheckFfd12MarkingResult;
using QueryInfoResult = Brarovo.Data.QueryInfoResult;
using ScaleWeightResult = Brarovo.Data.ScaleWeightResult;

namespace IxteMex.Api.V7.Extensions {
	/// <summary>
	/// All mappers share the name ConvertToBrarovo or ConvertToApi, and the compiler picks an
	/// overload from the static type of the receiver, so the private helpers are reached only
	/// through these overloads.
	/// </summary>
	static class AgentResultsExtensions {
		/// <summary>
		/// Keeps the order and count of the commands. A command whose Parameters is null gets null
		/// parameters rather than an empty list, because the null-conditional skips the parameter
		/// mapper, which would throw on null.
		/// </summary>
		static List<SupportedCommand> ConvertToBrarovo(this IReadOnlyCollection<IxteMexApiV7::IxteMex.Api.Data.Device.Tasks.SupportedCommand> supportedCommands) {
			if(supportedCommands == null)
				throw new ArgumentNullException(nameof(supportedCommands));

			return supportedCommands
				.Select(supportedCommand => new
					SupportedCommand(
						supportedCommand.Name,
						supportedCommand.ResourceName,
						supportedCommand.Parameters?.ConvertToBrarovo()))
				.ToList();
		}

		/// <summary>
		/// Throws on a null collection, so callers have to guard against null first, as the command
		/// mapper does with ?.; otherwise each parameter maps one to one.
		/// </summary>
		static List<RequiredParameter> ConvertToBrarovo(this IReadOnlyCollection<IxteMexApiV7::IxteMex.Api.Data.Device.Tasks.RequiredParameter> parameters) {
			if(parameters == null)
				throw new ArgumentNullException(nameof(parameters));

			return parameters.Select(parameter => new RequiredParameter(parameter.Name, parameter.ResourceName, parameter.ResourceTip, parameter.Type))
				.ToList();
		}

		/// <summary>
		/// Device info without settings is rejected with ArgumentException rather than mapped to
		/// empty settings. The comment becomes the status text, and State supplies both the
		/// converted state code and its display name.
		/// </summary>
		public static CashServerDeviceInfo ConvertToBrarovo(this IxteMexApiV7::IxteMex.Api.Data.Device.Results.DeviceInfo result) {
			if(result == null)
				throw new ArgumentNullException(nameof(result));
			if(result.Settings == null)
				throw new ArgumentException("Device information does not contain device settings.");

			return new CashServerDeviceInfo {
				Settings = result.Settings.ConvertToBrarovo(),
				Status = result.Comment,
				StateCode = result.State.ConvertToBrarovo(),
				StateDescription = result.State.GetName()
			};
		}

		public static ExternalDeviceSettings ConvertToBrarovo(this IxteMexApiV7::IxteMex.Api.Data.Device.Settings.DeviceSettings settings) {
			if(settings == null)
				throw new ArgumentNullException(nameof(settings));

			// A null settings list counts as empty, and null entries are dropped. The Select is
			// deferred, so each entry is converted, and an unknown kind throws, only when the
			// sequence is enumerated.
			var deviceSettings = (settings.Settings ?? Enumerable.Empty<DeviceSetting>()).Where(setting => setting != null)
					.Select(setting => setting.ConvertToBrarovo());

			// Only CashRegisterSettings gets payment types, taxes, font width and OFD protocol
			// version. Any other DeviceSettings subtype is built as scale settings with just the
			// common fields.
			switch(settings) {
				case CashRegisterSettings cashRegisterSettings: {
						// A null payment type or tax list becomes an empty sequence. Like the
						// general settings, these projections are deferred until enumerated.
						var paymentItems = (cashRegisterSettings.FiscalRegisterPaymentTypes ?? Enumerable.Empty<IxteMexApiV7::IxteMex.Api.Data.Device.Settings.FiscalRegisterPaymentType>()).Select(item =>
							new FiscalRegisterPaymentItem() {
								PaymentId = item.Id,
								PaymentName = item.Name
							});

						var taxItems = (cashRegisterSettings.FiscalRegisterTaxItems ?? Enumerable.Empty<IxteMexApiV7::IxteMex.Api.Data.Device.Results.FiscalRegisterTaxItem>()).Select(item =>
							new FiscalRegisterTaxItem() {
								TaxId = item.TaxId,
								IsTaxable = item.IsTaxable,
								IsCalculated = item.IsCalculated,
								TaxPercent = item.TaxPercent,
								TaxName = item.TaxName
							});

						// Font0Width and OfdProtocolVersion go through the generic setting mapper
						// and are then cast with as. If the device sends Font0Width as, say, a
						// string setting, the factory receives null for it instead of an
						// exception. The third argument is null in both branches.
						return ServiceFactory.Instance.DataFactory.CreateCashRegisterSettings(
							cashRegisterSettings.Autorun,
							cashRegisterSettings.FriendlyName,
							null,
							cashRegisterSettings.Code,
							deviceSettings,
							cashRegisterSettings.Font0Width?.ConvertToBrarovo() as ExternalDeviceNumberSetting,
							cashRegisterSettings.OfdProtocolVersion?.ConvertToBrarovo() as ExternalDeviceCustomEnumSetting,
							taxItems,
							paymentItems);
					}
				default:
					return ServiceFactory.Instance.DataFactory.CreateScaleSettings(
						settings.Autorun,
						settings.FriendlyName,
						null,
						settings.Code,
						deviceSettings);
			}
		}

		/// <summary>
		/// Picks the target setting class by the runtime subtype of the API setting. Number
		/// settings carry their kind and the min and max bounds, string settings take the value in
		/// the constructor and MaxLength afterwards, and custom enums copy each option with its
		/// IsDefault flag.
		/// </summary>
		static ExternalDeviceSetting ConvertToBrarovo(this DeviceSetting apiExternalDeviceSetting) {
			switch(apiExternalDeviceSetting) {
				case DeviceBooleanSetting booleanSetting:
					return new ExternalDeviceBooleanSetting(booleanSetting.Name, booleanSetting.Label) {
						Value = booleanSetting.Value
					};
				case DeviceNumberSetting numberSetting:
					return new ExternalDeviceNumberSetting(
							numberSetting.Name,
							numberSetting.Label,
							numberSetting.SettingKind.ConvertToBrarovo(),
							numberSetting.MinValue,
							numberSetting.MaxValue) {
						Value = numberSetting.Value
					};
				case DeviceStringSetting stringSetting:
					return new ExternalDeviceStringSetting(stringSetting.Name, stringSetting.Label, stringSetting.Value) {
						MaxLength = stringSetting.MaxLength
					};
				case DeviceCustomEnumSetting customEnumSetting:
					// The enum options are copied at once into a new list that keeps their order,
					// unlike the deferred outer sequence.
					return new ExternalDeviceCustomEnumSetting(customEnumSetting.Name, customEnumSetting.Label, customEnumSetting.IsList) {
						Values = customEnumSetting
							.Values
							.Select(apiValue => new ExternalDeviceCustomEnumSettingValue(apiValue.Name, apiValue.Label) {
								IsDefault = apiValue.IsDefault
							})
							.ToList()
					};

				// Устройство прислало неизвестный тип настроек.
				default:
					// Because the caller's Select is deferred, this exception surfaces when the
					// settings sequence is enumerated, not when the conversion is requested.
					throw new NotSupportedException("Unknown source type");
			}
		}

		/// <summary>
		/// Maps the agent-side result back to the API result type that the device side expects.
		/// </summary>
		public static PostResult ConvertToApi(this AgentPostResult result) {
			if(result == null)
				throw new ArgumentNullException(nameof(result));

			// Patterns are tested top to bottom and the first match wins, so an error result is
			// checked first, then a cash register result, then a plain ok result. Any other type
			// throws.
			switch(result) {
				case AgentErrorResult agentErrorResult:
					return new ErrorResult(agentErrorResult.Details) {
						Success = agentErrorResult.Success,
						Message = agentErrorResult.Message
					};
				case CashRegisterResult cashRegisterResult:
					return cashRegisterResult.ConvertToApi();
				case AgentOkResult agentOkResult:
					return new OkResult(agentOkResult.Warnings) {
						Success = agentOkResult.Success,
						Message = agentOkResult.Message
					};
				
				// Неожиданный результат.
				default:
					throw new NotSupportedException("Unknown source type");
			}
		}

		/// <summary>
		/// The outbound counterpart of the inbound cash register conversion further down, reached
		/// only from ConvertToApi on a CashRegisterResult.
		/// </summary>
		static IxteMexApiV7::IxteMex.Api.Data.Device.Results.CashRegisterResult ConvertToApi(this CashRegisterResult result) {
			if(result == null)
				throw new ArgumentNullException(nameof(result));

			// The document number is stored as text on this side. It is parsed with integer style
			// and invariant culture: " 42 " gives 42 and "-7" gives -7, while "42.0", "1,000", an
			// empty string or null give a null document number.
			int? documentNumber = int.TryParse(result.DocumentNumber, NumberStyles.Integer, CultureInfo.InvariantCulture, out int documentNumberValue)
				? documentNumberValue
				: null;

			// Only the sums, session, serial, document, sale and bill numbers and the clock are
			// passed on. Warnings and the VAT totalizers are not part of the API result.
			return new IxteMexApiV7::IxteMex.Api.Data.Device.Results.CashRegisterResult(
				result.CashSum,
				result.TotalIncomeSum,
				result.Session,
				result.SerialNumber,
				documentNumber,
				result.SaleNumber,
				result.BillNumber,
				result.RtcDateTime) {
					// Success and Message are set after construction through the object
					// initializer.
					Success = result.Success,
					Message = result.Message
				};
		}

		/// <summary>
		/// The API result carries no device id, so the caller supplies it. Each nullable API value
		/// becomes a value plus a Have flag. For example, a null Session gives Session 0 with
		/// HaveSession false, so a real session 0 still reads as present.
		/// </summary>
		public static CashRegisterResult ConvertToBrarovo(this IxteMexApiV7::IxteMex.Api.Data.Device.Results.CashRegisterResult result, Guid deviceId) {
			if(result == null)
				throw new ArgumentNullException(nameof(result));

			// Read from the global configuration on every call rather than cached.
			var agentId = ServiceFactory.Instance.Config.CashServerConfig.AgentId;

			var brarovoResult = new CashRegisterResult {
				AgentId = agentId,
				LocalTime = DateTimeOffset.Now.ToUnixTimeMilliseconds(),
				Name = Environment.MachineName,
				TaskId = null,
				Success = true,
				Message = null,
				Warnings = false,
				DeviceId = deviceId,
				CashSum = result.CashSum,
				HaveCashSum = result.CashSum != null,
				TotalIncomeSum = result.TotalIncomeSum,
				HaveTotalIncomeSum = result.TotalIncomeSum != null,
				Session = result.Session ?? default(int),
				HaveSession = result.Session != null,
				SerialNumber = result.SerialNumber,
				HaveSerial = result.SerialNumber != null,
				DocumentNumber = result.DocumentNumber?.ToString(CultureInfo.InvariantCulture),
				HaveDocument = result.DocumentNumber != null,
				HaveSaleNumber = result.SaleNumber != null,
				HaveBillNumber = result.BillNumber != null,
				HaveDailyVatTotalizers = result.DailyVatTotalizers != null,
				HaveChequeVatTotalizers = result.ChequeVatTotalizers != null,
				HaveRtcDateTime = result.RtcDateTime != null,
				RtcDateTime = result.RtcDateTime,
				SaleNumber = result.SaleNumber ?? default(int),
				BillNumber = result.BillNumber ?? default(int)
			};

			// Totalizers are appended to the result's existing lists, each converted by the VAT
			// overload chosen through the method group. A null list leaves the target unchanged,
			// and its Have flag is already false.
			if(result.DailyVatTotalizers != null)
				brarovoResult.DailyVatTotalizers.AddRange(result.DailyVatTotalizers.Select(ConvertToBrarovo));

			if(result.ChequeVatTotalizers != null)
				brarovoResult.ChequeVatTotalizers.AddRange(result.ChequeVatTotalizers.Select(ConvertToBrarovo));

			return brarovoResult;
		}

		/// <summary>
		/// Copies the VAT entry field by field. HaveTaxAmount and HaveTaxableSum are taken from the
		/// API as sent rather than derived from null checks.
		/// </summary>
		static CashRegisterVatData ConvertToBrarovo(this IxteMexApiV7::IxteMex.Api.Data.Device.Results.CashRegisterVatData result) {
			if(result == null)
				throw new ArgumentNullException(nameof(result));

			return new CashRegisterVatData {
				IsTaxable = result.IsTaxable,
				IsCalculated = result.IsCalculated,
				TaxId = result.TaxId,
				TaxPercent = result.TaxPercent,
				TaxName = result.TaxName,
				TaxAmount = result.TaxAmount,
				TaxableSum = result.TaxableSum,
				HaveTaxAmount = result.HaveTaxAmount,
				HaveTaxableSum = result.HaveTaxableSum
			};
		}

		public static CashRegisterStatus ConvertToBrarovo(this IxteMexApiV7::IxteMex.Api.Data.Device.Results.CashRegisterStatus result, Guid deviceId) {
			if(result == null)
				throw new ArgumentNullException(nameof(result));

			// Uses Number style, unlike the Integer style used for cash register document numbers.
			// "1,234" gives 1234 and "12.0" gives 12, while "12.5", null or text fail and leave
			// HaveOfdDocumentNumber false with 0 as the value.
			var documentNumberParseSucceeded =
				int.TryParse(result.OfdDocumentNumber, NumberStyles.Number, CultureInfo.InvariantCulture, out var ofdDocumentNumberValue);

			// Most optional fields follow the value-plus-Have pattern with type defaults, such as
			// 0 or false, when they are absent. HaveRegisterDateTime is copied as sent.
			// HaveStatusBarInfo uses IsNullOrWhiteSpace, so "   " is flagged as missing even
			// though the text itself is still copied.
			return new CashRegisterStatus {
				AgentId = ServiceFactory.Instance.Config.CashServerConfig.AgentId,
				LocalTime = DateTimeOffset.Now.ToUnixTimeMilliseconds(),
				Name = Environment.MachineName,
				TaskId = null,
				Success = true,
				Message = null,
				Warnings = false,
				DeviceId = deviceId,
				HaveErrorCode = result.ErrorCode != null,
				HaveRegisterDateTime = result.HaveRegisterDateTime,
				RegisterDateTime = result.RegisterDateTime,
				HaveIsOfdConnected = result.IsOfdConnected != null,
				HaveSessionStatus = result.SessionStatus != null,
				HaveRestaurantMode = result.RestaurantMode != null,
				HaveOfflineMode = result.OfflineMode != null,
				HaveFiscalStorage = result.FiscalStorage != null,
				HaveExtendedStatus = result.ExtendedStatus != null,
				ExtendedStatus = result.ExtendedStatus,
				HaveOfdResponseCode = result.OfdResponseCode != null,
				HaveFnResponseCode = result.FnResponseCode != null,
				HaveOfdBufferedDocuments = result.OfdBufferedDocuments != null,
				HaveOfdDocumentNumber = documentNumberParseSucceeded,
				OfdDocumentNumber = documentNumberParseSucceeded ? ofdDocumentNumberValue : default(int),
				HaveOfdUrl = result.OfdUrl != null,
				OfdUrl = result.OfdUrl,
				HaveOfdOrgName = result.OfdOrgName != null,
				OfdOrgName = result.OfdOrgName,
				HaveOfdSalesAddress = result.OfdSalesAddress != null,
				OfdSalesAddress = result.OfdSalesAddress,
				HaveRegistrationNumber = result.OfdKkmRegistrationNumber != null,
				RegistrationNumber = result.OfdKkmRegistrationNumber,
				HaveOfdChequeDateTime = result.OfdChequeDateTime != null,
				OfdChequeDateTime = result.OfdChequeDateTime,
				HaveOfdChequeSum = result.OfdChequeSum != null,
				ErrorCode = result.ErrorCode ?? default(int),
				IsOfdConnected = result.IsOfdConnected ?? default(bool),
				SessionStatus = result.SessionStatus ?? default(int),
				RestaurantMode = result.RestaurantMode ?? default(bool),
				OfflineMode = result.OfflineMode ?? default(bool),
				FiscalStorage = result.FiscalStorage ?? default(bool),
				OfdResponseCode = result.OfdResponseCode ?? default(int),
				FnResponseCode = result.FnResponseCode ?? default(int),
				OfdBufferedDocuments = result.OfdBufferedDocuments ?? default(int),
				OfdChequeSum = result.OfdChequeSum ?? default(int),
				HaveOfdTaxpayerIdNumber = result.OfdTaxpayerIdNumber != null,
				OfdTaxpayerIdNumber = result.OfdTaxpayerIdNumber,
				HaveStatusBarInfo = !string.IsNullOrWhiteSpace(result.StatusBarInfo),
				StatusBarInfo = result.StatusBarInfo
			};
		}

		/// <summary>
		/// Unlike the other inbound results, this one takes its message from the API result. A
		/// missing document becomes an empty line list before it is turned into XML, and resultData
		/// starts empty.
		/// </summary>
		public static DirectIoResult ConvertToBrarovo(this IxteMexApiV7::IxteMex.Api.Data.Device.Results.DirectIoResult result, Guid deviceId) {
			if(result == null)
				throw new ArgumentNullException(nameof(result));

			return new DirectIoResult(
				agentId: ServiceFactory.Instance.Config.CashServerConfig.AgentId,
				localTime: DateTimeOffset.Now.ToUnixTimeMilliseconds(),
				name: Environment.MachineName,
				taskId: null,
				success: true,
				message: result.Message,
				warnings: false,
				deviceId: deviceId,
				document: (result.Document?.Lines ?? new List<string>()).DocumentLinesToXElement(),
				resultData: new Dictionary<string, string>());
		}

		/// <summary>
		/// The error description counts as present whenever it is non-empty, so whitespace-only
		/// text sets the flag. Each nullable code maps to its value or 0, plus a matching Have
		/// flag.
		/// </summary>
		public static CheckFfd12MarkingResult ConvertToBrarovo(this IxteMexApiV7::IxteMex.Api.Data.Device.Results.CheckFfd12MarkingResult result, Guid deviceId) {
			if(result == null)
				throw new ArgumentNullException(nameof(result));

			return new CheckFfd12MarkingResult(
				agentId: ServiceFactory.Instance.Config.CashServerConfig.AgentId,
				localTime: DateTimeOffset.Now.ToUnixTimeMilliseconds(),
				name: Environment.MachineName,
				taskId: null,
				success: true,
				message: null,
				warnings: false,
				deviceId: deviceId) {
					IsOnlineValidationError = result.IsOnlineValidationError,
					HaveOnlineValidationErrorDescription = !string.IsNullOrEmpty(result.OnlineValidationErrorDescription),
					OnlineValidationErrorDescription = result.OnlineValidationErrorDescription,
					HaveItemProcessCode = result.ItemProcessCode != null,
					ItemProcessCode = result.ItemProcessCode ?? default(int),
					HaveMarkingCodeType = result.MarkingCodeType != null,
					MarkingCodeType = result.MarkingCodeType ?? default(int),
					HaveMarkingParseResult = result.MarkingParseResult != null,
					MarkingParseResult = result.MarkingParseResult ?? default(int),
					HaveLocalValidateResult = result.LocalValidateResult != null,
					LocalValidateResult = result.LocalValidateResult ?? default(int),
					HaveOnlineValidateResult = result.OnlineValidateResult != null,
					OnlineValidateResult = result.OnlineValidateResult ?? default(int),
					HaveItemStatusCode = result.ItemStatusCode != null,
					ItemStatusCode = result.ItemStatusCode ?? default(int)
				};
		}

		public static QueryInfoResult ConvertToBrarovo(this IxteMexApiV7::IxteMex.Api.Data.Device.Results.QueryInfoResult result, Guid deviceId) {
			if(result == null)
				throw new ArgumentNullException(nameof(result));

			// A null command list becomes an empty list, because the collection mapper throws on
			// null.
			var supportedCommands = result.SupportedCommands != null
				? result.SupportedCommands.ConvertToBrarovo()
				: new List<SupportedCommand>();

			// The result gets new empty lists for payment types and taxes. Only the supported
			// commands and the electronic journal capability come from the API result.
			var paymentItems = new List<FiscalRegisterPaymentTypeInfo>();
			var taxes = new List<FiscalRegisterTaxItem>();

			return new QueryInfoResult(
					agentId: ServiceFactory.Instance.Config.CashServerConfig.AgentId,
					localTime: DateTimeOffset.Now.ToUnixTimeMilliseconds(),
					name: Environment.MachineName,
					taskId: null,
					success: true,
					message: null,
					warnings: false,
					deviceId: deviceId) {
					PaymentTypesInfo = paymentItems,
					TaxesInfo = taxes,
					SupportedCommands = supportedCommands,
					CapQueryElectronicJournalByLastSession = result.CapQueryElectronicJournalByLastSession
				};
		}

		/// <summary>
		/// Wraps the reported weight, which is copied unchanged, with the same agent, time and
		/// machine stamping as the other inbound results.
		/// </summary>
		public static ScaleWeightResult ConvertToBrarovo(this IxteMexApiV7::IxteMex.Api.Data.Device.Results.ScaleWeightResult result, Guid deviceId) {
			if(result == null)
				throw new ArgumentNullException(nameof(result));

			return new ScaleWeightResult(
				agentId: ServiceFactory.Instance.Config.CashServerConfig.AgentId,
				localTime: DateTimeOffset.Now.ToUnixTimeMilliseconds(),
				name: Environment.MachineName,
				taskId: null,
				success: true,
				message: null,
				warnings: false,
				deviceId: deviceId,
				weight: result.Weight);
		}
	}
}
