/*
 * Converts between the device plugin API types, reached through an extern alias, and the cash
 * server's internal protocol types, in both directions. The ConvertToBrarovo methods wrap an API
 * payload in an internal result. That result is stamped with the agent id read from ServiceFactory
 * configuration, the current local time in Unix milliseconds, the machine name, a null task id and
 * the caller's device id; most of them also force success true, no message and no warnings. The
 * ConvertToApi methods drop that envelope and map only the payload back. Optional values are
 * nullable on the API side but stored as a value plus a Have flag internally. A null value becomes
 * flag false with a default value, and a false flag turns back into null. Composite converters
 * delegate to item converters for settings, VAT totals, commands, fiscal module errors and
 * warnings, and PLU items. The class keeps no state of its own; it only reads the
 * ServiceFactory.Instance singleton for configuration and the data factory.
 */
extern alias IxteMexApiV10;
namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Brarovo.CashServer.Services;
	using Brarovo.CashServer.Services.Data.AgentTasks;
	using Brarovo.CashServer.Services.Data.Device;
	using Brarovo.CashServer.Services.Data.FrontAgentMessages;

	using IxteMexApiV10::IxteMex.Api.Data.Device.Settings;
	using GetFiscalTagsTask = Brarovo.CashServer.Services.Data.AgentTasks.GetFiscalTagsTask;

	/// <summary>
	/// Extension methods that map device plugin API results and tasks to cash server protocol types
	/// (ConvertToBrarovo) and back (ConvertToApi). Every converter throws ArgumentNullException on
	/// a null source.
	/// </summary>
	internal static class AgentResultsExtensions
	{
		/// <summary>
		/// Сконвертировать ответ API в ответ ОУ ККМ
		/// </summary>
		public static DeviceInfo ConvertToBrarovo(this IxteMexApiV10::IxteMex.Api.Data.Device.Results.DeviceInfo result)
		{
			if (result == null)
			{
				throw new ArgumentNullException(nameof(result));
			}

			// Missing settings are reported as ArgumentException rather than
			// ArgumentNullException, which separates absent nested data from an absent argument;
			// the settings conversion below cannot run without them.
			if (result.Settings == null)
			{
				throw new ArgumentException("Device information does not contain device settings.");
			}

			// StateCode and StateDescription are both derived from the same State value, one
			// through its converter and one through GetName, so they always describe the same
			// state; Status takes the API comment text.
			return new DeviceInfo
			{
				Settings = result.Settings.ConvertToBrarovo(),
				Status = result.Comment,
				StateCode = result.State.ConvertToBrarovo(),
				StateDescription = result.State.GetName()
			};
		}

		/// <summary>
		/// Сконвертировать настройки ОУ ККМ в внутренние настройки
		/// </summary>
		public static Brarovo.Data.ExternalDeviceSettings ConvertToBrarovo(this IxteMexApiV10::IxteMex.Api.Data.Device.Settings.DeviceSettings settings)
		{
			if (settings == null)
			{
				throw new ArgumentNullException(nameof(settings));
			}

			// A null settings collection is treated as empty and null entries are dropped. The
			// query is deferred: the conversion, and any NotSupportedException it raises for an
			// unknown setting type, runs only when the sequence is enumerated, not at this line,
			// and runs again on each enumeration.
			var apiExternalDeviceSettings =
				(settings.Settings ?? Enumerable.Empty<IxteMexApiV10::IxteMex.Api.Data.Device.Settings.DeviceSetting>()).Where(setting => setting != null)
			  .Select((IxteMexApiV10::IxteMex.Api.Data.Device.Settings.DeviceSetting setting) =>
				  {
					  // Calls the single-setting overload below, which dispatches on the runtime
					  // type of the setting.
					  return ConvertToBrarovo(setting);
				  });

			// Only CashRegisterSettings take the extended path with taxes, payment types and the
			// two extra settings; every other DeviceSettings instance is built as scale settings
			// at the end of the method.
			if (settings is CashRegisterSettings cashRegisterSettings)
			{
				// A null payment type list becomes an empty sequence; each entry maps Id to
				// PaymentId and Name to PaymentName. Like the settings query, this is deferred
				// until enumerated.
				var brarovoPaymentTypesInfo = (cashRegisterSettings.FiscalRegisterPaymentTypes ?? Enumerable.Empty<IxteMexApiV10::IxteMex.Api.Data.Device.Settings.FiscalRegisterPaymentType>())
				    .Select((IxteMexApiV10::IxteMex.Api.Data.Device.Settings.FiscalRegisterPaymentType item) =>
					    new Brarovo.Data.FiscalRegisterPaymentItem { PaymentId = item.Id, PaymentName = item.Name });

				// A null tax list becomes an empty sequence; every tax field is copied one-to-one
				// into the internal tax item, also lazily.
				var brarovoTaxItems = (cashRegisterSettings.FiscalRegisterTaxItems ?? Enumerable.Empty<IxteMexApiV10::IxteMex.Api.Data.Device.Results.FiscalRegisterTaxItem>()).Select(item =>
					new Brarovo.Data.FiscalRegisterTaxItem
					{
						TaxId = item.TaxId,
						IsTaxable = item.IsTaxable,
						IsCalculated = item.IsCalculated,
						TaxPercent = item.TaxPercent,
						TaxName = item.TaxName
					});

				// Font0Width and OfdProtocolVersion go through the generic setting converter and
				// are cast down to the expected internal subtype. For example, a number setting
				// comes back as ExternalDeviceNumberSetting. When either setting is null, the
				// null-conditional yields null and null is passed on.
				return ServiceFactory.Instance.DataFactory.CreateCashRegisterSettings(cashRegisterSettings.Autorun,
					cashRegisterSettings.FriendlyName, cashRegisterSettings.FactoryCode, cashRegisterSettings.Description,
					apiExternalDeviceSettings,
					(Brarovo.Data.ExternalDeviceNumberSetting)(cashRegisterSettings.Font0Width?.ConvertToBrarovo()),
					(Brarovo.Data.ExternalDeviceCustomEnumSetting)cashRegisterSettings.OfdProtocolVersion?.ConvertToBrarovo(),
					brarovoTaxItems, brarovoPaymentTypesInfo);
			}

			// Reached for any settings object that is not CashRegisterSettings; only the common
			// fields and the generic setting list are passed.
			return ServiceFactory.Instance.DataFactory.CreateScaleSettings(settings.Autorun, settings.FriendlyName,
				settings.FactoryCode, settings.Description, apiExternalDeviceSettings);
		}

		/// <summary>
		/// Сконвертировать настройку ОУ ККМ в внутренню насшройку
		/// </summary>
		public static Brarovo.Data.ExternalDeviceSetting ConvertToBrarovo(this DeviceSetting apiExternalDeviceSetting)
		{
			// Dispatch is by runtime type. A null argument matches no type pattern and falls to
			// the default branch, so null raises NotSupportedException here rather than
			// ArgumentNullException.
			switch (apiExternalDeviceSetting)
			{
				// A boolean setting carries only name, label and the current Value.
				case DeviceBooleanSetting boolean:
					return new Brarovo.Data.ExternalDeviceBooleanSetting(boolean.Name, boolean.Label) { Value = boolean.Value };
				case DeviceNumberSetting number:
					// SettingKind is converted to the internal kind, and MinValue and MaxValue go
					// into the constructor as the range; Value is assigned afterwards through the
					// initializer.
					return new Brarovo.Data.ExternalDeviceNumberSetting(number.Name, number.Label, number.SettingKind.ConvertToBrarovo(),
							number.MinValue, number.MaxValue)
					{ Value = number.Value };
				case DeviceStringSetting str:
					// The string value is a constructor argument, while MaxLength is set
					// afterwards.
					return new Brarovo.Data.ExternalDeviceStringSetting(str.Name, str.Label, str.Value)
					{ MaxLength = str.MaxLength };
				case DeviceCustomEnumSetting customEnum:
					// The enum values are materialized with ToList, so each value is converted
					// once and the internal setting keeps its own list; IsDefault is copied per
					// value. A null Values collection makes Select throw ArgumentNullException.
					return
						new Brarovo.Data.ExternalDeviceCustomEnumSetting(customEnum.Name, customEnum.Label, customEnum.IsList)
						{
							Values = customEnum.Values.Select(apiValue => new Brarovo.Data.ExternalDeviceCustomEnumSettingValue(
									apiValue.Name, apiValue.Label)
								{ IsDefault = apiValue.IsDefault }).ToList()
						};
				default:
					// Any other DeviceSetting subtype is rejected, which also stops the settings
					// queries above when they are enumerated.
					throw new NotSupportedException("Unknown source type");
			}
		}

		#region [S]AgentPostResult

		/// <summary>
		/// Сконвертировать ответ ОУ ККМ в ответ API
		/// </summary>
		public static IxteMexApiV10::IxteMex.Api.Data.Device.Results.PostResult ConvertToApi(this Brarovo.Data.AgentPostResult result)
		{
			if (result == null)
			{
				throw new ArgumentNullException(nameof(result));
			}

			// Patterns are tried top to bottom, and the first matching case decides which API
			// result type is produced.
			switch (result)
			{
				case Brarovo.Data.AgentErrorResult errorResult:
					// Error details go into the constructor; Success and Message are copied as
					// they stand rather than forced, so the API error result reflects whatever
					// flag the internal result held.
					return new IxteMexApiV10::IxteMex.Api.Data.Device.Results.ErrorResult(errorResult.Details)
					{
						Success = errorResult.Success,
						Message = errorResult.Message
					};

				case Brarovo.Data.CashRegisterResult cashRegisterResult:
					// Delegates to the private cash register overload below, which builds the API
					// result from the device counters.
					return cashRegisterResult.ConvertToApi();

				case Brarovo.Data.AgentOkResult agentOkResult:
					// Warnings are passed to the OK result's constructor; Success and Message are
					// copied unchanged.
					return new IxteMexApiV10::IxteMex.Api.Data.Device.Results.OkResult(agentOkResult.Warnings)
					{
						Success = agentOkResult.Success,
						Message = agentOkResult.Message
					};
			}

			// Reached for any internal result type not matched above.
			throw new NotSupportedException("Unknown source type");
		}

		#region [S]CashRegisterResult

		/// <summary>
		/// Сконвертировать ответ от ОУ ККМ в формат API
		/// </summary>
		private static IxteMexApiV10::IxteMex.Api.Data.Device.Results.CashRegisterResult ConvertToApi(this Brarovo.Data.CashRegisterResult result)
		{
			if (result == null)
			{
				throw new ArgumentNullException(nameof(result));
			}

			// Arguments are positional and must follow the API constructor's parameter order.
			// NearPaperEnd is passed only when HaveNearPaperEnd is set, so an absent reading stays
			// null instead of becoming false.
			return new IxteMexApiV10::IxteMex.Api.Data.Device.Results.CashRegisterResult(
				result.CashSum,
				result.TotalIncomeSum,
				result.Session,
				result.SerialNumber,
				result.DocumentNumber,
				result.SaleNumber,
				result.BillNumber,
				result.RtcDateTime,
				result.DocumentSign,
				result.FnSerialNumber,
				result.HaveNearPaperEnd ? result.NearPaperEnd : null)
			{
				// Success and Message are carried over from the internal result.
				Success = result.Success,
				Message = result.Message
			};
		}

		/// <summary>
		/// Сконвертировать ответ от API в формат ОУ ККМ
		/// </summary>
		public static Brarovo.Data.CashRegisterResult ConvertToBrarovo(this IxteMexApiV10::IxteMex.Api.Data.Device.Results.CashRegisterResult result, Guid deviceId)
		{
			if (result == null)
			{
				throw new ArgumentNullException(nameof(result));
			}

			// The agent id is read from configuration on every call rather than cached, so a
			// configuration change is seen by the next conversion.
			Guid agentId = ServiceFactory.Instance.Config.CashServerConfig.AgentId;

			// The envelope is fixed: success true, no message, no warnings, no task id. Each
			// optional field is copied with a Have flag taken from a null or HasValue check. For
			// example, Session 5 gives Session 5 and HaveSession true, while a null Session gives
			// 0 and false. Reference values such as SerialNumber are copied as-is.
			var brarovoResult = new Brarovo.Data.CashRegisterResult
			{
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
				HaveTotalIncomeSum = result.TotalIncomeSum.HasValue,
				Session = result.Session.GetValueOrDefault(),
				HaveSession = result.Session.HasValue,
				SerialNumber = result.SerialNumber,
				HaveSerial = result.SerialNumber != null,
				DocumentNumber = result.DocumentNumber,
				HaveDocument = result.DocumentNumber != null,
				SaleNumber = result.SaleNumber.GetValueOrDefault(),
				HaveSaleNumber = result.SaleNumber.HasValue,
				BillNumber = result.BillNumber.GetValueOrDefault(),
				HaveBillNumber = result.BillNumber.HasValue,
				HaveDailyVatTotalizers = result.DailyVatTotalizers != null,
				HaveChequeVatTotalizers = result.ChequeVatTotalizers != null,
				HaveRtcDateTime = result.RtcDateTime != null,
				RtcDateTime = result.RtcDateTime,
				HaveDocumentSign = result.DocumentSign != null,
				DocumentSign = result.DocumentSign,
				HaveFnSerialNumber = result.FnSerialNumber != null,
				FnSerialNumber = result.FnSerialNumber,
				HaveNearPaperEnd = result.NearPaperEnd.HasValue,
				NearPaperEnd = result.NearPaperEnd.GetValueOrDefault()
			};

			// AddRange appends to the totalizer lists exposed by the freshly built result, so
			// those lists must already exist after construction. The matching Have flags were set
			// above from the same null checks, so a flag and its list contents agree.
			if (result.DailyVatTotalizers != null)
			{
				// The method group resolves to the private VAT overload by element type; a null
				// element inside the list throws ArgumentNullException there.
				brarovoResult.DailyVatTotalizers.AddRange(result.DailyVatTotalizers.Select(ConvertToBrarovo));
			}

			if (result.ChequeVatTotalizers != null)
			{
				// Cheque-level VAT totals are converted the same way as the daily ones.
				brarovoResult.ChequeVatTotalizers.AddRange(result.ChequeVatTotalizers.Select(ConvertToBrarovo));
			}

			return brarovoResult;
		}

		/// <summary>
		/// Данные итога по ставке
		/// </summary>
		private static Brarovo.Data.CashRegisterVatData ConvertToBrarovo(this IxteMexApiV10::IxteMex.Api.Data.Device.Results.CashRegisterVatData result)
		{
			// Unlike the other optional fields in this class, HaveTaxAmount and HaveTaxableSum are
			// copied from the API object rather than derived from null checks, because the API VAT
			// type already carries those flags.
			if (result == null)
			{
				throw new ArgumentNullException(nameof(result));
			}

			return new Brarovo.Data.CashRegisterVatData
			{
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

		#endregion [S]CashRegisterResult

		#endregion [S]AgentPostResult

		/// <summary>
		/// Сконвертировать статус автомата в статус API
		/// </summary>
		public static IxteMexApiV10::IxteMex.Api.Data.Device.Results.CashRegisterStatus ConvertToApi(this CashRegisterStatus result)
		{
			if (result == null)
			{
				throw new ArgumentNullException(nameof(result));
			}

			// Each value behind a Have flag becomes null when the flag is false, whatever value is
			// stored; for example, HaveSessionNumber false with SessionNumber 0 yields a null
			// SessionNumber. HaveRegisterDateTime is passed along as well. ExtendedStatus and the
			// text and date fields are copied without checks. CancelCount and CancelSum share the
			// single HaveCancelValues flag. The fiscal module lists stay null when null and are
			// otherwise converted entry by entry.
			return new IxteMexApiV10::IxteMex.Api.Data.Device.Results.CashRegisterStatus
			{
				ErrorCode = result.HaveErrorCode ? result.ErrorCode : null,
				HaveRegisterDateTime = result.HaveRegisterDateTime,
				RegisterDateTime = result.HaveRegisterDateTime ? result.RegisterDateTime : null,
				IsOfdConnected = result.HaveIsOfdConnected ? result.IsOfdConnected : null,
				SessionStatus = result.HaveSessionStatus ? result.SessionStatus : null,
				RestaurantMode = result.HaveRestaurantMode ? result.RestaurantMode : null,
				OfflineMode = result.HaveOfflineMode ? result.OfflineMode : null,
				FiscalStorage = result.HaveFiscalStorage ? result.FiscalStorage : null,
				ExtendedStatus = result.ExtendedStatus,
				OfdResponseCode = result.HaveOfdResponseCode ? result.OfdResponseCode : null,
				FnResponseCode = result.HaveFnResponseCode ? result.FnResponseCode : null,
				OfdBufferedDocuments = result.HaveOfdBufferedDocuments ? result.OfdBufferedDocuments : null,
				OfdDocumentNumber = result.HaveOfdDocumentNumber ? result.OfdDocumentNumber : null,
				OfdFirstUnsentDocumentNumber = result.HaveOfdFirstUnsentDocumentNumber
												  ? result.OfdFirstUnsentDocumentNumber
                                                  : null,
				OfdUrl = result.OfdUrl,
				OfdOrgName = result.OfdOrgName,
				OfdSalesAddress = result.OfdSalesAddress,
				RegistrationNumber = result.RegistrationNumber,
				FiscalModuleSerialNumber = result.FiscalModuleSerialNumber,
				FiscalModuleActivationDate = result.FiscalModuleActivationDate,
				FiscalModuleExpirationDate = result.FiscalModuleExpirationDate,
				OfdChequeDateTime = result.HaveOfdChequeDateTime ? result.OfdChequeDateTime : null,
				OfdChequeSum = result.HaveOfdChequeSum ? result.OfdChequeSum : null,
				OfdTaxpayerIdNumber = result.OfdTaxpayerIdNumber,
				StatusBarInfo = result.StatusBarInfo,
				SerialNumber = result.SerialNumber,
				SessionNumber = result.HaveSessionNumber ? result.SessionNumber : null,
				SalesSumTotal = result.HaveSalesSumTotal ? result.SalesSumTotal : null,
				SalesSum = result.HaveSalesSum ? result.SalesSum : null,
				RefundsCount = result.HaveRefundsCount ? result.RefundsCount : null,
				RefundsSum = result.HaveRefundsSum ? result.RefundsSum : null,
				CancelCount = result.HaveCancelValues ? result.CancelCount : null,
				CancelSum = result.HaveCancelValues ? result.CancelSum : null,
				CashPaymentSum = result.HaveCashPaymentSum ? result.CashPaymentSum : null,
				NonCashPaymentsSum = result.HaveNonCashPaymentsSum ? result.NonCashPaymentsSum : null,
				SalesCount = result.HaveSalesCount ? result.SalesCount : null,
				NearPaperEnd = result.HaveNearPaperEnd ? result.NearPaperEnd : null,

				FiscalModuleWarnings = result.FiscalModuleWarnings == null ? null : result.FiscalModuleWarnings.ConvertToApi(),
				FiscalModuleErrors = result.FiscalModuleErrors == null ? null : result.FiscalModuleErrors.ConvertToApi()
			};
		}

		/// <summary>
		/// Сконвертировать статус API в статус ОУ ККМ
		/// </summary>
		public static CashRegisterStatus ConvertToBrarovo(this IxteMexApiV10::IxteMex.Api.Data.Device.Results.CashRegisterStatus result,
			Guid deviceId)
		{
			if (result == null)
			{
				// Same null rule as the other converters, with the parameter name given as a
				// literal.
				throw new ArgumentNullException("result");
			}

			// Agent id comes from configuration for the envelope, as in the other result
			// converters.
			Guid agentId = ServiceFactory.Instance.Config.CashServerConfig.AgentId;

			// Have flags come from null checks, and numeric and boolean values come from
			// GetValueOrDefault, so an absent value is stored as 0, 0.0 or false.
			// HaveStatusBarInfo is true only for non-whitespace text, so "  " gives false while
			// the text itself is still copied. HaveCancelValues needs both the count and the sum.
			// HaveRegisterDateTime is taken straight from the API flag.
			var brarovoResult = new CashRegisterStatus
			{
				AgentId = agentId,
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
				HaveOfdDocumentNumber = result.OfdDocumentNumber != null,
				OfdDocumentNumber = result.OfdDocumentNumber.GetValueOrDefault(),
				OfdFirstUnsentDocumentNumber = result.OfdFirstUnsentDocumentNumber.GetValueOrDefault(),
				HaveOfdFirstUnsentDocumentNumber = result.OfdFirstUnsentDocumentNumber != null,
				HaveOfdUrl = result.OfdUrl != null,
				OfdUrl = result.OfdUrl,
				HaveOfdOrgName = result.OfdOrgName != null,
				OfdOrgName = result.OfdOrgName,
				HaveOfdSalesAddress = result.OfdSalesAddress != null,
				OfdSalesAddress = result.OfdSalesAddress,
				HaveRegistrationNumber = result.RegistrationNumber != null,
				RegistrationNumber = result.RegistrationNumber,
				HaveFiscalModuleSerialNumber = result.FiscalModuleSerialNumber != null,
				FiscalModuleSerialNumber = result.FiscalModuleSerialNumber,
				HaveFiscalModuleActivationDate = result.FiscalModuleActivationDate != null,
				FiscalModuleActivationDate = result.FiscalModuleActivationDate,
				HaveFiscalModuleExpirationDate = result.FiscalModuleExpirationDate != null,
				FiscalModuleExpirationDate = result.FiscalModuleExpirationDate,
				HaveOfdChequeDateTime = result.OfdChequeDateTime != null,
				OfdChequeDateTime = result.OfdChequeDateTime,
				HaveOfdChequeSum = result.OfdChequeSum != null,
				ErrorCode = result.ErrorCode.GetValueOrDefault(),
				IsOfdConnected = result.IsOfdConnected.GetValueOrDefault(),
				SessionStatus = result.SessionStatus.GetValueOrDefault(),
				RestaurantMode = result.RestaurantMode.GetValueOrDefault(),
				OfflineMode = result.OfflineMode.GetValueOrDefault(),
				FiscalStorage = result.FiscalStorage.GetValueOrDefault(),
				OfdResponseCode = result.OfdResponseCode.GetValueOrDefault(),
				FnResponseCode = result.FnResponseCode.GetValueOrDefault(),
				OfdBufferedDocuments = result.OfdBufferedDocuments.GetValueOrDefault(),
				OfdChequeSum = result.OfdChequeSum.GetValueOrDefault(),
				HaveOfdTaxpayerIdNumber = result.OfdTaxpayerIdNumber != null,
				OfdTaxpayerIdNumber = result.OfdTaxpayerIdNumber,
				HaveStatusBarInfo = string.IsNullOrWhiteSpace(result.StatusBarInfo) == false,
				StatusBarInfo = result.StatusBarInfo,
				HaveSerialNumber = result.SerialNumber != null,
				SerialNumber = result.SerialNumber,
				HaveSessionNumber = result.SessionNumber != null,
				SessionNumber = result.SessionNumber.GetValueOrDefault(0),
				HaveSalesSumTotal = result.SalesSumTotal != null,
				SalesSumTotal = result.SalesSumTotal.GetValueOrDefault(0.0),
				HaveSalesSum = result.SalesSum != null,
				SalesSum = result.SalesSum.GetValueOrDefault(0.0),
				HaveRefundsCount = result.RefundsCount != null,
				RefundsCount = result.RefundsCount.GetValueOrDefault(0),
				HaveRefundsSum = result.RefundsSum != null,
				RefundsSum = result.RefundsSum.GetValueOrDefault(0.0),
				HaveCancelValues = result.CancelCount != null && result.CancelSum != null,
				CancelCount = result.CancelCount.GetValueOrDefault(0),
				CancelSum = result.CancelSum.GetValueOrDefault(0.0),
				HaveCashPaymentSum = result.CashPaymentSum != null,
				CashPaymentSum = result.CashPaymentSum.GetValueOrDefault(0.0),
				HaveNonCashPaymentsSum = result.NonCashPaymentsSum != null,
				NonCashPaymentsSum = result.NonCashPaymentsSum.GetValueOrDefault(0.0),
				HaveSalesCount = result.SalesCount != null,
				SalesCount = result.SalesCount.GetValueOrDefault(0),
				HaveNearPaperEnd = result.NearPaperEnd != null,
				NearPaperEnd = result.NearPaperEnd.GetValueOrDefault(),
				FiscalModuleWarnings = result.FiscalModuleWarnings == null
										 ? null
										 : result.FiscalModuleWarnings.ConvertToBrarovo(),
				FiscalModuleErrors = result.FiscalModuleErrors == null
										 ? null
										 : result.FiscalModuleErrors.ConvertToBrarovo()
			};

			// Trace for the cancel pair: with CancelCount 2 and CancelSum null, HaveCancelValues
			// is false, CancelCount is stored as 2 and CancelSum as 0.0; converting back through
			// ConvertToApi then yields null for both.
			return brarovoResult;
		}

		/// <summary>
		/// Сконвертировать результат выполнения команды DirectIO API во внутренний результат
		/// </summary>
		public static DirectIoResult ConvertToBrarovo(this IxteMexApiV10::IxteMex.Api.Data.Device.Results.DirectIoResult result, Guid deviceId)
		{
			if (result == null)
			{
				throw new ArgumentNullException(nameof(result));
			}

			// Positional envelope arguments are, in order, agent id, local time, machine name,
			// null task id, success true, null message, warnings false and device id. A null
			// Document gives null markup instead of throwing.
			return new DirectIoResult(ServiceFactory.Instance.Config.CashServerConfig.AgentId,
				DateTimeOffset.Now.ToUnixTimeMilliseconds(), Environment.MachineName, null, true, null, false, deviceId,
				result.Document?.Markup, result.ResultData);
		}

		/// <summary>
		/// Сконвертировать результат автопоиска ОУ ККМ в результат внутреннего протокола
		/// </summary>
		public static AutosearchDeviceSettingsResult ConvertToBrarovo(this IxteMexApiV10::IxteMex.Api.Data.Device.Results.AutosearchDeviceSettingsResult result, Guid deviceId)
		{
			if (result == null)
			{
				throw new ArgumentNullException("result");
			}

			// Each found settings object goes through the DeviceSettings overload above, so cash
			// registers and other devices are built by different factory methods. The list is
			// materialized immediately, and a null Settings collection makes Select throw
			// ArgumentNullException.
			var externalDeviceSettings =
				result.Settings.Select(a => a.ConvertToBrarovo()).ToList();

			// Same fixed success envelope as the other result converters, with the converted
			// settings list as payload.
			return new AutosearchDeviceSettingsResult(
				ServiceFactory.Instance.Config.CashServerConfig.AgentId, DateTimeOffset.Now.ToUnixTimeMilliseconds(),
				Environment.MachineName, null, true, null, false, deviceId, externalDeviceSettings);
		}

		/// <summary>
		/// Сконвертировать результат конфигурирования настроек <see cref="DeviceSetting"/> ОУ ККМ в результат внутреннего протокола.
		/// </summary>
		/// <param name="result">Результат конфигурирования настроек.</param>
		/// <param name="deviceId">Идентификатор ОУ.</param>
		/// <returns>Результат конфигурирования настроек ОУ.</returns>
		public static ConfigureDeviceSettingsResult ConvertToBrarovo(this IxteMexApiV10::IxteMex.Api.Data.Device.Results.ConfigureDeviceSettingsResult result, Guid deviceId)
		{
			if (result == null)
			{
				throw new ArgumentNullException(nameof(result));
			}

			// Only the IsSettingsConfigured flag is carried beyond the standard envelope.
			return new ConfigureDeviceSettingsResult(ServiceFactory.Instance.Config.CashServerConfig.AgentId,
				DateTimeOffset.Now.ToUnixTimeMilliseconds(), Environment.MachineName, null, true, null, false, deviceId,
				result.IsSettingsConfigured);
		}

		/// <summary>
		/// Сконвертировать результат проверки контролируемого товара в результат внутреннего протокола
		/// </summary>
		public static CheckFfd12MarkingResult ConvertToBrarovo(this IxteMexApiV10::IxteMex.Api.Data.Device.Results.CheckFfd12MarkingResult result, Guid deviceId)
		{
			if (result == null)
			{
				throw new ArgumentNullException(nameof(result));
			}

			// HaveOnlineValidationErrorDescription uses IsNullOrEmpty, so an empty string counts
			// as absent but whitespace counts as present, unlike StatusBarInfo in the status
			// converter. Every nullable code sets its flag from a null check and stores its
			// default when absent.
			return new CheckFfd12MarkingResult(
				ServiceFactory.Instance.Config.CashServerConfig.AgentId, DateTimeOffset.Now.ToUnixTimeMilliseconds(),
				Environment.MachineName, null, true, null, false, deviceId)
			{
				IsOnlineValidationError = result.IsOnlineValidationError,
				HaveOnlineValidationErrorDescription = !string.IsNullOrEmpty(result.OnlineValidationErrorDescription),
				OnlineValidationErrorDescription = result.OnlineValidationErrorDescription,
				HaveItemProcessCode = result.ItemProcessCode != null,
				ItemProcessCode = result.ItemProcessCode.GetValueOrDefault(),
				HaveMarkingCodeType = result.MarkingCodeType.HasValue,
				MarkingCodeType = result.MarkingCodeType.GetValueOrDefault(),
				HaveMarkingParseResult = result.MarkingParseResult != null,
				MarkingParseResult = result.MarkingParseResult.GetValueOrDefault(),
				HaveLocalValidateResult = result.LocalValidateResult != null,
				LocalValidateResult = result.LocalValidateResult.GetValueOrDefault(),
				HaveOnlineValidateResult = result.OnlineValidateResult != null,
				OnlineValidateResult = result.OnlineValidateResult.GetValueOrDefault(),
				HaveItemStatusCode = result.ItemStatusCode != null,
				ItemStatusCode = result.ItemStatusCode.GetValueOrDefault()
			};
		}

		#region QueryInfoResult

		/// <summary>
		/// Сконвертировать результат опроса возможностей устройства в результат API
		/// </summary>
		public static IxteMexApiV10::IxteMex.Api.Data.Device.Results.QueryInfoResult ConvertToApi(this Brarovo.Data.QueryInfoResult result)
		{
			if (result == null)
			{
				throw new ArgumentNullException(nameof(result));
			}

			// The private command-list converter throws ArgumentNullException on a null list, so
			// the internal result must carry a SupportedCommands collection here.
			return new IxteMexApiV10::IxteMex.Api.Data.Device.Results.QueryInfoResult
			{
				CapQueryElectronicJournalByLastSession = result.CapQueryElectronicJournalByLastSession,
				SupportedCommands = result.SupportedCommands.ConvertToApi()
			};
		}

		/// <summary>
		/// Сконвертировать результат опроса возможностей устройства в результат внутреннего протокола
		/// </summary>
		public static Brarovo.Data.QueryInfoResult ConvertToBrarovo(this IxteMexApiV10::IxteMex.Api.Data.Device.Results.QueryInfoResult result, Guid deviceId)
		{
			if (result == null)
			{
				throw new ArgumentNullException(nameof(result));
			}

			// On this side a null command list becomes an empty list instead of an exception,
			// unlike the reverse conversion.
			var supportedCommands = result.SupportedCommands != null
									 ? result.SupportedCommands.ConvertToBrarovo()
									 : new List<Brarovo.Data.SupportedCommand>();

			// Payment and tax lists are created empty; nothing from the API result fills them.
			var paymentItems = new List<Brarovo.Data.FiscalRegisterPaymentTypeInfo>();
			var taxItems = new List<Brarovo.Data.FiscalRegisterTaxItem>();

			// The constructor receives the standard success envelope; the lists and the journal
			// capability flag are set through the initializer.
			return new Brarovo.Data.QueryInfoResult(ServiceFactory.Instance.Config.CashServerConfig.AgentId,
				DateTimeOffset.Now.ToUnixTimeMilliseconds(), Environment.MachineName, null, true, null, false, deviceId)
			{
				PaymentTypesInfo = paymentItems,
				TaxesInfo = taxItems,
				SupportedCommands = supportedCommands,
				CapQueryElectronicJournalByLastSession = result.CapQueryElectronicJournalByLastSession
			};
		}

		/// <summary>
		/// Сконвертировать список поддерживаемых команд API в список поддерживаемых команд внутреннего протокола
		/// </summary>
		private static List<Brarovo.Data.SupportedCommand> ConvertToBrarovo(this IReadOnlyCollection<IxteMexApiV10::IxteMex.Api.Data.Device.Tasks.SupportedCommand> supportedCommands)
		{
			if (supportedCommands == null)
			{
				throw new ArgumentNullException(nameof(supportedCommands));
			}

			// Only Code and DisplayName are taken, and each command receives a new empty
			// required-parameter list.
			return supportedCommands.Select(supportedCommand => new Brarovo.Data.SupportedCommand(supportedCommand.Code, supportedCommand.DisplayName,
				new List<Brarovo.Data.RequiredParameter>())).ToList();
		}

		/// <summary>
		/// Сконвертировать список поддерживаемых команд внутреннего протокола в список поддерживаемых команд API
		/// </summary>
		private static List<IxteMexApiV10::IxteMex.Api.Data.Device.Tasks.SupportedCommand> ConvertToApi(this IReadOnlyCollection<Brarovo.Data.SupportedCommand> supportedCommands)
		{
			if (supportedCommands == null)
			{
				throw new ArgumentNullException("supportedCommands");
			}

			// Only Code and DisplayName go to the API command constructor; the internal command's
			// required parameters are not passed.
			return supportedCommands.Select(supportedCommand => new IxteMexApiV10::IxteMex.Api.Data.Device.Tasks.SupportedCommand(supportedCommand.Code, supportedCommand.DisplayName)).ToList();
		}

		#endregion QueryInfoResult

		/// <summary>
		/// Сконвертировать результат ОУ ККМ в внутренний результат
		/// </summary>
		public static Brarovo.Data.ScaleWeightResult ConvertToBrarovo(this IxteMexApiV10::IxteMex.Api.Data.Device.Results.ScaleWeightResult result, Guid deviceId)
		{
			if (result == null)
			{
				throw new ArgumentNullException(nameof(result));
			}

			// The weight is passed as the only payload after the success envelope.
			return new Brarovo.Data.ScaleWeightResult(ServiceFactory.Instance.Config.CashServerConfig.AgentId,
				DateTimeOffset.Now.ToUnixTimeMilliseconds(), Environment.MachineName, null, true, null, false, deviceId,
				result.Weight);
		}

		/// <summary>
		/// Сконвертировать результат выполнения команды DirectIO в результат API
		/// </summary>
		public static IxteMexApiV10::IxteMex.Api.Data.Device.Results.DirectIoResult ConvertToApi(this DirectIoResult task)
		{
			if (task == null)
			{
				throw new ArgumentNullException(nameof(task));
			}

			// Result items are keyed by Name. Duplicate names make ToDictionary throw
			// ArgumentException, and a null name throws ArgumentNullException; null ResultData
			// yields a null dictionary.
			var resultData = task.ResultData?.ToDictionary(item => item.Name, item => item.Value);

			// The document is passed through unchanged alongside the rebuilt dictionary.
			return new IxteMexApiV10::IxteMex.Api.Data.Device.Results.DirectIoResult(task.Document, resultData);
		}

		/// <summary>
		/// Сконвертировать результат автопоиска в ОУ ККМ в результат API
		/// </summary>
		public static IxteMexApiV10::IxteMex.Api.Data.Device.Results.AutosearchDeviceSettingsResult ConvertToApi(this AutosearchDeviceSettingsResult result)
		{
			if (result == null)
			{
				throw new ArgumentNullException("result");
			}

			// Each setting is converted individually and materialized into a list; a null Settings
			// collection makes Select throw ArgumentNullException.
			return new IxteMexApiV10::IxteMex.Api.Data.Device.Results.AutosearchDeviceSettingsResult(
				result.Settings.Select(a => a.ConvertToApi()).ToList());
		}

		/// <summary>
		/// Сконвертировать результат выставления настроек в ОУ ККМ в результат API.
		/// </summary>
		/// <param name="result">Результат конфигурирования настроек.</param>
		/// <returns>Результат выставления настроек в ОУ ККМ в формате API.</returns>
		public static IxteMexApiV10::IxteMex.Api.Data.Device.Results.ConfigureDeviceSettingsResult ConvertToApi(this ConfigureDeviceSettingsResult result)
		{
			if (result == null)
			{
				throw new ArgumentNullException(nameof(result));
			}

			// Only the configuration flag survives; the envelope is dropped.
			return new IxteMexApiV10::IxteMex.Api.Data.Device.Results.ConfigureDeviceSettingsResult(result.IsSettingsConfigured);
		}

		/// <summary>
		/// Сконвертировать результат проверки контролируемого товара в результат API
		/// </summary>
		public static IxteMexApiV10::IxteMex.Api.Data.Device.Results.CheckFfd12MarkingResult ConvertToApi(this CheckFfd12MarkingResult task)
		{
			if (task == null)
			{
				throw new ArgumentNullException(nameof(task));
			}

			// Positional arguments must match the API constructor order; the internal flags are
			// not consulted, so absent values travel as whatever the internal properties hold.
			return new IxteMexApiV10::IxteMex.Api.Data.Device.Results.CheckFfd12MarkingResult(task.IsOnlineValidationError,
				task.OnlineValidationErrorDescription, task.ItemProcessCode, task.MarkingCodeType,
				task.MarkingParseResult, task.LocalValidateResult, task.OnlineValidateResult, task.ItemStatusCode);
		}

		#region GetFiscalTagsTask

		/// <summary>
		/// Сконвертировать задачу на получение фискальных тегов в задачу внутреннего протокола
		/// </summary>
		public static GetFiscalTagsTask ConvertToBrarovo(this IxteMexApiV10::IxteMex.Api.Data.Device.Tasks.GetFiscalTagsTask task,
			Guid deviceId, Brarovo.CashServer.Services.Data.IUser cashier)
		{
			if (task == null)
			{
				throw new ArgumentNullException("task");
			}

			// Builds a task rather than a result: the fiscal document number comes from the API
			// task, while the device id and cashier are passed through unchanged.
			return new GetFiscalTagsTask(deviceId, cashier, task.FdNumber);
		}

		/// <summary>
		/// Сконвертировать результат получения фискальных тегов в результат внутреннего протокола
		/// </summary>
		public static FiscalTagsResult ConvertToBrarovo(this IxteMexApiV10::IxteMex.Api.Data.Device.Results.FiscalTagsResult result,
			Guid deviceId)
		{
			if (result == null)
			{
				throw new ArgumentNullException("result");
			}

			// Standard success envelope followed by the document type and the converted tag list.
			// A null Tags collection makes Select throw ArgumentNullException.
			return new FiscalTagsResult(
				ServiceFactory.Instance.Config.CashServerConfig.AgentId,
				DateTimeOffset.Now.ToUnixTimeMilliseconds(),
				Environment.MachineName,
				null,
				true,
				null,
				false,
				deviceId,
				result.DocumentType,
				result.Tags.Select(fiscalTag =>
					fiscalTag.ConvertToBrarovo()).ToList());
		}

		/// <summary>
		/// Сконвертировать результат получения фискальных тегов из внутреннего протокола в результат API
		/// </summary>
		public static IxteMexApiV10::IxteMex.Api.Data.Device.Results.FiscalTagsResult ConvertToApi(this FiscalTagsResult result)
		{
			if (result == null)
			{
				throw new ArgumentNullException(nameof(result));
			}

			// Document type and tags are mapped back without the envelope; tags are converted one
			// by one into a new list.
			return new IxteMexApiV10::IxteMex.Api.Data.Device.Results.FiscalTagsResult(
				result.DocumentType,
				result.Tags.Select(fiscalTag => fiscalTag.ConvertToApi()).ToList());
		}

		#endregion GetFiscalTagsTask

		#region FiscalModuleErrorInfo

		/// <summary>
		/// Сконвертировать ошибки ФН в ошибки API
		/// </summary>
		public static List<IxteMexApiV10::IxteMex.Api.Data.Device.Results.FiscalModuleErrorInfo> ConvertToApi(this List<FiscalModuleErrorInfo> result)
		{
			if (result == null)
			{
				throw new ArgumentNullException(nameof(result));
			}

			// Each entry's code goes through its own converter and the message is copied; an empty
			// list yields an empty list.
			return result.Select(x => new IxteMexApiV10::IxteMex.Api.Data.Device.Results.FiscalModuleErrorInfo
			{
				Code = x.Code.ConvertToApi(),
				Message = x.Message
			}).ToList();
		}

		/// <summary>
		/// Сконвертировать ошибки API в ошибки ФН
		/// </summary>
		public static List<FiscalModuleErrorInfo> ConvertToBrarovo(this List<IxteMexApiV10::IxteMex.Api.Data.Device.Results.FiscalModuleErrorInfo> result)
		{
			if (result == null)
			{
				throw new ArgumentNullException(nameof(result));
			}

			// Mirror of the error conversion above, producing a new internal list with converted
			// codes.
			return result.Select(x => new FiscalModuleErrorInfo
			{
				Code = x.Code.ConvertToBrarovo(),
				Message = x.Message
			}).ToList();
		}

		#endregion FiscalModuleErrorInfo

		#region FiscalModuleWarningInfo

		/// <summary>
		/// Сконвертировать предупреждения ФН в предупреждения API
		/// </summary>
		public static List<IxteMexApiV10::IxteMex.Api.Data.Device.Results.FiscalModuleWarningInfo> ConvertToApi(this List<FiscalModuleWarningInfo> result)
		{
			if (result == null)
			{
				throw new ArgumentNullException(nameof(result));
			}

			// Same shape as the error conversion, with warning codes mapped through their own
			// converter.
			return result.Select(x => new IxteMexApiV10::IxteMex.Api.Data.Device.Results.FiscalModuleWarningInfo
			{
				Code = x.Code.ConvertToApi(),
				Message = x.Message
			}).ToList();
		}

		/// <summary>
		/// Сконвертировать предупреждения API в предупреждения ФН
		/// </summary>
		public static List<FiscalModuleWarningInfo> ConvertToBrarovo(this List<IxteMexApiV10::IxteMex.Api.Data.Device.Results.FiscalModuleWarningInfo> result)
		{
			if (result == null)
			{
				throw new ArgumentNullException(nameof(result));
			}

			// Mirror of the warning conversion, producing internal warning entries.
			return result.Select(x => new FiscalModuleWarningInfo
			{
				Code = x.Code.ConvertToBrarovo(),
				Message = x.Message
			}).ToList();
		}

		#endregion FiscalModuleWarningInfo

		/// <summary>
		/// Сконвертировать результат выполнения элемента задачи пересылки файла с ПЛУ из API в внутренний протокол
		/// </summary>
		public static Brarovo.Data.SendPluItemResult ConvertToBrarovo(this IxteMexApiV10::IxteMex.Api.Data.Device.Results.SendPluItemResult result)
		{
			if (result == null)
			{
				throw new ArgumentNullException(nameof(result));
			}

			// Item id, status and description are passed positionally in the internal
			// constructor's order.
			return new Brarovo.Data.SendPluItemResult(result.PluItemId, result.PluStatus, result.PluStatusDescription);
		}

		/// <summary>
		/// Сконвертировать результат выполнения задачи пересылки файла с ПЛУ из API в внутренний протокол
		/// </summary>
		public static Brarovo.Data.SendPluResult ConvertToBrarovo(this IxteMexApiV10::IxteMex.Api.Data.Device.Results.SendPluResult result, Guid deviceId)
		{
			if (result == null)
			{
				throw new ArgumentNullException(nameof(result));
			}

			// Unlike the other result converters, Success is taken from the API result instead of
			// being forced to true. A null ItemResults collection becomes an empty Results list.
			var brarovoResult = new Brarovo.Data.SendPluResult(ServiceFactory.Instance.Config.CashServerConfig.AgentId,
				DateTimeOffset.Now.ToUnixTimeMilliseconds(), Environment.MachineName, null, result.Success, null,
				false, deviceId)
			{
				Results = result.ItemResults?.ConvertToBrarovo() ?? new List<Brarovo.Data.SendPluItemResult>()
			};

			return brarovoResult;
		}

		/// <summary>
		/// Сконвертировать результаты выполнения задач пересылки файла с ПЛУ из API в внутренний протокол
		/// </summary>
		private static List<Brarovo.Data.SendPluItemResult> ConvertToBrarovo(this List<IxteMexApiV10::IxteMex.Api.Data.Device.Results.SendPluItemResult> results)
		{
			if (results == null)
			{
				throw new ArgumentNullException(nameof(results));
			}

			// The method group resolves to the single-item overload above, which throws
			// ArgumentNullException for a null entry.
			return results.Select(ConvertToBrarovo).ToList();
		}
	}
}
