/*
 * Translates device data between the public API models under IxteMex.Api.Data and the Brarovo cash
 * server models, in both directions, using C# extension methods. The ConvertToBrarovo methods take
 * API objects. Those that build agent results stamp them with the same envelope: the configured
 * agent id, the current Unix time in milliseconds, the machine name, a null task id, no message,
 * no warnings and the caller's device id. Success is true, except that SendPluResult copies its
 * own flag. The server models pair each optional value with a "Have" flag, so the Brarovo
 * direction sets the flag from the value's nullness and stores 0 or false when it is absent, and
 * most ConvertToApi mappings turn a cleared flag back into null. Larger conversions call smaller
 * same-named overloads here for settings, VAT rows, fiscal module messages, PLU items and command
 * lists, and C# picks the overload from the argument's static type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Data.Device;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.Data;
using IxteMex.Api.Data.Device.Results;
using IxteMex.Api.Data.Device.Settings;
using IxteMex.Api.Data.Device.Tasks;
using IxteMex.Api.Data.Print;

using SupportedCommand = Brarovo.Data.SupportedCommand;
using DeviceInfo = Brarovo.CashServer.Services.Data.Device.DeviceInfo;
using DeviceSettings = IxteMex.Api.Data.Device.Settings.DeviceSettings;
using FiscalRegisterTaxItem = Brarovo.Data.FiscalRegisterTaxItem;
using CashRegisterResult = IxteMex.Api.Data.Device.Results.CashRegisterResult;
using CashRegisterVatData = Brarovo.Data.CashRegisterVatData;
using CashRegisterStatus = IxteMex.Api.Data.Device.Results.CashRegisterStatus;
using DirectIoResult = Brarovo.CashServer.Services.Data.AgentTasks.DirectIoResult;
using AutosearchDeviceSettingsResult = Brarovo.CashServer.Services.Data.AgentTasks.AutosearchDeviceSettingsResult;
using ConfigureDeviceSettingsResult = Brarovo.CashServer.Services.Data.AgentTasks.ConfigureDeviceSettingsResult;
using CheckFfd12MarkingResult = Brarovo.CashServer.Services.Data.AgentTasks.CheckFfd12MarkingResult;
using QueryInfoResult = IxteMex.Api.Data.Device.Results.QueryInfoResult;
using GetFiscalTagsTask = Brarovo.CashServer.Services.Data.AgentTasks.GetFiscalTagsTask;
using FiscalTagsResult = Brarovo.CashServer.Services.Data.AgentTasks.FiscalTagsResult;
using FiscalModuleErrorInfo = IxteMex.Api.Data.Device.Results.FiscalModuleErrorInfo;
using FiscalModuleWarningInfo = IxteMex.Api.Data.Device.Results.FiscalModuleWarningInfo;
using SendPluItemResult = Brarovo.Data.SendPluItemResult;
using SendPluResult = Brarovo.Data.SendPluResult;
using ExternalDeviceCustomEnumSettingValue = Brarovo.Data.ExternalDeviceCustomEnumSettingValue;
using ExternalDeviceSetting = Brarovo.Data.ExternalDeviceSetting;
using RequiredParameter = Brarovo.Data.RequiredParameter;

namespace IxteMex.Api.V10.Extensions
{
    /// <summary>
    /// Holds only static extension methods and no state; being internal, it is visible only inside
    /// its own assembly.
    /// </summary>
    internal static class AgentResultsExtensions
    {
        /// <summary>
        /// Copies only the code and display name of each command and gives every result a fresh,
        /// empty RequiredParameter list, so no parameter requirements cross over. Its only caller
        /// checks the source for null first, so the throw here guards direct misuse; an empty
        /// source yields an empty list.
        /// </summary>
        private static List<SupportedCommand> ConvertToBrarovo(this IReadOnlyCollection<IxteMex.Api.Data.Device.Tasks.SupportedCommand> supportedCommands)
        {
            if (supportedCommands == null)
                throw new ArgumentNullException("supportedCommands");

            return supportedCommands.Select(
                supportedCommand =>
                    new SupportedCommand(
                        supportedCommand.Code,
                        supportedCommand.DisplayName,
                        new List<RequiredParameter>()
                    )
            ).ToList();
        }

        /// <summary>
        /// Reverse of the command mapping, keeping code and display name.
        /// ConvertToApi(QueryInfoResult) passes its SupportedCommands here without checking, so a
        /// null list there ends as this ArgumentNullException.
        /// </summary>
        private static List<IxteMex.Api.Data.Device.Tasks.SupportedCommand> ConvertToApi(this IReadOnlyCollection<SupportedCommand> supportedCommands)
        {
            if (supportedCommands == null)
                throw new ArgumentNullException("supportedCommands");

            return supportedCommands.Select(
                supportedCommand =>
                    new IxteMex.Api.Data.Device.Tasks.SupportedCommand(
                        supportedCommand.Code,
                        supportedCommand.DisplayName
                    )
            ).ToList();
        }

        /// <summary>
        /// Settings are required: a null Settings property throws ArgumentException rather than
        /// producing a DeviceInfo without settings. The text status comes from Comment, while the
        /// state code and its display name both come from State through its own extension methods.
        /// </summary>
        public static DeviceInfo ConvertToBrarovo(this IxteMex.Api.Data.Device.Results.DeviceInfo result)
        {
            if (result == null)
                throw new ArgumentNullException("result");

            if (result.Settings == null)
                throw new ArgumentException("Device information does not contain device settings.");

            return new DeviceInfo() {
                Settings = result.Settings.ConvertToBrarovo(),
                Status = result.Comment,
                StateCode = result.State.ConvertToBrarovo(),
                StateDescription = result.State.GetName()
            };
        }

        /// <summary>
        /// Builds server settings through the shared DataFactory, choosing the cash register shape
        /// for CashRegisterSettings and the scale shape for every other DeviceSettings type. A null
        /// Settings list counts as empty and null entries are skipped. The LINQ chain is deferred,
        /// so the conversion runs when the factory enumerates it, and again for each further
        /// enumeration.
        /// </summary>
        public static ExternalDeviceSettings ConvertToBrarovo(this DeviceSettings settings)
        {
            if (settings == null)
                throw new ArgumentNullException("settings");

            var externalSettings = (settings.Settings ?? Enumerable.Empty<DeviceSetting>())
                .Where(setting => setting != null)
                .Select(setting => setting.ConvertToBrarovo());

            // Runtime type test: any subtype that is not a CashRegisterSettings falls through to
            // the scale factory call at the end.
            var cashRegisterSettings = settings as CashRegisterSettings;
            if (cashRegisterSettings != null)
            {
                // A null payment type list becomes empty; each entry maps Id to PaymentId and Name
                // to PaymentName, again lazily.
                var fiscalPaymentItems = (cashRegisterSettings.FiscalRegisterPaymentTypes ?? Enumerable.Empty<FiscalRegisterPaymentType>())
                    .Select(item
                        => new FiscalRegisterPaymentItem()
                        {
                            PaymentId = item.Id,
                            PaymentName = item.Name
                        });

                // Tax items copy the same five fields one to one; a null list becomes empty.
                var fiscalTaxItems = (cashRegisterSettings.FiscalRegisterTaxItems ?? Enumerable.Empty<IxteMex.Api.Data.Device.Results.FiscalRegisterTaxItem>())
                    .Select(item
                        => new Brarovo.Data.FiscalRegisterTaxItem()
                        {
                            TaxId = item.TaxId,
                            IsTaxable = item.IsTaxable,
                            IsCalculated = item.IsCalculated,
                            TaxPercent = item.TaxPercent,
                            TaxName = item.TaxName
                        });

                // Font0Width and OfdProtocolVersion are optional: the ?. yields null when they are
                // absent, and the casts let null through. When present, the general setting
                // converter decides the resulting type, so each cast succeeds only if that
                // setting's runtime type maps to the subtype named here.
                return ServiceFactory.Instance.DataFactory.CreateCashRegisterSettings(
                    cashRegisterSettings.Autorun,
                    cashRegisterSettings.FriendlyName,
                    cashRegisterSettings.FactoryCode,
                    cashRegisterSettings.Description,
                    externalSettings,
                    (ExternalDeviceNumberSetting)cashRegisterSettings.Font0Width?.ConvertToBrarovo(),
                    (ExternalDeviceCustomEnumSetting)cashRegisterSettings.OfdProtocolVersion?.ConvertToBrarovo(),
                    fiscalTaxItems,
                    fiscalPaymentItems
                );
            }

            // Scale settings carry only the common fields and the generic setting list; tax and
            // payment data exist only on the cash register path.
            return ServiceFactory.Instance.DataFactory.CreateScaleSettings(
                settings.Autorun,
                settings.FriendlyName,
                settings.FactoryCode,
                settings.Description,
                externalSettings
            );
        }

        /// <summary>
        /// Chooses the server setting type from the runtime type, testing boolean, number, string
        /// and custom enum in that order and returning the first match. A null argument fails every
        /// test and ends in NotSupportedException rather than ArgumentNullException, as does any
        /// other subtype.
        /// </summary>
        public static ExternalDeviceSetting ConvertToBrarovo(this DeviceSetting apiExternalDeviceSetting)
        {
            var booleanSetting = apiExternalDeviceSetting as DeviceBooleanSetting;
            if (booleanSetting != null)
            {
                return new ExternalDeviceBooleanSetting(booleanSetting.Name, booleanSetting.Label)
                {
                    Value = booleanSetting.Value
                };
            }

            var numberSetting = apiExternalDeviceSetting as DeviceNumberSetting;
            if (numberSetting != null)
            {
                // Kind, minimum and maximum go through the constructor and the value is set
                // afterwards; the kind has its own converter.
                return new ExternalDeviceNumberSetting(numberSetting.Name, numberSetting.Label, numberSetting.SettingKind.ConvertToBrarovo(), numberSetting.MinValue, numberSetting.MaxValue)
                {
                    Value = numberSetting.Value
                };
            }


            var stringSetting = apiExternalDeviceSetting as DeviceStringSetting;
            if (stringSetting != null)
            {
                // For strings the value goes through the constructor and MaxLength is set
                // afterwards.
                return new ExternalDeviceStringSetting(stringSetting.Name, stringSetting.Label, stringSetting.Value)
                {
                    MaxLength = stringSetting.MaxLength
                };
            }


            var enumSetting = apiExternalDeviceSetting as DeviceCustomEnumSetting;
            if (enumSetting != null)
            {
                // Each enum value keeps its name, label and IsDefault flag; Values must be
                // non-null, or Select throws ArgumentNullException.
                return new ExternalDeviceCustomEnumSetting(enumSetting.Name, enumSetting.Label, enumSetting.IsList)
                {
                    Values = enumSetting.Values.Select(
                        apiValue => new ExternalDeviceCustomEnumSettingValue(apiValue.Name, apiValue.Label)
                        {
                            IsDefault = apiValue.IsDefault
                        }
                    ).ToList()
                };
            }

            throw new NotSupportedException("Unknown source type");
        }

        /// <summary>
        /// Maps a server post result to an API result by testing its runtime type. Error results
        /// are tested first, then cash register results, then plain ok results. An object matching
        /// several of these types gets the first mapping in that order, and any other type throws
        /// NotSupportedException.
        /// </summary>
        public static PostResult ConvertToApi(this AgentPostResult result)
        {
            if (result == null)
                throw new ArgumentNullException("result");

            var errorResult = result as AgentErrorResult;
            if (errorResult != null)
                return new ErrorResult(errorResult.Details)
                {
                    Success = errorResult.Success,
                    Message = errorResult.Message
                };

            var cashRegisterResult = result as Brarovo.Data.CashRegisterResult;
            if (cashRegisterResult != null)
                return cashRegisterResult.ConvertToApi();

            var okResult = result as AgentOkResult;
            if (okResult != null)
                return new OkResult(okResult.Warnings)
                {
                    Success = okResult.Success,
                    Message = okResult.Message
                };

            throw new NotSupportedException("Unknown source type");
        }

        /// <summary>
        /// Reached only through the post result dispatcher. Each value is passed as stored without
        /// consulting its Have flag, except NearPaperEnd, which becomes null when HaveNearPaperEnd
        /// is false. The VAT totalizer lists are not passed to the API result.
        /// </summary>
        private static CashRegisterResult ConvertToApi(this Brarovo.Data.CashRegisterResult result)
        {
            if (result == null)
                throw new ArgumentNullException("result");

            return new CashRegisterResult(result.CashSum,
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
                Success = result.Success,
                Message = result.Message
            };
        }

        /// <summary>
        /// Wraps an API cash register result in the agent envelope, setting each Have flag from the
        /// source value's nullness. For example, Session null gives Session 0 with HaveSession
        /// false, while Session 5 gives 5 with HaveSession true. SaleNumber, BillNumber and
        /// NearPaperEnd follow the same pattern, while CashSum and TotalIncomeSum are assigned
        /// directly.
        /// </summary>
        public static Brarovo.Data.CashRegisterResult ConvertToBrarovo(this CashRegisterResult result, Guid deviceId)
        {
            if (result == null)
                throw new ArgumentNullException("result");

            // The agent id is read from the shared service configuration on every call rather than
            // supplied by the caller.
            var agentId = ServiceFactory.Instance.Config.CashServerConfig.AgentId;
            var brarovo = new Brarovo.Data.CashRegisterResult
            {
                AgentId             = agentId,
                LocalTime           = DateTimeOffset.Now.ToUnixTimeMilliseconds(),
                Name                = Environment.MachineName,
                TaskId              = null,
                Success             = true,
                Message             = null,
                Warnings            = false,
                DeviceId            = deviceId,
                CashSum             = result.CashSum,
                HaveCashSum         = result.CashSum.HasValue,
                TotalIncomeSum      = result.TotalIncomeSum,
                HaveTotalIncomeSum  = result.TotalIncomeSum.HasValue,
                Session             = result.Session ?? 0,
                HaveSession         = result.Session.HasValue,
                SerialNumber        = result.SerialNumber,
                HaveSerial          = result.SerialNumber != null,
                DocumentNumber      = result.DocumentNumber,
                HaveDocument            = result.DocumentNumber != null,
                HaveSaleNumber          = result.SaleNumber.HasValue,
                HaveBillNumber          = result.BillNumber.HasValue,
                HaveDailyVatTotalizers  = result.DailyVatTotalizers != null,
                HaveChequeVatTotalizers = result.ChequeVatTotalizers != null,
                HaveRtcDateTime         = result.RtcDateTime != null,
                RtcDateTime             = result.RtcDateTime,
                SaleNumber          = result.SaleNumber ?? 0,
                BillNumber          = result.BillNumber ?? 0,
                HaveDocumentSign    = result.DocumentSign != null,
                DocumentSign        = result.DocumentSign,
                HaveFnSerialNumber  = result.FnSerialNumber != null,
                FnSerialNumber      = result.FnSerialNumber,
                HaveNearPaperEnd    = result.NearPaperEnd.HasValue,
                NearPaperEnd        = result.NearPaperEnd ?? false,
            };

            // VAT rows are appended to the collections the new object exposes, and only when the
            // source list exists, which matches the HaveDailyVatTotalizers and
            // HaveChequeVatTotalizers flags set above. The method group resolves to the private
            // single-row overload from the element type.
            if (result.DailyVatTotalizers != null)
                brarovo.DailyVatTotalizers.AddRange(result.DailyVatTotalizers.Select(ConvertToBrarovo));

            if (result.ChequeVatTotalizers != null)
                brarovo.ChequeVatTotalizers.AddRange(result.ChequeVatTotalizers.Select(ConvertToBrarovo));

            return brarovo;
        }


        /// <summary>
        /// Unlike the surrounding mappings, the Have flags for tax amount and taxable sum are
        /// copied from the source instead of being derived from nullness.
        /// </summary>
        private static CashRegisterVatData ConvertToBrarovo(this IxteMex.Api.Data.Device.Results.CashRegisterVatData result)
        {
            if (result == null)
                throw new ArgumentNullException("result");

            return new CashRegisterVatData()
            {
                   IsTaxable        = result.IsTaxable,
                   IsCalculated     = result.IsCalculated,
                   TaxId            = result.TaxId,
                   TaxPercent       = result.TaxPercent,
                   TaxName          = result.TaxName,
                   TaxAmount =  result.TaxAmount,
                   TaxableSum       =  result.TaxableSum,
                   HaveTaxAmount    = result.HaveTaxAmount,
                   HaveTaxableSum   = result.HaveTaxableSum
            };

       }

        /// <summary>
        /// Turns each flag-guarded server value into null when its Have flag is false. For example,
        /// HaveSessionNumber false gives SessionNumber null even if a number is stored. CancelCount
        /// and CancelSum share the single HaveCancelValues flag. String fields such as OfdUrl are
        /// copied regardless of their flags, and each fiscal module list is converted only when
        /// present, otherwise it stays null.
        /// </summary>
        public static CashRegisterStatus ConvertToApi(this Brarovo.CashServer.Services.Data.Device.CashRegisterStatus result)
        {
            if (result == null)
                throw new ArgumentNullException("result");

            return new CashRegisterStatus
            {
                HaveRegisterDateTime        = result.HaveRegisterDateTime,
                ExtendedStatus              = result.ExtendedStatus,
                OfdDocumentNumber           = result.HaveOfdDocumentNumber ? result.OfdDocumentNumber : null,
                OfdUrl                      = result.OfdUrl,
                OfdOrgName                  = result.OfdOrgName,
                OfdSalesAddress             = result.OfdSalesAddress,
                RegistrationNumber          = result.RegistrationNumber,
                FiscalModuleSerialNumber    = result.FiscalModuleSerialNumber,
                FiscalModuleActivationDate  = result.FiscalModuleActivationDate,
                FiscalModuleExpirationDate  = result.FiscalModuleExpirationDate,
                OfdChequeDateTime           = result.HaveOfdChequeDateTime ? result.OfdChequeDateTime : null,
                ErrorCode                   = result.HaveErrorCode ? result.ErrorCode : null,
                IsOfdConnected              = result.HaveIsOfdConnected ? result.IsOfdConnected : null,
                SessionStatus               = result.HaveSessionStatus ? result.SessionStatus : null,
                RestaurantMode              = result.HaveRestaurantMode ? result.RestaurantMode : null,
                OfflineMode                 = result.HaveOfflineMode ? result.OfflineMode : null,
                FiscalStorage               = result.HaveFiscalStorage ? result.FiscalStorage : null,
                OfdResponseCode             = result.HaveOfdResponseCode ? result.OfdResponseCode : null,
                FnResponseCode              = result.HaveFnResponseCode ? result.FnResponseCode : null,
                OfdBufferedDocuments        = result.HaveOfdBufferedDocuments ? result.OfdBufferedDocuments : null,
                OfdChequeSum                = result.HaveOfdChequeSum ? result.OfdChequeSum : null,
                OfdTaxpayerIdNumber         = result.OfdTaxpayerIdNumber,
                StatusBarInfo               = result.StatusBarInfo,
                RegisterDateTime            = result.HaveRegisterDateTime ? result.RegisterDateTime : null,
                SerialNumber                = result.SerialNumber,
                SessionNumber               = result.HaveSessionNumber ? result.SessionNumber : null,
                SalesSumTotal               = result.HaveSalesSumTotal ? result.SalesSumTotal : null,
                SalesSum                    = result.HaveSalesSum ? result.SalesSum : null,
                RefundsCount                = result.HaveRefundsCount ? result.RefundsCount : null,
                RefundsSum                  = result.HaveRefundsSum ? result.RefundsSum : null,
                CancelCount                 = result.HaveCancelValues ? result.CancelCount : null,
                CancelSum                   = result.HaveCancelValues ? result.CancelSum : null,
                CashPaymentSum              = result.HaveCashPaymentSum ? result.CashPaymentSum : null,
                NonCashPaymentsSum          = result.HaveNonCashPaymentsSum ? result.NonCashPaymentsSum : null,
                SalesCount                  = result.HaveSalesCount ? result.SalesCount : null,
                OfdFirstUnsentDocumentNumber = result.HaveOfdFirstUnsentDocumentNumber ? result.OfdFirstUnsentDocumentNumber : null,
                NearPaperEnd                = result.HaveNearPaperEnd ? result.NearPaperEnd : null,
                FiscalModuleErrors          = result.FiscalModuleErrors == null ? null : result.FiscalModuleErrors.ConvertToApi(),
                FiscalModuleWarnings        = result.FiscalModuleWarnings == null ? null : result.FiscalModuleWarnings.ConvertToApi(),
            };
        }

        /// <summary>
        /// Reverse of the status mapping. HaveRegisterDateTime comes from the source's own flag,
        /// and every other Have flag is computed from nullness, with absent values stored as 0 or
        /// false. HaveStatusBarInfo uses a whitespace test, so "  " keeps the text but sets the
        /// flag false. HaveCancelValues needs both values: CancelCount 3 with CancelSum null stores
        /// 3 and 0 under a false flag, and converting back returns null for both.
        /// </summary>
        public static Brarovo.CashServer.Services.Data.Device.CashRegisterStatus ConvertToBrarovo(this CashRegisterStatus result, Guid deviceId)
        {
            if (result == null)
                throw new ArgumentNullException("result");
            return new Brarovo.CashServer.Services.Data.Device.CashRegisterStatus
            {
                AgentId                         = ServiceFactory.Instance.Config.CashServerConfig.AgentId,
                LocalTime                       = DateTimeOffset.Now.ToUnixTimeMilliseconds(),
                Name                            = Environment.MachineName,
                TaskId                          = null,
                Success                         = true,
                Message                         = null,
                Warnings                        = false,
                DeviceId                        = deviceId,
                HaveErrorCode                   = result.ErrorCode != null,
                HaveRegisterDateTime            = result.HaveRegisterDateTime,
                RegisterDateTime                = result.RegisterDateTime,
                HaveIsOfdConnected             = result.IsOfdConnected != null,
                HaveSessionStatus               = result.SessionStatus != null,
                HaveRestaurantMode              = result.RestaurantMode != null,
                HaveOfflineMode                 = result.OfflineMode != null,
                HaveFiscalStorage               = result.FiscalStorage != null,
                HaveExtendedStatus              = result.ExtendedStatus != null,
                ExtendedStatus                  = result.ExtendedStatus,
                HaveOfdResponseCode             = result.OfdResponseCode != null,
                HaveFnResponseCode              = result.FnResponseCode != null,
                HaveOfdBufferedDocuments        = result.OfdBufferedDocuments != null,
                HaveOfdDocumentNumber           = result.OfdDocumentNumber != null,
                OfdDocumentNumber               = result.OfdDocumentNumber ?? 0,
                OfdFirstUnsentDocumentNumber    = result.OfdFirstUnsentDocumentNumber ?? 0,
                HaveOfdFirstUnsentDocumentNumber= result.OfdFirstUnsentDocumentNumber != null,
                HaveOfdUrl                      = result.OfdUrl != null,
                OfdUrl                          = result.OfdUrl,
                HaveOfdOrgName                  = result.OfdOrgName != null,
                OfdOrgName                      = result.OfdOrgName,
                HaveOfdSalesAddress             = result.OfdSalesAddress != null,
                OfdSalesAddress                 = result.OfdSalesAddress,
                HaveRegistrationNumber          = result.RegistrationNumber != null,
                RegistrationNumber              = result.RegistrationNumber,
                HaveFiscalModuleSerialNumber    = result.FiscalModuleSerialNumber != null,
                FiscalModuleSerialNumber        = result.FiscalModuleSerialNumber,
                HaveFiscalModuleActivationDate  = result.FiscalModuleActivationDate != null,
                FiscalModuleActivationDate      = result.FiscalModuleActivationDate,
                HaveFiscalModuleExpirationDate  = result.FiscalModuleExpirationDate != null,
                FiscalModuleExpirationDate      = result.FiscalModuleExpirationDate,
                HaveOfdChequeDateTime           = result.OfdChequeDateTime != null,
                OfdChequeDateTime               = result.OfdChequeDateTime,
                HaveOfdChequeSum                = result.OfdChequeSum != null,
                ErrorCode                       = result.ErrorCode ?? 0,
                IsOfdConnected                 = result.IsOfdConnected ?? false,
                SessionStatus                   = result.SessionStatus ?? 0,
                RestaurantMode                  = result.RestaurantMode ?? false,
                OfflineMode                     = result.OfflineMode ?? false,
                FiscalStorage                   = result.FiscalStorage ?? false,
                OfdResponseCode                 = result.OfdResponseCode ?? 0,
                FnResponseCode                  = result.FnResponseCode ?? 0,
                OfdBufferedDocuments            = result.OfdBufferedDocuments ?? 0,
                OfdChequeSum                    = result.OfdChequeSum ?? 0,
                HaveOfdTaxpayerIdNumber         = result.OfdTaxpayerIdNumber != null,
                OfdTaxpayerIdNumber             = result.OfdTaxpayerIdNumber,
                HaveStatusBarInfo               = !String.IsNullOrWhiteSpace(result.StatusBarInfo),
                StatusBarInfo                   = result.StatusBarInfo,
                HaveSerialNumber                = result.SerialNumber != null,
                SerialNumber                    = result.SerialNumber,
                HaveSessionNumber               = result.SessionNumber != null,
                SessionNumber                   = result.SessionNumber ?? 0,
                HaveSalesSumTotal               = result.SalesSumTotal != null,
                SalesSumTotal                   = result.SalesSumTotal ?? 0,
                HaveSalesSum                    = result.SalesSum != null,
                SalesSum                        = result.SalesSum ?? 0,
                HaveRefundsCount                = result.RefundsCount != null,
                RefundsCount                    = result.RefundsCount ?? 0,
                HaveRefundsSum                  = result.RefundsSum != null,
                RefundsSum                      = result.RefundsSum ?? 0,
                HaveCancelValues                = result.CancelCount != null && result.CancelSum != null,
                CancelCount                     = result.CancelCount ?? 0,
                CancelSum                       = result.CancelSum ?? 0,
                HaveCashPaymentSum              = result.CashPaymentSum != null,
                CashPaymentSum                  = result.CashPaymentSum ?? 0,
                HaveNonCashPaymentsSum          = result.NonCashPaymentsSum != null,
                NonCashPaymentsSum              = result.NonCashPaymentsSum ?? 0,
                HaveSalesCount                  = result.SalesCount != null,
                SalesCount                      = result.SalesCount ?? 0,
                HaveNearPaperEnd                = result.NearPaperEnd != null,
                NearPaperEnd                    = result.NearPaperEnd ?? false,
                FiscalModuleWarnings            = result.FiscalModuleWarnings == null ? null : result.FiscalModuleWarnings.ConvertToBrarovo(),
                FiscalModuleErrors              = result.FiscalModuleErrors == null ? null : result.FiscalModuleErrors.ConvertToBrarovo()
            };
        }

        /// <summary>
        /// The first eight constructor arguments carry the same envelope values that the cash
        /// register result conversion sets by name. A missing Document gives null markup rather
        /// than an exception.
        /// </summary>
        public static DirectIoResult ConvertToBrarovo(this IxteMex.Api.Data.Device.Results.DirectIoResult result, Guid deviceId)
        {
            if (result == null)
                throw new ArgumentNullException("result");

            return new DirectIoResult(
                ServiceFactory.Instance.Config.CashServerConfig.AgentId,
                DateTimeOffset.Now.ToUnixTimeMilliseconds(),
                Environment.MachineName,
                null,
                true,
                null,
                false,
                deviceId,
                result.Document?.Markup,
                result.ResultData
            );
        }

        /// <summary>
        /// Settings is enumerated without a null check, and each entry goes through its own
        /// ConvertToBrarovo overload. The list is materialized before the result is constructed, so
        /// conversion errors surface here.
        /// </summary>
        public static AutosearchDeviceSettingsResult ConvertToBrarovo(this IxteMex.Api.Data.Device.Results.AutosearchDeviceSettingsResult result, Guid deviceId)
        {
            if (result == null)
                throw new ArgumentNullException("result");

            var settings = result.Settings.Select(a => a.ConvertToBrarovo()).ToList();

            return new AutosearchDeviceSettingsResult(
                ServiceFactory.Instance.Config.CashServerConfig.AgentId,
                DateTimeOffset.Now.ToUnixTimeMilliseconds(),
                Environment.MachineName,
                null,
                true,
                null,
                false,
                deviceId,
                settings
            );
        }

        /// <summary>
        /// Only the IsSettingsConfigured flag is carried beyond the standard envelope.
        /// </summary>
        public static ConfigureDeviceSettingsResult ConvertToBrarovo(this IxteMex.Api.Data.Device.Results.ConfigureDeviceSettingsResult result, Guid deviceId)
        {
            if (result == null)
                throw new ArgumentNullException("result");

            return new ConfigureDeviceSettingsResult(
                ServiceFactory.Instance.Config.CashServerConfig.AgentId,
                DateTimeOffset.Now.ToUnixTimeMilliseconds(),
                Environment.MachineName,
                null,
                true,
                null,
                false,
                deviceId,
                result.IsSettingsConfigured
            );
        }

        /// <summary>
        /// Each nullable code becomes a Have flag plus a value, using 0 when absent; for example,
        /// ItemStatusCode null gives HaveItemStatusCode false and 0. The description flag uses an
        /// empty-string test, so an empty description counts as absent, while a whitespace-only one
        /// counts as present.
        /// </summary>
        public static CheckFfd12MarkingResult ConvertToBrarovo(this IxteMex.Api.Data.Device.Results.CheckFfd12MarkingResult result, Guid deviceId)
        {
            if (result == null)
                throw new ArgumentNullException("result");

            return new CheckFfd12MarkingResult(
                ServiceFactory.Instance.Config.CashServerConfig.AgentId,
                DateTimeOffset.Now.ToUnixTimeMilliseconds(),
                Environment.MachineName,
                null,
                true,
                null,
                false,
                deviceId)
                {
                    IsOnlineValidationError = result.IsOnlineValidationError,
                    HaveOnlineValidationErrorDescription = !string.IsNullOrEmpty(result.OnlineValidationErrorDescription),
                    OnlineValidationErrorDescription = result.OnlineValidationErrorDescription,
                    HaveItemProcessCode = result.ItemProcessCode.HasValue,
                    ItemProcessCode = result.ItemProcessCode ?? 0,
                    HaveMarkingCodeType = result.MarkingCodeType.HasValue,
                    MarkingCodeType = result.MarkingCodeType ?? 0,
                    HaveMarkingParseResult = result.MarkingParseResult.HasValue,
                    MarkingParseResult = result.MarkingParseResult ?? 0,
                    HaveLocalValidateResult = result.LocalValidateResult.HasValue,
                    LocalValidateResult = result.LocalValidateResult ?? 0,
                    HaveOnlineValidateResult = result.OnlineValidateResult.HasValue,
                    OnlineValidateResult = result.OnlineValidateResult ?? 0,
                    HaveItemStatusCode = result.ItemStatusCode.HasValue,
                    ItemStatusCode = result.ItemStatusCode ?? 0,
                };
        }

        /// <summary>
        /// Only the electronic journal capability and the command list reach the API; the server's
        /// payment and tax info are not carried.
        /// </summary>
        public static QueryInfoResult ConvertToApi(this Brarovo.Data.QueryInfoResult result)
        {
            if (result == null)
                throw new ArgumentNullException("result");

            return new QueryInfoResult
            {
                CapQueryElectronicJournalByLastSession   = result.CapQueryElectronicJournalByLastSession,
                SupportedCommands                        = result.SupportedCommands.ConvertToApi()
            };
        }


        /// <summary>
        /// A null command list becomes an empty one. PaymentTypesInfo and TaxesInfo are always new
        /// empty lists, because the API result carries neither.
        /// </summary>
        public static Brarovo.Data.QueryInfoResult ConvertToBrarovo(this QueryInfoResult result, Guid deviceId)
        {
            if (result == null)
                throw new ArgumentNullException("result");

            var supportedCommands =
               result.SupportedCommands != null 
                ? result.SupportedCommands.ConvertToBrarovo()
                : new List<SupportedCommand>();
                                   
            // Fresh lists on each call, so no two results share a collection instance.
            var paymentTypeInfo = new List<FiscalRegisterPaymentTypeInfo>();
            var vatmentTypeInfo = new List<FiscalRegisterTaxItem>();

            return new Brarovo.Data.QueryInfoResult(
                ServiceFactory.Instance.Config.CashServerConfig.AgentId,
                DateTimeOffset.Now.ToUnixTimeMilliseconds(),
                Environment.MachineName,
                null,
                true,
                null,
                false,
                deviceId)
                {
                    PaymentTypesInfo                        = paymentTypeInfo,
                    TaxesInfo                               = vatmentTypeInfo,
                    SupportedCommands                       = supportedCommands,
                    CapQueryElectronicJournalByLastSession  = result.CapQueryElectronicJournalByLastSession
                };
        }

        /// <summary>
        /// Carries the measured weight inside the standard agent envelope.
        /// </summary>
        public static Brarovo.Data.ScaleWeightResult ConvertToBrarovo(this IxteMex.Api.Data.Device.Results.ScaleWeightResult result, Guid deviceId)
        {
            if (result == null)
                throw new ArgumentNullException("result");

            return new Brarovo.Data.ScaleWeightResult(
                ServiceFactory.Instance.Config.CashServerConfig.AgentId,
                DateTimeOffset.Now.ToUnixTimeMilliseconds(),
                Environment.MachineName,
                null,
                true,
                null,
                false,
                deviceId,
                result.Weight
            );
        }

        /// <summary>
        /// A null ResultData gives a null dictionary. Otherwise, each item's Name becomes the key
        /// and Value the value, and ToDictionary throws ArgumentException when two items share a
        /// name and ArgumentNullException when a name is null.
        /// </summary>
        public static IxteMex.Api.Data.Device.Results.DirectIoResult ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.DirectIoResult task)
        {
            if (task == null)
                throw new ArgumentNullException("task");

            var output = task.ResultData?.ToDictionary(item => item.Name, item => item.Value);

            return new IxteMex.Api.Data.Device.Results.DirectIoResult(
                (Document)task.Document,
                output
            );
        }

        /// <summary>
        /// Settings is enumerated without a null check, and each entry goes through its own
        /// ConvertToApi overload.
        /// </summary>
        public static IxteMex.Api.Data.Device.Results.AutosearchDeviceSettingsResult ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.AutosearchDeviceSettingsResult result)
        {
            if (result == null)
                throw new ArgumentNullException("result");

            return new IxteMex.Api.Data.Device.Results.AutosearchDeviceSettingsResult(
                result.Settings.Select(a => a.ConvertToApi()).ToList()
            );
        }

        /// <summary>
        /// Only the IsSettingsConfigured flag crosses over; the envelope fields are dropped.
        /// </summary>
        public static IxteMex.Api.Data.Device.Results.ConfigureDeviceSettingsResult ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.ConfigureDeviceSettingsResult result)
        {
            if (result == null)
                throw new ArgumentNullException("result");

            return new IxteMex.Api.Data.Device.Results.ConfigureDeviceSettingsResult(
                result.IsSettingsConfigured);
        }

        /// <summary>
        /// Passes the stored values straight to the API constructor by position without consulting
        /// the Have flags that the opposite conversion sets.
        /// </summary>
        public static IxteMex.Api.Data.Device.Results.CheckFfd12MarkingResult ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.CheckFfd12MarkingResult task)
        {
            if (task == null)
                throw new ArgumentNullException("task");

            return new IxteMex.Api.Data.Device.Results.CheckFfd12MarkingResult(
                task.IsOnlineValidationError,
                task.OnlineValidationErrorDescription,
                task.ItemProcessCode,
                task.MarkingCodeType,
                task.MarkingParseResult,
                task.LocalValidateResult,
                task.OnlineValidateResult,
                task.ItemStatusCode);
        }

        /// <summary>
        /// Builds the server task for the given device and cashier from the requested fiscal
        /// document number; the cashier argument is not checked here.
        /// </summary>
        public static GetFiscalTagsTask ConvertToBrarovo(this IxteMex.Api.Data.Device.Tasks.GetFiscalTagsTask task, Guid deviceId, Brarovo.CashServer.Services.Data.IUser cashier)
        {
            if (task == null)
                throw new ArgumentNullException("task");

            return new GetFiscalTagsTask(
                deviceId,
                cashier,
                task.FdNumber);
        }

        /// <summary>
        /// Tags must be non-null; each tag goes through its own converter, and the document type is
        /// copied unchanged.
        /// </summary>
        public static FiscalTagsResult ConvertToBrarovo(this IxteMex.Api.Data.Device.Results.FiscalTagsResult result, Guid deviceId)
        {
            if (result == null)
                throw new ArgumentNullException("result");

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
                result.Tags.Select(fiscalTag => fiscalTag.ConvertToBrarovo()).ToList()
            );
        }

        /// <summary>
        /// Drops the envelope and keeps the document type and the individually converted tags; Tags
        /// must be non-null.
        /// </summary>
        public static IxteMex.Api.Data.Device.Results.FiscalTagsResult ConvertToApi(this FiscalTagsResult result)
        {
            if (result == null)
                throw new ArgumentNullException("result");

            return new IxteMex.Api.Data.Device.Results.FiscalTagsResult(
                result.DocumentType,
                result.Tags.Select(fiscalTag => fiscalTag.ConvertToApi()).ToList()
            );
        }

        /// <summary>
        /// Maps each error's code through its own converter and copies the message. The status
        /// mappings call these list converters only for non-null lists, so a null list stays null
        /// there instead of reaching this throw.
        /// </summary>
        public static List<FiscalModuleErrorInfo> ConvertToApi(this List<Brarovo.CashServer.Services.Data.Device.FiscalModuleErrorInfo> result)
        {
            if (result == null)
                throw new ArgumentNullException("result");

            return result.Select(x =>
            {
                FiscalModuleErrorInfo r = new FiscalModuleErrorInfo();
                r.Code = x.Code.ConvertToApi();
                r.Message = x.Message;
                return r;
            }).ToList();
        }
        
        /// <summary>
        /// Mirror of the error mapping above, from API to server types, with the same per-item code
        /// conversion.
        /// </summary>
        public static List<Brarovo.CashServer.Services.Data.Device.FiscalModuleErrorInfo> ConvertToBrarovo(this List<FiscalModuleErrorInfo> result)
        {
            if (result == null)
                throw new ArgumentNullException("result");

            return result.Select(x =>
            {
                Brarovo.CashServer.Services.Data.Device.FiscalModuleErrorInfo r = new Brarovo.CashServer.Services.Data.Device.FiscalModuleErrorInfo();
                r.Code = x.Code.ConvertToBrarovo();
                r.Message = x.Message;
                return r;
            }).ToList();
        }

        /// <summary>
        /// Same shape as the error mapping, applied to fiscal module warnings.
        /// </summary>
        public static List<FiscalModuleWarningInfo> ConvertToApi(this List<Brarovo.CashServer.Services.Data.Device.FiscalModuleWarningInfo> result)
        {
            if (result == null)
                throw new ArgumentNullException("result");

            return result.Select(x =>
            {
                FiscalModuleWarningInfo r = new FiscalModuleWarningInfo();
                r.Code = x.Code.ConvertToApi();
                r.Message = x.Message;
                return r;
            }).ToList();
        }

        /// <summary>
        /// Mirror of the warning mapping, from API to server types.
        /// </summary>
        public static List<Brarovo.CashServer.Services.Data.Device.FiscalModuleWarningInfo> ConvertToBrarovo(this List<FiscalModuleWarningInfo> result)
        {
            if (result == null)
                throw new ArgumentNullException("result");

            return result.Select(x =>
            {
                Brarovo.CashServer.Services.Data.Device.FiscalModuleWarningInfo r = new Brarovo.CashServer.Services.Data.Device.FiscalModuleWarningInfo();
                r.Code = x.Code.ConvertToBrarovo();
                r.Message = x.Message;
                return r;
            }).ToList();
        }

        /// <summary>
        /// Copies the item id, status and status description by position.
        /// </summary>
        public static SendPluItemResult ConvertToBrarovo(this IxteMex.Api.Data.Device.Results.SendPluItemResult result)
        {
            if (result == null)
                throw new ArgumentNullException("result");

            return new SendPluItemResult(
                result.PluItemId,
                result.PluStatus,
                result.PluStatusDescription);
        }

        /// <summary>
        /// Unlike the other result conversions, Success comes from the source result instead of
        /// always being true. When ItemResults is null the ?. skips the list converter and ??
        /// supplies an empty list, so the private overload's null check is not reached from here.
        /// </summary>
        public static SendPluResult ConvertToBrarovo(this IxteMex.Api.Data.Device.Results.SendPluResult result, Guid deviceId)
        {
            if (result == null)
                throw new ArgumentNullException("result");

            var r = new SendPluResult(
                ServiceFactory.Instance.Config.CashServerConfig.AgentId,
                DateTimeOffset.Now.ToUnixTimeMilliseconds(),
                Environment.MachineName,
                null,
                result.Success,
                null,
                false,
                deviceId)
            {
                Results = result.ItemResults?.ConvertToBrarovo() ?? new List<SendPluItemResult>()
            };
            return r;
        }

        /// <summary>
        /// The method group resolves to the single-item SendPluItemResult overload from the element
        /// type; item order is kept.
        /// </summary>
        private static List<SendPluItemResult> ConvertToBrarovo(this List<IxteMex.Api.Data.Device.Results.SendPluItemResult> results)
        {
            if (results == null)
                throw new ArgumentNullException("results");

            return results.Select(ConvertToBrarovo).ToList();
        }
    }
}
