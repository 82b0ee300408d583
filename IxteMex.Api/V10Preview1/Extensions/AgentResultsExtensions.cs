/*
 * Converts device results, settings and statuses in both directions between the API contract types
 * loaded through the extern alias and the cash server's service-side data types. Most conversions
 * from API to service side wrap the device data in an agent task result. That result carries the
 * configured agent id, the current local time in Unix milliseconds, the machine name, a null task
 * id, no message and no warnings. Nullable API values become a pair of a Have flag and a value
 * that defaults to 0 or false. The reverse conversions turn a false Have flag back into null.
 * Nested collections such as settings, VAT totalizers, fiscal module errors and warnings,
 * supported commands and PLU item results go through smaller overloads that share the same two
 * method names, picked by parameter type.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Data.Device;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Results;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Settings;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks;
using CashRegisterResult = IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Results.CashRegisterResult;
using CashRegisterStatus = Brarovo.CashServer.Services.Data.Device.CashRegisterStatus;
using CashRegisterVatData = IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Results.CashRegisterVatData;
using DeviceInfo = IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Results.DeviceInfo;
using DeviceSettings = IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Settings.DeviceSettings;
using CashRegisterSettings = IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Settings.CashRegisterSettings;
using DirectIoResult = Brarovo.CashServer.Services.Data.AgentTasks.DirectIoResult;
using AutosearchDeviceSettingsResult = Brarovo.CashServer.Services.Data.AgentTasks.AutosearchDeviceSettingsResult;
using ConfigureDeviceSettingsResult = Brarovo.CashServer.Services.Data.AgentTasks.ConfigureDeviceSettingsResult;
using ScaleWeightResult = Brarovo.Data.ScaleWeightResult;
using FiscalRegisterTaxItem = Brarovo.Data.FiscalRegisterTaxItem;
using FiscalTagsResult = IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Results.FiscalTagsResult;
using QueryInfoResult = Brarovo.Data.QueryInfoResult;
using SendPluResult = Brarovo.Data.SendPluResult;
using SendPluItemResult = Brarovo.Data.SendPluItemResult;
using SupportedCommand = Brarovo.Data.SupportedCommand;
using FiscalModuleErrorInfo = IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Results.FiscalModuleErrorInfo;
using FiscalModuleWarningInfo = IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Results.FiscalModuleWarningInfo;
using GetFiscalTagsTask = Brarovo.CashServer.Services.Data.AgentTasks.GetFiscalTagsTask;
using GetFiscalTagsResult = Brarovo.CashServer.Services.Data.AgentTasks.FiscalTagsResult;
using FiscalRegisterPaymentType = IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Settings.FiscalRegisterPaymentType;
using FiscalTag = Brarovo.Data.FiscalTag;
using ExternalDeviceCustomEnumSettingValue = Brarovo.Data.ExternalDeviceCustomEnumSettingValue;
using ExternalDeviceSetting = Brarovo.Data.ExternalDeviceSetting;
using RequiredParameter = Brarovo.Data.RequiredParameter;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    /// <summary>
    /// Stateless extension methods that read shared state only through the ServiceFactory.Instance
    /// singleton: the agent id from its config and the data factory for settings objects. Because
    /// almost every method is named ConvertToBrarovo or ConvertToApi, the compiler chooses the
    /// overload from the static type of the receiver or element. For example, a Select over
    /// DeviceSetting items binds to the type-switching setting converter.
    /// </summary>
    internal static class AgentResultsExtensions
    {
        /// <summary>
        /// This helper is private and feeds ConvertToBrarovo for the query info result.
        /// </summary>
        private static List<SupportedCommand> ConvertToBrarovo(this IReadOnlyCollection<IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks.SupportedCommand> supportedCommands)
        {
            // A null collection is rejected here; the query-info conversion below calls this
            // through a null-conditional and substitutes an empty list, so that path never reaches
            // the throw.
            if (supportedCommands == null)
                throw new ArgumentNullException(nameof(supportedCommands));

            // Only Code and DisplayName are copied, and each service-side command gets a fresh
            // empty RequiredParameter list, so two API commands yield two commands with zero
            // required parameters each.
            return supportedCommands
                .Select(supportedCommand => new SupportedCommand(supportedCommand.Code, supportedCommand.DisplayName, new List<RequiredParameter>()))
                .ToList();
        }

        /// <summary>
        /// The reverse mapping drops RequiredParameter entirely, so a round trip through both
        /// helpers ends with commands that have empty parameter lists.
        /// </summary>
        private static List<IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks.SupportedCommand> ConvertToApi(this IReadOnlyCollection<SupportedCommand> supportedCommands)
        {
            if (supportedCommands == null)
                throw new ArgumentNullException(nameof(supportedCommands));

            return supportedCommands.Select(supportedCommand => new IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks.SupportedCommand(supportedCommand.Code, supportedCommand.DisplayName)).ToList();
        }

        /// <summary>
        /// Builds service-side device info. The status text comes from Comment, the numeric state
        /// from StateCodeExtensions, and the description from the state's GetName.
        /// </summary>
        public static Brarovo.CashServer.Services.Data.Device.DeviceInfo ConvertToBrarovo(this DeviceInfo result)
        {
            if (result == null)
                throw new ArgumentNullException(nameof(result));

            // Missing settings are reported as an ArgumentException with a message here, instead
            // of the ArgumentNullException the settings conversion below would raise for a null
            // receiver.
            if (result.Settings == null)
                throw new ArgumentException("Device information does not contain device settings.");

            return new Brarovo.CashServer.Services.Data.Device.DeviceInfo
            {
                Settings = result.Settings.ConvertToBrarovo(),
                Status = result.Comment,
                StateCode = StateCodeExtensions.ConvertToBrarovo(result.State),
                StateDescription = result.State.GetName(),
            };
        }

        /// <summary>
        /// Picks the factory method by the runtime type of the settings: a CashRegisterSettings
        /// instance gets the cash register factory call with its extra fields, and any other
        /// DeviceSettings is created as scale settings with only the common fields.
        /// </summary>
        public static ExternalDeviceSettings ConvertToBrarovo(this DeviceSettings settings)
        {
            if (settings == null)
                throw new ArgumentNullException(nameof(settings));

            // A null Settings list becomes empty, and null entries are skipped before the
            // per-setting switch, which would otherwise throw NotSupportedException for them.
            // Select is deferred, so conversion errors surface when the factory enumerates the
            // sequence, not on this line.
            var convertedSettings = (settings.Settings ?? Enumerable.Empty<DeviceSetting>()).Where(setting => setting != null).Select(ConvertToBrarovo);

            if (settings is CashRegisterSettings cashRegisterSettings)
            {
                // Payment types map Id to PaymentId and Name to PaymentName; a null list becomes
                // empty. Like the settings, this sequence is enumerated lazily by whoever consumes
                // it.
                var fiscalRegisterPaymentTypes = (cashRegisterSettings.FiscalRegisterPaymentTypes ?? Enumerable.Empty<FiscalRegisterPaymentType>()).Select(item => new Brarovo.Data.FiscalRegisterPaymentItem {PaymentId = item.Id, PaymentName = item.Name});
                // Tax items are copied field by field into the service-side FiscalRegisterTaxItem;
                // a null list becomes an empty sequence.
                var fiscalRegisterTaxItems = (cashRegisterSettings.FiscalRegisterTaxItems ?? Enumerable.Empty<IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Results.FiscalRegisterTaxItem>()).Select(item => new FiscalRegisterTaxItem {TaxId = item.TaxId, IsTaxable = item.IsTaxable, IsCalculated = item.IsCalculated, TaxPercent = item.TaxPercent, TaxName = item.TaxName});

                // Font0Width and OfdProtocolVersion are optional. The null-conditional passes null
                // through the cast when a value is absent; otherwise the general per-setting
                // converter's result is cast to the concrete type the factory parameter expects.
                return ServiceFactory.Instance.DataFactory.CreateCashRegisterSettings(cashRegisterSettings.Autorun,
                                                                                      cashRegisterSettings.FriendlyName,
                                                                                      cashRegisterSettings.FactoryCode,
                                                                                      cashRegisterSettings.Description,
                                                                                      convertedSettings,
                                                                                      (ExternalDeviceNumberSetting) cashRegisterSettings.Font0Width?.ConvertToBrarovo(),
                                                                                      (ExternalDeviceCustomEnumSetting) cashRegisterSettings.OfdProtocolVersion?.ConvertToBrarovo(),
                                                                                      fiscalRegisterTaxItems,
                                                                                      fiscalRegisterPaymentTypes);
            }
            // Every non-cash-register settings object ends up here, so payment types, tax items
            // and the two extra cash register settings do not exist on this path.
            return ServiceFactory.Instance.DataFactory.CreateScaleSettings(settings.Autorun,
                                                                           settings.FriendlyName,
                                                                           settings.FactoryCode,
                                                                           settings.Description,
                                                                           convertedSettings);
        }

        /// <summary>
        /// Dispatches on runtime type, with cases tested top to bottom. A null argument matches no
        /// type pattern and falls into default, so it throws NotSupportedException rather than
        /// ArgumentNullException, as does any subtype not listed.
        /// </summary>
        public static ExternalDeviceSetting ConvertToBrarovo(this DeviceSetting apiExternalDeviceSetting)
        {
            switch (apiExternalDeviceSetting)
            {
                case DeviceBooleanSetting apiBooleanSetting:
                    // A boolean setting keeps its name, label and value.
                    return new ExternalDeviceBooleanSetting(apiBooleanSetting.Name, apiBooleanSetting.Label)
                    {
                        Value = apiBooleanSetting.Value,
                    };
                case DeviceNumberSetting apiNumberSetting:
                    // A number setting passes its kind through its own converter, and its min and
                    // max through the constructor; the current value is assigned after
                    // construction.
                    return new ExternalDeviceNumberSetting(
                        apiNumberSetting.Name,
                        apiNumberSetting.Label,
                        apiNumberSetting.SettingKind.ConvertToBrarovo(),
                        apiNumberSetting.MinValue,
                        apiNumberSetting.MaxValue)
                    {
                        Value = apiNumberSetting.Value,
                    };
                case DeviceStringSetting apiStringSetting:
                    // A string setting takes its value through the constructor and its MaxLength
                    // as a property.
                    return new ExternalDeviceStringSetting(apiStringSetting.Name, apiStringSetting.Label, apiStringSetting.Value)
                    {
                        MaxLength = apiStringSetting.MaxLength,
                    };
                case DeviceCustomEnumSetting apiCustomEnumSetting:
                    // Each enum option keeps its name, label and IsDefault flag. IsList goes to
                    // the constructor, and the options are materialized into a list at once.
                    return new ExternalDeviceCustomEnumSetting(apiCustomEnumSetting.Name, apiCustomEnumSetting.Label, apiCustomEnumSetting.IsList)
                    {
                        Values = apiCustomEnumSetting.Values.Select(apiValue => new ExternalDeviceCustomEnumSettingValue(apiValue.Name, apiValue.Label) {IsDefault = apiValue.IsDefault}).ToList(),
                    };
                default:
                    throw new NotSupportedException("Unknown source type");
            }
        }

        /// <summary>
        /// Maps an agent post result to the API result type. Switch cases are tested in order, so
        /// an object matching more than one pattern takes the first matching case; anything
        /// unmatched throws NotSupportedException.
        /// </summary>
        public static IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Results.PostResult ConvertToApi(this AgentPostResult result)
        {
            if (result == null)
                throw new ArgumentNullException(nameof(result));

            switch (result)
            {
                case AgentErrorResult errorResult:
                    // An error result keeps its Details through the constructor and copies Success
                    // and Message.
                    return new ErrorResult(errorResult.Details) {Success = errorResult.Success, Message = errorResult.Message};
                case Brarovo.Data.CashRegisterResult cashRegisterResult:
                    // A cash register result goes to the private overload below, which carries its
                    // fiscal data.
                    return cashRegisterResult.ConvertToApi();
                case AgentOkResult okResult:
                    // An ok result keeps its Warnings through the constructor and copies Success
                    // and Message.
                    return new OkResult(okResult.Warnings) {Success = okResult.Success, Message = okResult.Message};
                default:
                    throw new NotSupportedException("Unknown source type");
            }
        }

        /// <summary>
        /// Builds the API cash register result from the stored values. Only NearPaperEnd is gated
        /// by its Have flag, so an unset default of false reaches the API as null. The other values
        /// pass through without reading their Have flags, and the VAT totalizers are not carried.
        /// </summary>
        private static CashRegisterResult ConvertToApi(this Brarovo.Data.CashRegisterResult result)
        {
            if (result == null)
                throw new ArgumentNullException(nameof(result));

            var cashRegisterResult = new CashRegisterResult(result.CashSum, result.TotalIncomeSum, result.Session, result.SerialNumber, result.DocumentNumber, result.SaleNumber, result.BillNumber, result.RtcDateTime, result.DocumentSign, result.FnSerialNumber, result.HaveNearPaperEnd ? result.NearPaperEnd : null)
            {
                Success = result.Success,
                Message = result.Message
            };

            return cashRegisterResult;
        }

        /// <summary>
        /// Wraps a device's cash register result for the service side. The deviceId comes from the
        /// caller and success is always true. Each nullable API value sets its Have flag by a null
        /// check; value fields fall back to 0 or false. For example, Session null gives Session 0
        /// with HaveSession false, while Session 5 gives 5 with HaveSession true.
        /// </summary>
        public static Brarovo.Data.CashRegisterResult ConvertToBrarovo(this CashRegisterResult result, Guid deviceId)
        {
            if (result == null)
                throw new ArgumentNullException(nameof(result));

            var agentId = ServiceFactory.Instance.Config.CashServerConfig.AgentId;

            var taskResult = new Brarovo.Data.CashRegisterResult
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
                HaveTotalIncomeSum = result.TotalIncomeSum != null,
                Session = result.Session ?? 0,
                HaveSession = result.Session != null,
                SerialNumber = result.SerialNumber,
                HaveSerial = result.SerialNumber != null,
                DocumentNumber = result.DocumentNumber,
                HaveDocument = result.DocumentNumber != null,
                HaveSaleNumber = result.SaleNumber != null,
                HaveBillNumber = result.BillNumber != null,
                HaveDailyVatTotalizers = result.DailyVatTotalizers != null,
                HaveChequeVatTotalizers = result.ChequeVatTotalizers != null,
                HaveRtcDateTime = result.RtcDateTime != null,
                RtcDateTime = result.RtcDateTime,
                SaleNumber = result.SaleNumber ?? 0,
                BillNumber = result.BillNumber ?? 0,
                HaveDocumentSign = result.DocumentSign != null,
                DocumentSign = result.DocumentSign,
                HaveFnSerialNumber = result.FnSerialNumber != null,
                FnSerialNumber = result.FnSerialNumber,
                HaveNearPaperEnd = result.NearPaperEnd != null,
                NearPaperEnd = result.NearPaperEnd ?? false,
            };

            // VAT totalizers are appended to the lists the new result already exposes, not
            // assigned. A null source list leaves them untouched, matching the false Have flag set
            // above.
            if (result.DailyVatTotalizers != null)
            {
                // The method group binds to the private VAT data overload because the element type
                // is the API CashRegisterVatData.
                var dailyVatTotalizers = result.DailyVatTotalizers.Select(ConvertToBrarovo);
                taskResult.DailyVatTotalizers.AddRange(dailyVatTotalizers);
            }

            if (result.ChequeVatTotalizers != null)
            {
                var chequeVatTotalizers = result.ChequeVatTotalizers.Select(ConvertToBrarovo);
                taskResult.ChequeVatTotalizers.AddRange(chequeVatTotalizers);
            }

            return taskResult;
        }

        /// <summary>
        /// A field-by-field copy of one VAT line. The Have flags for tax amount and taxable sum are
        /// copied from the source rather than derived from null checks, because the values
        /// themselves are copied as they are.
        /// </summary>
        private static Brarovo.Data.CashRegisterVatData ConvertToBrarovo(this CashRegisterVatData result)
        {
            if (result == null)
                throw new ArgumentNullException(nameof(result));

            var cashRegisterVatData = new Brarovo.Data.CashRegisterVatData
            {
                IsTaxable = result.IsTaxable,
                IsCalculated = result.IsCalculated,
                TaxId = result.TaxId,
                TaxPercent = result.TaxPercent,
                TaxName = result.TaxName,
                TaxAmount = result.TaxAmount,
                TaxableSum = result.TaxableSum,
                HaveTaxAmount = result.HaveTaxAmount,
                HaveTaxableSum = result.HaveTaxableSum,
            };

            return cashRegisterVatData;
        }

        /// <summary>
        /// Reverse status conversion: each Have flag decides between the stored value and null, so
        /// HaveSessionNumber false with SessionNumber 0 yields a null SessionNumber. CancelCount
        /// and CancelSum share the single HaveCancelValues flag. Text fields are copied without
        /// checking their flags, and fiscal module error and warning lists are converted only when
        /// present.
        /// </summary>
        public static IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Results.CashRegisterStatus ConvertToApi(this Brarovo.CashServer.Services.Data.Device.CashRegisterStatus result)
        {
            if (result == null)
                throw new ArgumentNullException(nameof(result));

            var cashRegisterStatus = new IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Results.CashRegisterStatus
            {
                // HaveRegisterDateTime is carried as a field of its own and also gates
                // RegisterDateTime further down.
                HaveRegisterDateTime = result.HaveRegisterDateTime,
                ExtendedStatus = result.ExtendedStatus,
                OfdDocumentNumber = result.HaveOfdDocumentNumber ? result.OfdDocumentNumber : null,
                OfdUrl = result.OfdUrl,
                OfdOrgName = result.OfdOrgName,
                OfdSalesAddress = result.OfdSalesAddress,
                RegistrationNumber = result.RegistrationNumber,
                FiscalModuleSerialNumber = result.FiscalModuleSerialNumber,
                FiscalModuleActivationDate = result.FiscalModuleActivationDate,
                FiscalModuleExpirationDate = result.FiscalModuleExpirationDate,
                OfdChequeDateTime = result.HaveOfdChequeDateTime ? result.OfdChequeDateTime : null,
                ErrorCode = result.HaveErrorCode ? result.ErrorCode : null,
                IsOfdConnected = result.HaveIsOfdConnected ? result.IsOfdConnected : null,
                SessionStatus = result.HaveSessionStatus ? result.SessionStatus : null,
                RestaurantMode = result.HaveRestaurantMode ? result.RestaurantMode : null,
                OfflineMode = result.HaveOfflineMode ? result.OfflineMode : null,
                FiscalStorage = result.HaveFiscalStorage ? result.FiscalStorage : null,
                OfdResponseCode = result.HaveOfdResponseCode ? result.OfdResponseCode : null,
                FnResponseCode = result.HaveFnResponseCode ? result.FnResponseCode : null,
                OfdBufferedDocuments = result.HaveOfdBufferedDocuments ? result.OfdBufferedDocuments : null,
                OfdChequeSum = result.HaveOfdChequeSum ? result.OfdChequeSum : null,
                OfdTaxpayerIdNumber = result.OfdTaxpayerIdNumber,
                StatusBarInfo = result.StatusBarInfo,
                RegisterDateTime = result.HaveRegisterDateTime ? result.RegisterDateTime : null,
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
                OfdFirstUnsentDocumentNumber = result.HaveOfdFirstUnsentDocumentNumber ? result.OfdFirstUnsentDocumentNumber : null,
                NearPaperEnd = result.HaveNearPaperEnd ? result.NearPaperEnd : null,
                FiscalModuleErrors = result.FiscalModuleErrors != null ? ConvertToApi(result.FiscalModuleErrors) : null,
                FiscalModuleWarnings = result.FiscalModuleWarnings != null ? ConvertToApi(result.FiscalModuleWarnings) : null,
            };
            return cashRegisterStatus;
        }

        /// <summary>
        /// Wraps a device status for the service side with the usual envelope and success set to
        /// true. Most Have flags come from null checks and most value fields default to 0 or false,
        /// but a few flags follow other rules, described in the initializer.
        /// </summary>
        public static CashRegisterStatus ConvertToBrarovo(this IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Results.CashRegisterStatus result, Guid deviceId)
        {
            if (result == null)
                throw new ArgumentNullException(nameof(result));

            // HaveCancelValues needs both CancelCount and CancelSum. For example, a count of 3
            // with a null sum stores CancelCount 3 but sets the flag false, so the reverse
            // conversion reports both as null. HaveStatusBarInfo uses IsNullOrWhiteSpace, so a
            // text of only spaces is stored but flagged absent. HaveRegisterDateTime is copied
            // rather than derived. The warning and error lists stay null when the device sends
            // none.
            var taskResult = new CashRegisterStatus
            {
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
                HaveOfdDocumentNumber = result.OfdDocumentNumber != null,
                OfdDocumentNumber = result.OfdDocumentNumber ?? 0,
                OfdFirstUnsentDocumentNumber = result.OfdFirstUnsentDocumentNumber ?? 0,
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
                ErrorCode = result.ErrorCode ?? 0,
                IsOfdConnected = result.IsOfdConnected ?? false,
                SessionStatus = result.SessionStatus ?? 0,
                RestaurantMode = result.RestaurantMode ?? false,
                OfflineMode = result.OfflineMode ?? false,
                FiscalStorage = result.FiscalStorage ?? false,
                OfdResponseCode = result.OfdResponseCode ?? 0,
                FnResponseCode = result.FnResponseCode ?? 0,
                OfdBufferedDocuments = result.OfdBufferedDocuments ?? 0,
                OfdChequeSum = result.OfdChequeSum ?? 0,
                HaveOfdTaxpayerIdNumber = result.OfdTaxpayerIdNumber != null,
                OfdTaxpayerIdNumber = result.OfdTaxpayerIdNumber,
                HaveStatusBarInfo = !string.IsNullOrWhiteSpace(result.StatusBarInfo),
                StatusBarInfo = result.StatusBarInfo,
                HaveSerialNumber = result.SerialNumber != null,
                SerialNumber = result.SerialNumber,
                HaveSessionNumber = result.SessionNumber != null,
                SessionNumber = result.SessionNumber ?? 0,
                HaveSalesSumTotal = result.SalesSumTotal != null,
                SalesSumTotal = result.SalesSumTotal ?? 0,
                HaveSalesSum = result.SalesSum != null,
                SalesSum = result.SalesSum ?? 0,
                HaveRefundsCount = result.RefundsCount != null,
                RefundsCount = result.RefundsCount ?? 0,
                HaveRefundsSum = result.RefundsSum != null,
                RefundsSum = result.RefundsSum ?? 0,
                HaveCancelValues = result.CancelCount != null && result.CancelSum != null,
                CancelCount = result.CancelCount ?? 0,
                CancelSum = result.CancelSum ?? 0,
                HaveCashPaymentSum = result.CashPaymentSum != null,
                CashPaymentSum = result.CashPaymentSum ?? 0,
                HaveNonCashPaymentsSum = result.NonCashPaymentsSum != null,
                NonCashPaymentsSum = result.NonCashPaymentsSum ?? 0,
                HaveSalesCount = result.SalesCount != null,
                SalesCount = result.SalesCount ?? 0,
                HaveNearPaperEnd = result.NearPaperEnd != null,
                NearPaperEnd = result.NearPaperEnd ?? false,
                FiscalModuleWarnings = result.FiscalModuleWarnings?.ConvertToBrarovo(),
                FiscalModuleErrors = result.FiscalModuleErrors?.ConvertToBrarovo(),
            };

            return taskResult;
        }

        /// <summary>
        /// Uses the positional envelope: agent id, local time in milliseconds, machine name, null
        /// task id, success true, null message, warnings false, then the device id. Only the markup
        /// of the document is kept, and a null document gives a null document string.
        /// </summary>
        public static DirectIoResult ConvertToBrarovo(this IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Results.DirectIoResult result, Guid deviceId)
        {
            if (result == null)
                throw new ArgumentNullException(nameof(result));

            var agentId = ServiceFactory.Instance.Config.CashServerConfig.AgentId;

            var taskResult = new DirectIoResult(agentId, DateTimeOffset.Now.ToUnixTimeMilliseconds(), Environment.MachineName, null, true, null, false, deviceId, document: result.Document?.Markup, resultData: result.ResultData);

            return taskResult;
        }

        /// <summary>
        /// Each autosearch result setting is converted through the overload matching its element
        /// type. The list is materialized before being handed to the result.
        /// </summary>
        public static AutosearchDeviceSettingsResult ConvertToBrarovo(this IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Results.AutosearchDeviceSettingsResult result, Guid deviceId)
        {
            if (result == null)
                throw new ArgumentNullException(nameof(result));

            var agentId = ServiceFactory.Instance.Config.CashServerConfig.AgentId;

            var settings = result.Settings.Select(a => a.ConvertToBrarovo()).ToList();

            var taskResult = new AutosearchDeviceSettingsResult(agentId, DateTimeOffset.Now.ToUnixTimeMilliseconds(), Environment.MachineName, null, true, null, false, deviceId, settings: settings);

            return taskResult;
        }

        /// <summary>
        /// Only the IsSettingsConfigured flag crosses over, inside the same success envelope as the
        /// other results.
        /// </summary>
        public static ConfigureDeviceSettingsResult ConvertToBrarovo(this IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Results.ConfigureDeviceSettingsResult result, Guid deviceId)
        {
            if (result == null)
                throw new ArgumentNullException(nameof(result));

            var agentId = ServiceFactory.Instance.Config.CashServerConfig.AgentId;

            var taskResult = new ConfigureDeviceSettingsResult(agentId, DateTimeOffset.Now.ToUnixTimeMilliseconds(), Environment.MachineName, null, true, null, false, deviceId, isSettingsConfigured: result.IsSettingsConfigured);

            return taskResult;
        }

        /// <summary>
        /// HaveOnlineValidationErrorDescription uses IsNullOrEmpty, so an empty description counts
        /// as absent. Each nullable marking code sets its Have flag by a null check and defaults to
        /// 0. For example, a null MarkingCodeType gives 0 with HaveMarkingCodeType false.
        /// </summary>
        public static Brarovo.CashServer.Services.Data.AgentTasks.CheckFfd12MarkingResult ConvertToBrarovo(this IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Results.CheckFfd12MarkingResult result, Guid deviceId)
        {
            if (result == null)
                throw new ArgumentNullException(nameof(result));

            var agentId = ServiceFactory.Instance.Config.CashServerConfig.AgentId;

            var taskResult = new Brarovo.CashServer.Services.Data.AgentTasks.CheckFfd12MarkingResult(agentId, DateTimeOffset.Now.ToUnixTimeMilliseconds(), Environment.MachineName, null, true, null, false, deviceId)
            {
                IsOnlineValidationError = result.IsOnlineValidationError,
                HaveOnlineValidationErrorDescription = !string.IsNullOrEmpty(result.OnlineValidationErrorDescription),
                OnlineValidationErrorDescription = result.OnlineValidationErrorDescription,
                HaveItemProcessCode = result.ItemProcessCode != null, ItemProcessCode = result.ItemProcessCode ?? 0,
                HaveMarkingCodeType = result.MarkingCodeType != null, MarkingCodeType = result.MarkingCodeType ?? 0,
                HaveMarkingParseResult = result.MarkingParseResult != null, MarkingParseResult = result.MarkingParseResult ?? 0,
                HaveLocalValidateResult = result.LocalValidateResult != null, LocalValidateResult = result.LocalValidateResult ?? 0,
                HaveOnlineValidateResult = result.OnlineValidateResult != null, OnlineValidateResult = result.OnlineValidateResult ?? 0,
                HaveItemStatusCode = result.ItemStatusCode != null, ItemStatusCode = result.ItemStatusCode ?? 0,
            };

            return taskResult;
        }

        /// <summary>
        /// Only the electronic journal capability flag and the supported commands go to the API. A
        /// null SupportedCommands list makes the helper throw ArgumentNullException.
        /// </summary>
        public static IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Results.QueryInfoResult ConvertToApi(this QueryInfoResult result)
        {
            if (result == null)
                throw new ArgumentNullException(nameof(result));

            var taskResult = new IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Results.QueryInfoResult
            {
                CapQueryElectronicJournalByLastSession = result.CapQueryElectronicJournalByLastSession,
                SupportedCommands = result.SupportedCommands.ConvertToApi(),
            };

            return taskResult;
        }

        public static QueryInfoResult ConvertToBrarovo(this IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Results.QueryInfoResult result, Guid deviceId)
        {
            if (result == null)
                throw new ArgumentNullException(nameof(result));

            var agentId = ServiceFactory.Instance.Config.CashServerConfig.AgentId;
            // Unlike the reverse direction, a missing command list is tolerated here and replaced
            // by an empty one.
            var supportedCommands = result.SupportedCommands?.ConvertToBrarovo() ?? new List<SupportedCommand>();
            // Payment types and taxes always start as empty lists here, because this conversion
            // reads nothing from the API result for them.
            var paymentsTypes = new List<FiscalRegisterPaymentTypeInfo>();
            var taxInfos = new List<FiscalRegisterTaxItem>();

            var taskResult = new QueryInfoResult(agentId, DateTimeOffset.Now.ToUnixTimeMilliseconds(), Environment.MachineName, null, true, null, false, deviceId)
            {
                PaymentTypesInfo = paymentsTypes,
                TaxesInfo = taxInfos,
                SupportedCommands = supportedCommands,
                CapQueryElectronicJournalByLastSession = result.CapQueryElectronicJournalByLastSession,
            };

            return taskResult;
        }

        /// <summary>
        /// Carries only the weight in the success envelope.
        /// </summary>
        public static ScaleWeightResult ConvertToBrarovo(this IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Results.ScaleWeightResult result, Guid deviceId)
        {
            if (result == null)
                throw new ArgumentNullException(nameof(result));

            var agentId = ServiceFactory.Instance.Config.CashServerConfig.AgentId;
            var taskResult = new ScaleWeightResult(agentId, DateTimeOffset.Now.ToUnixTimeMilliseconds(), Environment.MachineName, null, true, null, false, deviceId, weight: result.Weight);

            return taskResult;
        }

        /// <summary>
        /// ResultData becomes a dictionary keyed by Name. A null list gives a null dictionary, and
        /// a duplicate Name makes ToDictionary throw ArgumentException. The document string is
        /// passed on as stored.
        /// </summary>
        public static IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Results.DirectIoResult ConvertToApi(this DirectIoResult task)
        {
            if (task == null)
                throw new ArgumentNullException(nameof(task));

            var resultData = task.ResultData?.ToDictionary(item => item.Name, item => item.Value);

            var result = new IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Results.DirectIoResult(task.Document, resultData);

            return result;
        }

        /// <summary>
        /// Each stored setting goes back through its ConvertToApi overload, picked by the element
        /// type.
        /// </summary>
        public static IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Results.AutosearchDeviceSettingsResult ConvertToApi(this AutosearchDeviceSettingsResult result)
        {
            if (result == null)
                throw new ArgumentNullException(nameof(result));

            var settings = result.Settings.Select(a => a.ConvertToApi()).ToList();

            var task = new IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Results.AutosearchDeviceSettingsResult(settings);

            return task;
        }

        /// <summary>
        /// Only IsSettingsConfigured is carried back.
        /// </summary>
        public static IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Results.ConfigureDeviceSettingsResult ConvertToApi(this ConfigureDeviceSettingsResult result)
        {
            if (result == null)
                throw new ArgumentNullException(nameof(result));

            var task = new IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Results.ConfigureDeviceSettingsResult(result.IsSettingsConfigured);

            return task;
        }

        /// <summary>
        /// The values go to the API constructor positionally, as stored. None of the Have flags set
        /// during the forward conversion are read here.
        /// </summary>
        public static IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Results.CheckFfd12MarkingResult ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.CheckFfd12MarkingResult task)
        {
            if (task == null)
                throw new ArgumentNullException(nameof(task));

            var result = new IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Results.CheckFfd12MarkingResult(task.IsOnlineValidationError, task.OnlineValidationErrorDescription, task.ItemProcessCode, task.MarkingCodeType, task.MarkingParseResult, task.LocalValidateResult, task.OnlineValidateResult, task.ItemStatusCode);

            return result;
        }

        /// <summary>
        /// Builds the service-side task. The device id and cashier come from the caller, and only
        /// FdNumber is taken from the API task.
        /// </summary>
        public static GetFiscalTagsTask ConvertToBrarovo(this IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks.GetFiscalTagsTask task, Guid deviceId, Brarovo.CashServer.Services.Data.IUser cashier)
        {
            if (task == null)
                throw new ArgumentNullException(nameof(task));

            var result = new GetFiscalTagsTask(deviceId, cashier, task.FdNumber);

            return result;
        }

        /// <summary>
        /// Each fiscal tag is converted through its own overload into a materialized list, and the
        /// document type is copied. The result goes out in the usual success envelope.
        /// </summary>
        public static Brarovo.CashServer.Services.Data.AgentTasks.FiscalTagsResult ConvertToBrarovo(this FiscalTagsResult result, Guid deviceId)
        {
            if (result == null)
                throw new ArgumentNullException(nameof(result));

            var agentId = ServiceFactory.Instance.Config.CashServerConfig.AgentId;
            var fiscalTags = result.Tags.Select(fiscalTag => fiscalTag.ConvertToBrarovo()).ToList();

            var agentTaskResult = new GetFiscalTagsResult(agentId, DateTimeOffset.Now.ToUnixTimeMilliseconds(), Environment.MachineName, null, true, null, false, deviceId, documentType: result.DocumentType, tags: fiscalTags);

            return agentTaskResult;
        }

        /// <summary>
        /// Converts the tags back one by one, and the document type is copied.
        /// </summary>
        public static FiscalTagsResult ConvertToApi(this GetFiscalTagsResult result)
        {
            if (result == null)
                throw new ArgumentNullException(nameof(result));

            var tags = result.Tags.Select(fiscalTag => fiscalTag.ConvertToApi()).ToList();

            var agentTaskResult = new FiscalTagsResult(result.DocumentType, tags);
            return agentTaskResult;
        }

        /// <summary>
        /// Each error keeps its Message, and its Code goes through the code's own converter. A null
        /// list throws, so the status conversion above checks for null before calling.
        /// </summary>
        public static List<FiscalModuleErrorInfo> ConvertToApi(this List<Brarovo.CashServer.Services.Data.Device.FiscalModuleErrorInfo> result)
        {
            if (result == null)
                throw new ArgumentNullException(nameof(result));
            var apiModuleErrors =
                result.Select(x => new FiscalModuleErrorInfo()
                {
                    Code = x.Code.ConvertToApi(), Message = x.Message
                }).ToList();
            return apiModuleErrors;
        }

        /// <summary>
        /// Reverse of the error-list mapping. The status conversion calls it through a
        /// null-conditional, so missing lists stay null instead of throwing.
        /// </summary>
        public static List<Brarovo.CashServer.Services.Data.Device.FiscalModuleErrorInfo> ConvertToBrarovo(this List<FiscalModuleErrorInfo> result)
        {
            if (result == null)
                throw new ArgumentNullException(nameof(result));
            var apiModuleErrors =
                result.Select(x => new Brarovo.CashServer.Services.Data.Device.FiscalModuleErrorInfo()
                {
                    Code = x.Code.ConvertToBrarovo(), Message = x.Message
                }).ToList();
            return apiModuleErrors;
        }

        /// <summary>
        /// The same mapping as for errors, applied to warnings: the code goes through its converter
        /// and the message is copied.
        /// </summary>
        public static List<FiscalModuleWarningInfo> ConvertToApi(this List<Brarovo.CashServer.Services.Data.Device.FiscalModuleWarningInfo> result)
        {
            if (result == null)
                throw new ArgumentNullException(nameof(result));
            var apiModuleErrors =
                result.Select(x => new FiscalModuleWarningInfo()
                {
                    Code = x.Code.ConvertToApi(), Message = x.Message
                }).ToList();
            return apiModuleErrors;
        }

        /// <summary>
        /// Reverse warning mapping, also reached only through a null-conditional from the status
        /// conversion.
        /// </summary>
        public static List<Brarovo.CashServer.Services.Data.Device.FiscalModuleWarningInfo> ConvertToBrarovo(this List<FiscalModuleWarningInfo> result)
        {
            if (result == null)
                throw new ArgumentNullException(nameof(result));
            var apiModuleWarnings =
                result.Select(x => new Brarovo.CashServer.Services.Data.Device.FiscalModuleWarningInfo()
                {
                    Code = x.Code.ConvertToBrarovo(), Message = x.Message
                }).ToList();
            return apiModuleWarnings;
        }

        /// <summary>
        /// One PLU item keeps its item id, status and status description.
        /// </summary>
        public static SendPluItemResult ConvertToBrarovo(this IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Results.SendPluItemResult result)
        {
            if (result == null)
                throw new ArgumentNullException(nameof(result));

            var taskResult = new SendPluItemResult(result.PluItemId, result.PluStatus, result.PluStatusDescription);
            return taskResult;
        }

        /// <summary>
        /// Unlike the other wrappers, Success is taken from the device result instead of being
        /// forced to true. Missing item results become an empty list.
        /// </summary>
        public static SendPluResult ConvertToBrarovo(this IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Results.SendPluResult result, Guid deviceId)
        {
            if (result == null)
                throw new ArgumentNullException(nameof(result));

            var agentId = ServiceFactory.Instance.Config.CashServerConfig.AgentId;
            var taskResult = new SendPluResult(agentId, DateTimeOffset.Now.ToUnixTimeMilliseconds(), Environment.MachineName, null, result.Success, null, false, deviceId)
            {
                Results = result.ItemResults?.ConvertToBrarovo() ?? new List<SendPluItemResult>(),
            };
            return taskResult;
        }

        /// <summary>
        /// The null check is unreachable from the caller above, which uses a null-conditional. Its
        /// method group in Select binds to the single-item overload by element type.
        /// </summary>
        private static List<SendPluItemResult> ConvertToBrarovo(this List<IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Results.SendPluItemResult> results)
        {
            if (results == null)
                throw new ArgumentNullException(nameof(results));

            var convertedResults = results.Select(ConvertToBrarovo).ToList();
            return convertedResults;
        }
    }
}
