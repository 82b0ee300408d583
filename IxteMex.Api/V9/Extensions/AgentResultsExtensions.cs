/*
 * Converts device data in both directions between the IxteMexApiV9 contract types, reached through
 * the extern alias, and the Brarovo cash-server types. The ConvertToBrarovo overloads build
 * Brarovo settings, statuses and results. For results they also stamp a fixed envelope: the agent
 * id from ServiceFactory configuration, the current Unix time in milliseconds, the machine name,
 * no task id, success, no message, no warnings and the caller's device id. The ConvertToApi
 * overloads go the other way and mostly carry only the payload. Optional values are nullable on
 * the API side but a value plus a Have flag on the Brarovo side, so most fields turn null into a
 * default with the flag false, and a false flag back into null. Nested items such as settings, VAT
 * totalizers, supported commands and fiscal module messages go through the smaller helper
 * overloads in the same class.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.Data;
using DeviceInfo = Brarovo.CashServer.Services.Data.Device.DeviceInfo;
using ExternalDeviceCustomEnumSetting = Brarovo.Data.ExternalDeviceCustomEnumSetting;
using ExternalDeviceCustomEnumSettingValue = Brarovo.Data.ExternalDeviceCustomEnumSettingValue;
using ExternalDeviceNumberSetting = Brarovo.Data.ExternalDeviceNumberSetting;
using ExternalDeviceSetting = Brarovo.Data.ExternalDeviceSetting;

namespace IxteMex.Api.V9.Extensions
{
    /// <summary>
    /// Stateless extension methods. The only outside state they read is ServiceFactory.Instance
    /// configuration, plus the clock and machine name at the moment of each call.
    /// </summary>
    internal static class AgentResultsExtensions
    {
        #region Qieries

        /// <summary>
        /// Called from the QueryInfoResult conversion only after that method has swapped a null
        /// list for an empty one, so the guard below only trips on direct misuse.
        /// </summary>
        private static List<Brarovo.Data.SupportedCommand> ConvertToBrarovo(
            this IReadOnlyCollection<IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.SupportedCommand> supportedCommands)
        {
            if (supportedCommands == null)
            {
                throw new ArgumentNullException(nameof(supportedCommands));
            }

            // The API command carries only a code and a display name, so each Brarovo command gets
            // a fresh empty RequiredParameter list. An input of two commands yields two commands
            // with no parameters.
            return supportedCommands.Select(supportedCommand => new Brarovo.Data.SupportedCommand(supportedCommand.Code, supportedCommand.DisplayName, new List<RequiredParameter>())).ToList();
        }

        /// <summary>
        /// Reached from QueryInfoResult.ConvertToApi. A null SupportedCommands there arrives here
        /// as a null receiver and throws ArgumentNullException.
        /// </summary>
        private static List<IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.SupportedCommand> ConvertToApi(this IReadOnlyCollection<Brarovo.Data.SupportedCommand> supportedCommands)
        {
            if (supportedCommands == null)
            {
                throw new ArgumentNullException(nameof(supportedCommands));
            }

            // Only Code and DisplayName are carried over. Any required parameters on the Brarovo
            // command are not part of the API shape and are left behind.
            return supportedCommands.Select(supportedCommand => new IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.SupportedCommand(supportedCommand.Code, supportedCommand.DisplayName)).ToList();
        }

        #endregion

        #region Devices

        /// <summary>
        /// Builds the Brarovo device info from a device result. The settings are converted through
        /// the DeviceSettings overload below, and the device state is stored twice: as a code
        /// converted to the Brarovo enum and as its display name.
        /// </summary>
        public static DeviceInfo ConvertToBrarovo(this IxteMexApiV9::IxteMex.Api.Data.Device.Results.DeviceInfo result)
        {
            if (result == null) throw new ArgumentNullException(nameof(result));
            // Settings are mandatory here because the settings conversion below rejects null.
            // Failing early gives a message that names the missing part.
            if (result.Settings == null) throw new ArgumentException("Device information does not contain device settings.");

            // The API Comment becomes Status, and StateDescription is taken from the API state
            // itself rather than from the converted code.
            var resultDeviceInfo = new DeviceInfo
            {
                Settings = result.Settings.ConvertToBrarovo(),
                Status = result.Comment,
                StateCode = result.State.ConvertToBrarovo(),
                StateDescription = result.State.GetName()
            };

            return resultDeviceInfo;
        }

        /// <summary>
        /// Picks the Brarovo settings shape by the runtime type of the input. Cash-register
        /// settings get the fiscal extras; any other DeviceSettings subtype is built as scale
        /// settings.
        /// </summary>
        public static ExternalDeviceSettings ConvertToBrarovo(this IxteMexApiV9::IxteMex.Api.Data.Device.Settings.DeviceSettings settings)
        {
            if (settings == null) throw new ArgumentNullException(nameof(settings));

            // A null Settings collection counts as empty, and null entries are skipped, so a list
            // of [a, null, b] yields two converted settings. The query is lazy: conversion, and
            // any NotSupportedException for an unknown setting type, happens only when the factory
            // or later code enumerates it.
            var externalSettings = (settings.Settings ?? Enumerable.Empty<IxteMexApiV9::IxteMex.Api.Data.Device.Settings.DeviceSetting>())
                .Where(setting => setting != null)
                .Select(setting => setting.ConvertToBrarovo());

            if (settings is IxteMexApiV9::IxteMex.Api.Data.Device.Settings.CashRegisterSettings cashRegisterSettings) // для фискальных регистраторов
            {
                // Payment types map one to one, Id to PaymentId and Name to PaymentName. A null
                // list becomes an empty sequence, so the factory always gets an enumerable.
                var paymentItems = (cashRegisterSettings.FiscalRegisterPaymentTypes ?? Enumerable.Empty<IxteMexApiV9::IxteMex.Api.Data.Device.Settings.FiscalRegisterPaymentType>())
                    .Select(item => new FiscalRegisterPaymentItem
                    {
                        PaymentId = item.Id,
                        PaymentName = item.Name
                    });

                // Tax items are copied field by field into the Brarovo type. A null list becomes
                // empty, and like the other sequences here this one is enumerated lazily.
                var taxItems = (cashRegisterSettings.FiscalRegisterTaxItems ?? Enumerable.Empty<IxteMexApiV9::IxteMex.Api.Data.Device.Results.FiscalRegisterTaxItem>())
                    .Select(item => new Brarovo.Data.FiscalRegisterTaxItem
                    {
                        TaxId = item.TaxId,
                        IsTaxable = item.IsTaxable,
                        IsCalculated = item.IsCalculated,
                        TaxPercent = item.TaxPercent,
                        TaxName = item.TaxName
                    });

                // The DeviceSetting conversion returns the base ExternalDeviceSetting, so
                // Font0Width and OfdProtocolVersion are cast to the subtypes the factory takes. A
                // null setting stays null through ?. and the cast. A setting that converts to a
                // different subtype would make the cast throw InvalidCastException.
                return ServiceFactory.Instance.DataFactory.CreateCashRegisterSettings(cashRegisterSettings.Autorun,
                    cashRegisterSettings.FriendlyName, cashRegisterSettings.FactoryCode,
                    cashRegisterSettings.Description, externalSettings,
                    (ExternalDeviceNumberSetting)cashRegisterSettings.Font0Width?.ConvertToBrarovo(),
                    (ExternalDeviceCustomEnumSetting)cashRegisterSettings.OfdProtocolVersion?.ConvertToBrarovo(),
                    taxItems, paymentItems);
            }

            // Every settings object that is not CashRegisterSettings ends up here and carries only
            // the common fields and the generic setting list.
            return ServiceFactory.Instance.DataFactory.CreateScaleSettings(settings.Autorun, settings.FriendlyName,
                                        settings.FactoryCode, settings.Description, externalSettings);
        }

        /// <summary>
        /// Maps one API setting to its Brarovo counterpart by pattern matching on its runtime type.
        /// Name and Label always carry over, along with the type-specific value and its limits.
        /// </summary>
        public static ExternalDeviceSetting ConvertToBrarovo(this IxteMexApiV9::IxteMex.Api.Data.Device.Settings.DeviceSetting apiExternalDeviceSetting)
        {
            // Type patterns never match null, so a null setting falls through every case to the
            // NotSupportedException below, just as a subtype missing from this list does.
            switch (apiExternalDeviceSetting)
            {
                case IxteMexApiV9::IxteMex.Api.Data.Device.Settings.DeviceBooleanSetting booleanSetting:
                    return new ExternalDeviceBooleanSetting(booleanSetting.Name, booleanSetting.Label)
                    {
                        Value = booleanSetting.Value
                    };
                // The setting kind is converted to the Brarovo enum, and the min and max bounds
                // are passed to the constructor. Value is set afterwards through the initializer.
                case IxteMexApiV9::IxteMex.Api.Data.Device.Settings.DeviceNumberSetting numberSetting:
                    return new ExternalDeviceNumberSetting(numberSetting.Name, numberSetting.Label, numberSetting.SettingKind.ConvertToBrarovo(),
                        numberSetting.MinValue, numberSetting.MaxValue)
                    {
                        Value = numberSetting.Value
                    };
                // The string value goes through the constructor, while MaxLength is set in the
                // initializer.
                case IxteMexApiV9::IxteMex.Api.Data.Device.Settings.DeviceStringSetting stringSetting:
                    return new ExternalDeviceStringSetting(stringSetting.Name, stringSetting.Label, stringSetting.Value)
                    {
                        MaxLength = stringSetting.MaxLength
                    };
                // Each enum option keeps its Name, Label and IsDefault flag. ToList materialises
                // the options immediately, so they do not depend on the API object afterwards.
                case IxteMexApiV9::IxteMex.Api.Data.Device.Settings.DeviceCustomEnumSetting customEnumSetting:
                    return new ExternalDeviceCustomEnumSetting(customEnumSetting.Name, customEnumSetting.Label, customEnumSetting.IsList)
                    {
                        Values = customEnumSetting.Values.Select(apiValue => new ExternalDeviceCustomEnumSettingValue(apiValue.Name, apiValue.Label)
                        {
                            IsDefault = apiValue.IsDefault
                        }).ToList()
                    };
            }

            throw new NotSupportedException(@"Unknown source type");
        }

        #endregion

        #region Results

        /// <summary>
        /// Turns a Brarovo post result into the matching API result type, copying Success and
        /// Message onto each one.
        /// </summary>
        public static IxteMexApiV9::IxteMex.Api.Data.Device.Results.PostResult ConvertToApi(this AgentPostResult result)
        {
            if (result == null) throw new ArgumentNullException(nameof(result));

            // Switch cases are tried in order, so a value that matches more than one type takes
            // the first matching case. CashRegisterResult is checked before the general
            // AgentOkResult.
            switch (result)
            {
                // Error details go to the constructor, and Success and Message are copied as they
                // are, not forced to false.
                case AgentErrorResult errorResult:
                    return new IxteMexApiV9::IxteMex.Api.Data.Device.Results.ErrorResult(errorResult.Details)
                    {
                        Success = errorResult.Success,
                        Message = errorResult.Message
                    };
                case Brarovo.Data.CashRegisterResult cashRegisterResult:
                    return ConvertToApi(cashRegisterResult);
                // Warnings is passed into the API OkResult constructor, so the warning flag
                // survives the conversion.
                case AgentOkResult okResult:
                    return new IxteMexApiV9::IxteMex.Api.Data.Device.Results.OkResult(okResult.Warnings)
                    {
                        Success = okResult.Success,
                        Message = okResult.Message
                    };
                // Any other AgentPostResult subtype is rejected rather than downgraded to a plain
                // ok result.
                default:
                    throw new NotSupportedException(@"Unknown source type");
            }
        }

        /// <summary>
        /// Chosen by the switch above. The argument order must follow the API constructor's
        /// positional parameters.
        /// </summary>
        private static IxteMexApiV9::IxteMex.Api.Data.Device.Results.CashRegisterResult ConvertToApi(this Brarovo.Data.CashRegisterResult result)
        {
            if (result == null) throw new ArgumentNullException(nameof(result));

            // NearPaperEnd becomes null when its Have flag is false. For example, HaveNearPaperEnd
            // false with NearPaperEnd true gives null, not true. The other values are passed as
            // they are, and the VAT totalizer lists are not part of this constructor call.
            return new IxteMexApiV9::IxteMex.Api.Data.Device.Results.CashRegisterResult(result.CashSum, result.TotalIncomeSum, result.Session,
                result.SerialNumber, result.DocumentNumber, result.SaleNumber, result.BillNumber, result.RtcDateTime, result.DocumentSign
                , result.FnSerialNumber, result.HaveNearPaperEnd ? result.NearPaperEnd : null)
            {
                Success = result.Success,
                Message = result.Message
            };
        }

        /// <summary>
        /// Builds a Brarovo cash-register result from an API result, with the fixed successful
        /// envelope plus the device id passed in by the caller.
        /// </summary>
        public static Brarovo.Data.CashRegisterResult ConvertToBrarovo(this IxteMexApiV9::IxteMex.Api.Data.Device.Results.CashRegisterResult result, Guid deviceId)
        {
            if (result == null) throw new ArgumentNullException(nameof(result));

            // The configuration is read on every call, so a changed AgentId is picked up by the
            // next conversion.
            var cashServerConfig = ServiceFactory.Instance.Config.CashServerConfig;

            // Each nullable API value becomes a Have flag plus a value. For Session null the
            // result is Session 0 and HaveSession false; for Session 7 it is 7 and true.
            // SaleNumber, BillNumber and NearPaperEnd follow the same rule with 0 or false as the
            // fallback.
            var cashRegisterResult = new Brarovo.Data.CashRegisterResult
            {
                AgentId = cashServerConfig.AgentId,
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

            // Totalizers are appended only when the API list exists. HaveDailyVatTotalizers above
            // already records whether it did, so absent and empty lists stay distinguishable.
            if (result.DailyVatTotalizers != null)
            {
                // The method group resolves to the private CashRegisterVatData overload below,
                // which throws on a null element.
                cashRegisterResult.DailyVatTotalizers.AddRange(result.DailyVatTotalizers.Select(ConvertToBrarovo));
            }

            // Same handling as the daily totalizers, applied to the per-cheque list.
            if (result.ChequeVatTotalizers != null)
            {
                cashRegisterResult.ChequeVatTotalizers.AddRange(result.ChequeVatTotalizers.Select(ConvertToBrarovo));
            }

            return cashRegisterResult;
        }

        /// <summary>
        /// Copies one VAT line. Unlike the surrounding conversions, the Have flags for tax amount
        /// and taxable sum are read straight from the source and not derived from null checks.
        /// </summary>
        private static Brarovo.Data.CashRegisterVatData ConvertToBrarovo(this IxteMexApiV9::IxteMex.Api.Data.Device.Results.CashRegisterVatData result)
        {
            if (result == null) throw new ArgumentNullException(nameof(result));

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

        /// <summary>
        /// Maps a Brarovo cash-register status to the API status. Most Have-flagged values become
        /// null when their flag is false; string and date fields without a flag check are copied as
        /// they are.
        /// </summary>
        public static IxteMexApiV9::IxteMex.Api.Data.Device.Results.CashRegisterStatus ConvertToApi(this Brarovo.CashServer.Services.Data.Device.CashRegisterStatus result)
        {
            if (result == null) throw new ArgumentNullException(nameof(result));

            return new IxteMexApiV9::IxteMex.Api.Data.Device.Results.CashRegisterStatus
            {
                // The API status keeps HaveRegisterDateTime as a flag of its own as well as a
                // nullable RegisterDateTime, so both are set. RegisterDateTime is nulled when the
                // flag is false.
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
                RegisterDateTime = result.HaveRegisterDateTime ? result.RegisterDateTime : default(DateTime?),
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
                FiscalModuleErrors = result.FiscalModuleErrors?.ConvertToApi(),
                FiscalModuleWarnings = result.FiscalModuleWarnings?.ConvertToApi(),
            };
        }

        /// <summary>
        /// Reverse of the status mapping above: nullable API fields become value-plus-flag pairs,
        /// and the result gets the same successful envelope as the other result conversions.
        /// </summary>
        public static Brarovo.CashServer.Services.Data.Device.CashRegisterStatus ConvertToBrarovo(this IxteMexApiV9::IxteMex.Api.Data.Device.Results.CashRegisterStatus result, Guid deviceId)
        {
            if (result == null)
            {
                throw new ArgumentNullException(nameof(result));
            }

            // Read on every call so the stamped AgentId follows the current configuration.
            var cashServerConfig = ServiceFactory.Instance.Config.CashServerConfig;

            // HaveCancelValues needs both CancelCount and CancelSum. With count 3 and sum null the
            // flag is false, count stays 3 and sum becomes 0, and converting back yields null for
            // both. HaveStatusBarInfo uses IsNullOrWhiteSpace, so "  " gives false even though the
            // text itself is still copied. HaveRegisterDateTime is taken from the source flag, not
            // from a null check.
            var cashRegisterStatus = new Brarovo.CashServer.Services.Data.Device.CashRegisterStatus
            {
                AgentId = cashServerConfig.AgentId,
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
            // The fiscal module lists above were converted through ?., so a null list stays null
            // and never reaches the throwing guards in the list converters.
            return cashRegisterStatus;
        }

        /// <summary>
        /// Wraps a DirectIo response in the standard successful envelope for the given device.
        /// </summary>
        public static DirectIoResult ConvertToBrarovo(this IxteMexApiV9::IxteMex.Api.Data.Device.Results.DirectIoResult result, Guid deviceId)
        {
            if (result == null) throw new ArgumentNullException(nameof(result));

            // Passes, in the same order, the eight leading values that the CashRegisterResult
            // conversion sets by name. A null Document gives null markup instead of an exception.
            return new DirectIoResult(ServiceFactory.Instance.Config.CashServerConfig.AgentId, DateTimeOffset.Now.ToUnixTimeMilliseconds(), Environment.MachineName,
                null, true, null, false, deviceId, result.Document?.Markup, result.ResultData);
        }

        /// <summary>
        /// Wraps auto-searched settings in the standard successful envelope for the device.
        /// </summary>
        public static AutosearchDeviceSettingsResult ConvertToBrarovo(this IxteMexApiV9::IxteMex.Api.Data.Device.Results.AutosearchDeviceSettingsResult result, Guid deviceId)
        {
            if (result == null) throw new ArgumentNullException(nameof(result));

            // Settings must be non-null, because Select throws ArgumentNullException on a null
            // source. ToList runs every element conversion here, before the result is built.
            var settings = result.Settings.Select(a => a.ConvertToBrarovo()).ToList();

            return new AutosearchDeviceSettingsResult(ServiceFactory.Instance.Config.CashServerConfig.AgentId, DateTimeOffset.Now.ToUnixTimeMilliseconds(), Environment.MachineName,
                null, true, null, false, deviceId, settings);
        }

        /// <summary>
        /// Only the configured flag is carried over, inside the standard successful envelope.
        /// </summary>
        public static ConfigureDeviceSettingsResult ConvertToBrarovo(this IxteMexApiV9::IxteMex.Api.Data.Device.Results.ConfigureDeviceSettingsResult result, Guid deviceId)
        {
            if (result == null) throw new ArgumentNullException(nameof(result));

            return new ConfigureDeviceSettingsResult(ServiceFactory.Instance.Config.CashServerConfig.AgentId, DateTimeOffset.Now.ToUnixTimeMilliseconds(), Environment.MachineName,
                null, true, null, false, deviceId, result.IsSettingsConfigured);
        }

        /// <summary>
        /// Converts a marking check result. Each nullable code becomes a value with 0 for absent
        /// plus a Have flag.
        /// </summary>
        public static CheckFfd12MarkingResult ConvertToBrarovo(this IxteMexApiV9::IxteMex.Api.Data.Device.Results.CheckFfd12MarkingResult result, Guid deviceId)
        {
            if (result == null) throw new ArgumentNullException(nameof(result));

            // The description's Have flag uses IsNullOrEmpty, so an empty string counts as absent,
            // while whitespace counts as present. For ItemProcessCode null the result is 0 and
            // HaveItemProcessCode false.
            return new CheckFfd12MarkingResult(ServiceFactory.Instance.Config.CashServerConfig.AgentId, DateTimeOffset.Now.ToUnixTimeMilliseconds(), Environment.MachineName,
                null, true, null, false, deviceId)
            {
                IsOnlineValidationError = result.IsOnlineValidationError,
                HaveOnlineValidationErrorDescription = !string.IsNullOrEmpty(result.OnlineValidationErrorDescription),
                OnlineValidationErrorDescription = result.OnlineValidationErrorDescription,
                HaveItemProcessCode = result.ItemProcessCode != null,
                ItemProcessCode = result.ItemProcessCode ?? 0,
                HaveMarkingCodeType = result.MarkingCodeType != null,
                MarkingCodeType = result.MarkingCodeType ?? 0,
                HaveMarkingParseResult = result.MarkingParseResult != null,
                MarkingParseResult = result.MarkingParseResult ?? 0,
                HaveLocalValidateResult = result.LocalValidateResult != null,
                LocalValidateResult = result.LocalValidateResult ?? 0,
                HaveOnlineValidateResult = result.OnlineValidateResult != null,
                OnlineValidateResult = result.OnlineValidateResult ?? 0,
                HaveItemStatusCode = result.ItemStatusCode != null,
                ItemStatusCode = result.ItemStatusCode ?? 0,
            };
        }

        /// <summary>
        /// Only CapQueryElectronicJournalByLastSession and the supported commands reach the API
        /// result. A null command list throws through the private converter.
        /// </summary>
        public static IxteMexApiV9::IxteMex.Api.Data.Device.Results.QueryInfoResult ConvertToApi(this Brarovo.Data.QueryInfoResult result)
        {
            if (result == null) throw new ArgumentNullException(nameof(result));

            var queryInfoResult = new IxteMexApiV9::IxteMex.Api.Data.Device.Results.QueryInfoResult
            {
                CapQueryElectronicJournalByLastSession = result.CapQueryElectronicJournalByLastSession,
                SupportedCommands = result.SupportedCommands.ConvertToApi()
            };
            return queryInfoResult;
        }

        /// <summary>
        /// Builds the Brarovo query info. A null command list is treated as empty, unlike the
        /// reverse direction, which throws.
        /// </summary>
        public static Brarovo.Data.QueryInfoResult ConvertToBrarovo(this IxteMexApiV9::IxteMex.Api.Data.Device.Results.QueryInfoResult result, Guid deviceId)
        {
            if (result == null) throw new ArgumentNullException(nameof(result));

            var supportedCommands = result.SupportedCommands == null ?
                new List<Brarovo.Data.SupportedCommand>() : result.SupportedCommands.ConvertToBrarovo();

            // Payment types and taxes are set to fresh empty lists, because the API query result
            // supplies neither.
            var paymentTypesInfo = new List<Brarovo.Data.FiscalRegisterPaymentTypeInfo>();
            var taxesInfo = new List<Brarovo.Data.FiscalRegisterTaxItem>();

            var cashServerConfig = ServiceFactory.Instance.Config.CashServerConfig;

            // Standard successful envelope; the payload fields are set through the initializer.
            var queryInfoResult = new Brarovo.Data.QueryInfoResult(cashServerConfig.AgentId, DateTimeOffset.Now.ToUnixTimeMilliseconds(), Environment.MachineName,
                null, true, null, false, deviceId)
            {
                PaymentTypesInfo = paymentTypesInfo,
                TaxesInfo = taxesInfo,
                SupportedCommands = supportedCommands,
                CapQueryElectronicJournalByLastSession = result.CapQueryElectronicJournalByLastSession
            };

            return queryInfoResult;
        }

        /// <summary>
        /// Carries only the weight inside the standard successful envelope.
        /// </summary>
        public static Brarovo.Data.ScaleWeightResult ConvertToBrarovo(this IxteMexApiV9::IxteMex.Api.Data.Device.Results.ScaleWeightResult result, Guid deviceId)
        {
            if (result == null) throw new ArgumentNullException(nameof(result));

            return new Brarovo.Data.ScaleWeightResult(ServiceFactory.Instance.Config.CashServerConfig.AgentId, DateTimeOffset.Now.ToUnixTimeMilliseconds(), Environment.MachineName,
                                        null, true, null, false, deviceId, result.Weight);
        }

        /// <summary>
        /// Turns the DirectIo result data into a name-to-value dictionary. A null ResultData gives
        /// a null dictionary.
        /// </summary>
        public static IxteMexApiV9::IxteMex.Api.Data.Device.Results.DirectIoResult ConvertToApi(this DirectIoResult task)
        {
            if (task == null) throw new ArgumentNullException(nameof(task));

            // ToDictionary throws ArgumentException when two entries share a Name, and
            // ArgumentNullException when a Name is null.
            var resultData = task.ResultData?.ToDictionary(item => item.Name, item => item.Value);

            return new IxteMexApiV9::IxteMex.Api.Data.Device.Results.DirectIoResult(task.Document, resultData);
        }

        /// <summary>
        /// The envelope fields are dropped; only the converted settings list reaches the API.
        /// </summary>
        public static IxteMexApiV9::IxteMex.Api.Data.Device.Results.AutosearchDeviceSettingsResult ConvertToApi(this AutosearchDeviceSettingsResult result)
        {
            if (result == null) throw new ArgumentNullException(nameof(result));

            // Settings must be non-null; each element goes through its own ConvertToApi overload,
            // and ToList evaluates them all at once.
            var settings = result.Settings.Select(a => a.ConvertToApi()).ToList();

            return new IxteMexApiV9::IxteMex.Api.Data.Device.Results.AutosearchDeviceSettingsResult(settings);
        }

        /// <summary>
        /// Only the configured flag survives; the envelope fields are not part of the API result.
        /// </summary>
        public static IxteMexApiV9::IxteMex.Api.Data.Device.Results.ConfigureDeviceSettingsResult ConvertToApi(this ConfigureDeviceSettingsResult result)
        {
            if (result == null) throw new ArgumentNullException(nameof(result));

            return new IxteMexApiV9::IxteMex.Api.Data.Device.Results.ConfigureDeviceSettingsResult(result.IsSettingsConfigured);
        }

        /// <summary>
        /// Passes the marking check values positionally. The argument order must match the API
        /// constructor's parameter order, or values would land in the wrong slots.
        /// </summary>
        public static IxteMexApiV9::IxteMex.Api.Data.Device.Results.CheckFfd12MarkingResult ConvertToApi(this CheckFfd12MarkingResult task)
        {
            if (task == null) throw new ArgumentNullException(nameof(task));

            return new IxteMexApiV9::IxteMex.Api.Data.Device.Results.CheckFfd12MarkingResult(
                task.IsOnlineValidationError,
                task.OnlineValidationErrorDescription,
                task.ItemProcessCode,
                task.MarkingCodeType,
                task.MarkingParseResult,
                task.LocalValidateResult,
                task.OnlineValidateResult,
                task.ItemStatusCode);
        }

        #endregion

        #region Tasks

        /// <summary>
        /// Builds a Brarovo task that requests fiscal tags for one fiscal document number, on
        /// behalf of the given cashier and device.
        /// </summary>
        public static Brarovo.CashServer.Services.Data.AgentTasks.GetFiscalTagsTask ConvertToBrarovo(this IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.GetFiscalTagsTask task, Guid deviceId, Brarovo.CashServer.Services.Data.IUser cashier)
        {
            if (task == null) throw new ArgumentNullException(nameof(task));

            return new Brarovo.CashServer.Services.Data.AgentTasks.GetFiscalTagsTask(deviceId, cashier, task.FdNumber);
        }

        /// <summary>
        /// Wraps the document type and converted tags in the standard successful envelope. ToList
        /// converts every tag before the result exists.
        /// </summary>
        public static FiscalTagsResult ConvertToBrarovo(this IxteMexApiV9::IxteMex.Api.Data.Device.Results.FiscalTagsResult result, Guid deviceId)
        {
            if (result == null) throw new ArgumentNullException(nameof(result));

            return new FiscalTagsResult(ServiceFactory.Instance.Config.CashServerConfig.AgentId, DateTimeOffset.Now.ToUnixTimeMilliseconds(), Environment.MachineName,
                                        null, true, null, false, deviceId, result.DocumentType, result.Tags.Select(fiscalTag => fiscalTag.ConvertToBrarovo()).ToList());
        }

        /// <summary>
        /// Copies the document type and converts each tag back, dropping the envelope.
        /// </summary>
        public static IxteMexApiV9::IxteMex.Api.Data.Device.Results.FiscalTagsResult ConvertToApi(this FiscalTagsResult result)
        {
            if (result == null) throw new ArgumentNullException(nameof(result));

            return new IxteMexApiV9::IxteMex.Api.Data.Device.Results.FiscalTagsResult(result.DocumentType, result.Tags.Select(fiscalTag => fiscalTag.ConvertToApi()).ToList());
        }

        #endregion

        #region Static

        /// <summary>
        /// Converts fiscal module errors, mapping each code through its own converter and copying
        /// the message. The status conversions call this through ?., so the null guard only matters
        /// for direct callers.
        /// </summary>
        public static List<IxteMexApiV9::IxteMex.Api.Data.Device.Results.FiscalModuleErrorInfo> ConvertToApi(this List<Brarovo.CashServer.Services.Data.Device.FiscalModuleErrorInfo> result)
        {
            if (result == null)
            {
                throw new ArgumentNullException(nameof(result));
            }

            return result.Select(x => new IxteMexApiV9::IxteMex.Api.Data.Device.Results.FiscalModuleErrorInfo()
            {
                Code = x.Code.ConvertToApi(),
                Message = x.Message
            })
                .ToList();
        }

        /// <summary>
        /// Reverse of the error converter above: same element count and order, with each code
        /// mapped to the Brarovo type.
        /// </summary>
        public static List<Brarovo.CashServer.Services.Data.Device.FiscalModuleErrorInfo> ConvertToBrarovo(this List<IxteMexApiV9::IxteMex.Api.Data.Device.Results.FiscalModuleErrorInfo> result)
        {
            if (result == null)
            {
                throw new ArgumentNullException(nameof(result));
            }

            return result.Select(x => new Brarovo.CashServer.Services.Data.Device.FiscalModuleErrorInfo()
            {
                Code = x.Code.ConvertToBrarovo(),
                Message = x.Message
            })
                .ToList();
        }

        /// <summary>
        /// Same mapping as the error list, applied to warnings.
        /// </summary>
        public static List<IxteMexApiV9::IxteMex.Api.Data.Device.Results.FiscalModuleWarningInfo> ConvertToApi(this List<Brarovo.CashServer.Services.Data.Device.FiscalModuleWarningInfo> result)
        {
            if (result == null)
            {
                throw new ArgumentNullException(nameof(result));
            }

            return result.Select(x => new IxteMexApiV9::IxteMex.Api.Data.Device.Results.FiscalModuleWarningInfo()
            {
                Code = x.Code.ConvertToApi(),
                Message = x.Message
            })
                .ToList();
        }

        /// <summary>
        /// Reverse warning mapping, used by the status conversion only when the API warning list is
        /// non-null.
        /// </summary>
        public static List<Brarovo.CashServer.Services.Data.Device.FiscalModuleWarningInfo> ConvertToBrarovo(this List<IxteMexApiV9::IxteMex.Api.Data.Device.Results.FiscalModuleWarningInfo> result)
        {
            if (result == null)
            {
                throw new ArgumentNullException(nameof(result));
            }

            return result.Select(x => new Brarovo.CashServer.Services.Data.Device.FiscalModuleWarningInfo()
            {
                Code = x.Code.ConvertToBrarovo(),
                Message = x.Message
            })
                .ToList();
        }
        #endregion
    }
}
