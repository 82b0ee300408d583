/*
 * Translates device data between the public API types and the cash-server types in both
 * directions. Device info and settings coming from the API become cash-server settings objects
 * built through the global ServiceFactory data factory. Agent post results go the other way, into
 * API result types. Each device result type (cash register result and status, direct I/O, marking
 * check, query info, scale weight) becomes a cash-server result stamped with the configured agent
 * id, the current local time and the machine name. Private overloads convert nested items such as
 * settings, commands, parameters and VAT rows. ServiceFactory.Instance, its Config and its
 * DataFactory must be ready before any of these methods run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Data.Device;
using Brarovo.Data;
using IxteMex.Api.Data.Device.Results;
using IxteMex.Api.Data.Device.Settings;
using IxteMex.Api.Data.Device.Tasks;
using DeviceSettings = IxteMex.Api.Data.Device.Settings.DeviceSettings;
using CashRegisterStatus = Brarovo.CashServer.Services.Data.Device.CashRegisterStatus;
using CashRegisterVatData = Brarovo.Data.CashRegisterVatData;
using CheckFfd12MarkingResult = Brarovo.CashServer.Services.Data.AgentTasks.CheckFfd12MarkingResult;
using DeviceInfo = Brarovo.CashServer.Services.Data.Device.DeviceInfo;
using DirectIoResult = Brarovo.CashServer.Services.Data.AgentTasks.DirectIoResult;
using FiscalRegisterTaxItem = Brarovo.Data.FiscalRegisterTaxItem;
using QueryInfoResult = Brarovo.Data.QueryInfoResult;
using RequiredParameter = Brarovo.Data.RequiredParameter;
using ScaleWeightResult = Brarovo.Data.ScaleWeightResult;
using SupportedCommand = Brarovo.Data.SupportedCommand;

namespace IxteMex.Api.V8Preview1.Extensions
{
    /// <summary>
    /// Overloads are picked by the static type of the argument, so every conversion here is called
    /// as ConvertToBrarovo or ConvertToApi. The target type depends on which overload the compiler
    /// binds.
    /// </summary>
    internal static class AgentResultsExtensions
    {
        /// <summary>
        /// A null collection throws, but a command whose Parameters is null keeps Parameters null
        /// rather than getting an empty list.
        /// </summary>
        private static List<SupportedCommand> ConvertToBrarovo(
            this IReadOnlyCollection<IxteMex.Api.Data.Device.Tasks.SupportedCommand> supportedCommands)
        {
            if (supportedCommands == null)
                throw new ArgumentNullException("supportedCommands");

            // ToList runs the projection now, so later changes to the source collection do not
            // show up in the returned list.
            return supportedCommands.Select(
                supportedCommand =>
                    new SupportedCommand(supportedCommand.Name, supportedCommand.ResourceName)
                    { Parameters = supportedCommand.Parameters?.ConvertToBrarovo() })
                .ToList();
        }

        /// <summary>
        /// Each parameter becomes a cash-server parameter with name, resource name, resource tip
        /// and type passed in that order. A null collection throws.
        /// </summary>
        private static List<RequiredParameter> ConvertToBrarovo(
            this IReadOnlyCollection<IxteMex.Api.Data.Device.Tasks.RequiredParameter> parameters)
        {
            if (parameters == null)
                throw new ArgumentNullException("parameters");

            return parameters.Select(
                    parameter =>
                        new RequiredParameter(parameter.Name, parameter.ResourceName, parameter.ResourceTip, parameter.Type))
                .ToList();
        }

        /// <summary>
        /// Requires both the info and its Settings. The comment text becomes Status, and the device
        /// state is split into a name and a numeric code.
        /// </summary>
        public static DeviceInfo ConvertToBrarovo(
            this IxteMex.Api.Data.Device.Results.DeviceInfo result)
        {
            if (result == null)
                throw new ArgumentNullException("result");

            // A missing Settings property is reported as ArgumentException, not
            // ArgumentNullException, because the argument itself is not null.
            if (result.Settings == null)
                throw new ArgumentException("Device information does not contain device settings.");

            return new DeviceInfo
            {
                Settings = ConvertToBrarovo(result.Settings),
                Status = result.Comment,
                State = result.State.GetName(),
                StateCode = result.State.GetNumber()
            };
        }

        /// <summary>
        /// Cash register settings produce cash-register settings with tax and payment tables. Every
        /// other settings type is built as scale settings, and the tax and payment data are left
        /// out.
        /// </summary>
        public static IDeviceSettings ConvertToBrarovo(
            this IxteMex.Api.Data.Device.Settings.DeviceSettings settings)
        {
            if (settings == null)
                throw new ArgumentNullException("settings");

            // A null Settings list counts as empty, so a device with no generic settings still
            // converts.
            var externalDeviceSettings =
                settings.Settings
                ?? Enumerable.Empty<IxteMex.Api.Data.Device.Settings.DeviceSetting>();

            // Null entries are skipped before conversion. The Select is deferred, so each setting
            // is converted only when the sequence is enumerated, and an unknown setting type
            // throws NotSupportedException at that point rather than here.
            IEnumerable<ExternalDeviceSetting> resultDeviceSettings = externalDeviceSettings
                .Where(setting => setting != null)
                .Select(setting => ConvertToBrarovo(setting));


            // Payment types exist only on CashRegisterSettings. For any other type, or a null
            // list, the sequence is empty. Each item maps Id to PaymentId and Name to PaymentName.
            IEnumerable<FiscalRegisterPaymentItem> resultPaymentItems =
                ((settings as IxteMex.Api.Data.Device.Settings.CashRegisterSettings)?.FiscalRegisterPaymentTypes
                 ?? Enumerable.Empty<IxteMex.Api.Data.Device.Settings.FiscalRegisterPaymentType>())
                    .Select(item => new FiscalRegisterPaymentItem { PaymentId = item.Id, PaymentName = item.Name });

            // Same pattern as the payment items: tax rows come only from CashRegisterSettings, and
            // a null list becomes empty. Each field is copied one to one.
            IEnumerable<FiscalRegisterTaxItem> resultTaxItems =
                ((settings as IxteMex.Api.Data.Device.Settings.CashRegisterSettings)?.FiscalRegisterTaxItems
                 ?? Enumerable.Empty<IxteMex.Api.Data.Device.Results.FiscalRegisterTaxItem>())
                    .Select(item => new FiscalRegisterTaxItem
                    {
                        TaxId = item.TaxId,
                        IsTaxable = item.IsTaxable,
                        IsCalculated = item.IsCalculated,
                        TaxPercent = item.TaxPercent,
                        TaxName = item.TaxName
                    });

            // The pattern match both checks the type and gives the typed variable needed for
            // Font0Width and OfdProtocolVersion.
            if (settings is IxteMex.Api.Data.Device.Settings.CashRegisterSettings cashRegisterSettings)
            {
                // The first argument is passed as null and a missing DeviceId becomes Guid.Empty.
                // Font0Width and OfdProtocolVersion go through the single-setting converter and
                // are then cast to the exact cash-server setting type. If either is null, null is
                // passed.
                return ServiceFactory.Instance.DataFactory
                    .CreateCashRegisterSettings(
                        null,
                        settings.DeviceId ?? Guid.Empty,
                        settings.Autorun,
                        settings.FriendlyName,
                        settings.Code,
                        resultDeviceSettings,
                        (ExternalDeviceNumberSetting) cashRegisterSettings.Font0Width?.ConvertToBrarovo(),
                        (ExternalDeviceCustomEnumSetting) cashRegisterSettings.OfdProtocolVersion?.ConvertToBrarovo(),
                        resultTaxItems,
                        resultPaymentItems);
            }

            // Reached for any settings that are not CashRegisterSettings, which all get the same
            // scale settings shape with only the generic settings list.
            return ServiceFactory.Instance.DataFactory
                .CreateScaleSettings(null, settings.DeviceId ?? Guid.Empty, settings.Autorun, settings.FriendlyName,
                    settings.Code, resultDeviceSettings);
        }

        /// <summary>
        /// Maps one API setting to the matching cash-server setting by runtime type. A type not
        /// listed, including null, falls through to NotSupportedException.
        /// </summary>
        private static ExternalDeviceSetting ConvertToBrarovo(
            this DeviceSetting apiExternalDeviceSetting)
        {
            switch (apiExternalDeviceSetting)
            {
                // Boolean settings carry only name, label and value.
                case DeviceBooleanSetting booleanSetting:
                    return new ExternalDeviceBooleanSetting(booleanSetting.Name, booleanSetting.Label)
                    {
                        Value = booleanSetting.Value
                    };
                // Number settings also carry their kind, converted by its own overload, plus value
                // and the min and max bounds.
                case DeviceNumberSetting numberSetting:
                    return new ExternalDeviceNumberSetting(numberSetting.Name, numberSetting.Label,
                        numberSetting.SettingKind.ConvertToBrarovo())
                    {
                        Value = numberSetting.Value, MaxValue = numberSetting.MaxValue, MinValue = numberSetting.MinValue
                    };
                // Text settings pass the value to the constructor, and MaxLength is set
                // afterwards.
                case DeviceStringSetting textSetting:
                    return new ExternalDeviceStringSetting(textSetting.Name, textSetting.Label, textSetting.Value)
                    {
                        MaxLength = textSetting.MaxLength
                    };
                // Each enum option keeps its name, label and IsDefault flag. ToList fixes the
                // option list at conversion time.
                case DeviceCustomEnumSetting customEnumSetting:
                    return new ExternalDeviceCustomEnumSetting(customEnumSetting.Name, customEnumSetting.Label,
                        customEnumSetting.IsList)
                    {
                        Values = customEnumSetting.Values.Select(apiValue =>
                            new ExternalDeviceCustomEnumSettingValue(apiValue.Name, apiValue.Label)
                            {
                                IsDefault = apiValue.IsDefault
                            }).ToList()
                    };
                default:
                    throw new NotSupportedException("Unknown source type");
            }
        }

        /// <summary>
        /// Checks the source types in order: error, cash register, then plain OK. If a type matches
        /// more than one test, the earlier test wins, so a cash register result that is also an
        /// AgentOkResult still gets its richer mapping. Anything else throws NotSupportedException.
        /// </summary>
        public static PostResult ConvertToApi(this AgentPostResult result)
        {
            if (result == null)
            {
                throw new ArgumentNullException("result");
            }

            if (result is AgentErrorResult errorResult)
            {
                // Error results keep their details, and Success and Message are copied as they are
                // rather than forced to false.
                return new ErrorResult(errorResult.Details) {Success = errorResult.Success, Message = errorResult.Message};
            }

            if (result is Brarovo.Data.CashRegisterResult cashRegisterResult)
            {
                // Goes to the private overload below, which returns the API cash register result
                // type.
                return cashRegisterResult.ConvertToApi();
            }

            if (result is AgentOkResult okResult)
            {
                // The Warnings value is passed to the OkResult constructor. Success and Message
                // are copied.
                return new OkResult(okResult.Warnings) {Success = okResult.Success, Message = okResult.Message};
            }

            throw new NotSupportedException("Unknown source type");
        }

        /// <summary>
        /// Only the sums, session, serial, document, sale and bill numbers, clock time, Success and
        /// Message go to the API result. VAT totalizers and the Have flags are not copied.
        /// </summary>
        private static IxteMex.Api.Data.Device.Results.CashRegisterResult ConvertToApi(this Brarovo.Data.CashRegisterResult result)
        {
            if (result == null)
                throw new ArgumentNullException("result");

            return new IxteMex.Api.Data.Device.Results.CashRegisterResult(result.CashSum, result.TotalIncomeSum, result.Session,
                result.SerialNumber, result.DocumentNumber, result.SaleNumber, result.BillNumber,
                result.RtcDateTime)
            {
                Success = result.Success,
                Message = result.Message
            };
        }

        /// <summary>
        /// Builds a cash-server result for an API cash register result. TaskId is null, Success is
        /// true and Warnings is false whatever the source says. Each optional field is paired with
        /// a Have flag taken from a null test. For example, Session null gives Session 0 and
        /// HaveSession false, while Session 5 gives 5 and true.
        /// </summary>
        public static Brarovo.Data.CashRegisterResult ConvertToBrarovo(this IxteMex.Api.Data.Device.Results.CashRegisterResult result, Guid deviceId)
        {
            if (result == null)
                throw new ArgumentNullException("result");

            // The agent id is read from global config on every call, so a config change is picked
            // up by the next conversion.
            Guid agentId = ServiceFactory.Instance.Config.CashServerConfig.AgentId;
            var brarovoResult = new Brarovo.Data.CashRegisterResult()
            {
                AgentId = agentId,
                LocalTime = DateTimeOffset.Now.ToUnixTimeMilliseconds(),
                Name = Environment.MachineName,
                TaskId = null, // taskID is not transported here from agent to API
                Success = true, // API subscriber reports error reports by other method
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
                DocumentNumber = result.DocumentNumber ?? 0,
                HaveDocument = result.DocumentNumber != null,
                HaveSaleNumber = result.SaleNumber != null,
                HaveBillNumber = result.BillNumber != null,
                HaveDailyVatTotalizers = result.DailyVatTotalizers != null,
                HaveChequeVatTotalizers = result.ChequeVatTotalizers != null,
                HaveRtcDateTime = result.RtcDateTime != null,
                RtcDateTime = result.RtcDateTime,
                SaleNumber = result.SaleNumber ?? 0,
                BillNumber = result.BillNumber ?? 0
            };

            // AddRange adds to the list that the new result already holds; no list is created
            // here. Each VAT row goes through the private overload, so a null row throws
            // ArgumentNullException.
            if (result.DailyVatTotalizers != null)
            {
                brarovoResult.DailyVatTotalizers.AddRange(
                    result.DailyVatTotalizers.Select(ConvertToBrarovo));
            }

            // Cheque totalizers follow the same rule as the daily ones. A null source leaves the
            // list as it is and HaveChequeVatTotalizers false.
            if (result.ChequeVatTotalizers != null)
            {
                brarovoResult.ChequeVatTotalizers.AddRange(
                    result.ChequeVatTotalizers.Select(ConvertToBrarovo));
            }

            return brarovoResult;
        }

        /// <summary>
        /// Copies one VAT row. HaveTaxAmount and HaveTaxableSum are copied from the source flags
        /// rather than worked out from null tests.
        /// </summary>
        private static CashRegisterVatData ConvertToBrarovo(
            this IxteMex.Api.Data.Device.Results.CashRegisterVatData result)
        {
            if (result == null)
                throw new ArgumentNullException("result");
            CashRegisterVatData resultItem = new CashRegisterVatData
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

            return resultItem;
        }

        /// <summary>
        /// Same stamping as the cash register result. Every nullable status field gets a Have flag
        /// from a null test, and numbers default to 0 and booleans to false. Reference values such
        /// as OfdUrl or ExtendedStatus are copied as they are next to their flag.
        /// HaveRegisterDateTime is copied directly from the source flag.
        /// </summary>
        public static CashRegisterStatus ConvertToBrarovo(
            this IxteMex.Api.Data.Device.Results.CashRegisterStatus result, Guid deviceId)
        {
            if (result == null)
                throw new ArgumentNullException("result");

            Guid agentId = ServiceFactory.Instance.Config.CashServerConfig.AgentId;
            var brarovoResult = new Brarovo.CashServer.Services.Data.Device.CashRegisterStatus
            {
                AgentId = agentId,
                LocalTime = DateTimeOffset.Now.ToUnixTimeMilliseconds(),
                Name = Environment.MachineName,
                TaskId = null, // taskID is not transported here from agent to API
                Success = true, // API subscriber reports error reports by other method
                Message = null,
                Warnings = false,
                DeviceId = deviceId,
                HaveErrorCode = result.ErrorCode != null,
                HaveRegisterDateTime = result.HaveRegisterDateTime,
                HaveIsOfdConnected = result.IsOfdConnected != null,
                HaveSessionStatus = result.SessionStatus != null,
                HaveRestaurantMode = result.RestaurantMode != null,
                HaveOffileModee = result.OfflineMode != null,
                HaveFiscalStorage = result.FiscalStorage != null,
                HaveExtendedStatus = result.ExtendedStatus != null,
                ExtendedStatus = result.ExtendedStatus,
                HaveOfdResponseCode = result.OfdResponseCode != null,
                HaveFnResponseCode = result.FnResponseCode != null,
                HaveOfdBufferedDocuments = result.OfdBufferedDocuments != null,
                HaveOfdDocumentNumber = result.OfdDocumentNumber != null,
                OfdDocumentNumber = result.OfdDocumentNumber,
                HaveOfdUrl = result.OfdUrl != null,
                OfdUrl = result.OfdUrl,
                HaveOfdOrgName = result.OfdOrgName != null,
                OfdOrgName = result.OfdOrgName,
                HaveOfdSalesAddress = result.OfdSalesAddress != null,
                OfdSalesAddress = result.OfdSalesAddress,
                HaveOfdKkmRegistrationNumber = result.OfdKkmRegistrationNumber != null,
                OfdKkmRegistrationNumber = result.OfdKkmRegistrationNumber,
                HaveOfdChequeDateTime = result.OfdChequeDateTime != null,
                OfdChequeDateTime = result.OfdChequeDateTime,
                HaveOfdChequeSum = result.OfdChequeSum != null,
                ErrorCode = result.ErrorCode ?? 0,
                IsOfdConnected = result.IsOfdConnected ?? false,
                SessionStatus = result.SessionStatus ?? false,
                RestaurantMode = result.RestaurantMode ?? 0,
                OffileMode = result.OfflineMode ?? false,
                FiscalStorage = result.FiscalStorage ?? false,
                OfdResponseCode = result.OfdResponseCode ?? 0,
                FnResponseCode = result.FnResponseCode ?? 0,
                OfdBufferedDocuments = result.OfdBufferedDocuments ?? 0,
                OfdChequeSum = result.OfdChequeSum ?? 0,
                HaveOfdTaxpayerIdNumber = result.OfdTaxpayerIdNumber != null,
                OfdTaxpayerIdNumber = result.OfdTaxpayerIdNumber,
                HaveStatusBarInfo = !string.IsNullOrWhiteSpace(result.StatusBarInfo),
                StatusBarInfo = result.StatusBarInfo
            };

            return brarovoResult;
        }

        /// <summary>
        /// The only result conversion here that carries the source Message. The document's lines go
        /// into a new AgentDocument, and a missing document or line list gives an empty list.
        /// </summary>
        public static DirectIoResult ConvertToBrarovo(
            this IxteMex.Api.Data.Device.Results.DirectIoResult result, Guid deviceId)
        {
            if (result == null)
                throw new ArgumentNullException("result");

            Guid agentId = ServiceFactory.Instance.Config.CashServerConfig.AgentId;
            var brarovoResult = new DirectIoResult(agentId,
                DateTimeOffset.Now.ToUnixTimeMilliseconds(),
                Environment.MachineName,
                null, // taskID is not transported here from agent to API
                true, // API subscriber reports error reports by other method
                result.Message,
                false,
                deviceId,
                new AgentDocument()
                {
                    Lines = result.Document?.Lines ?? new List<string>()
                })
            {
            };

            return brarovoResult;
        }

        /// <summary>
        /// Marking codes default to 0 when null, and each has its own Have flag. The error
        /// description uses IsNullOrEmpty, so a whitespace-only description still counts as
        /// present, unlike StatusBarInfo above.
        /// </summary>
        public static CheckFfd12MarkingResult ConvertToBrarovo(
            this IxteMex.Api.Data.Device.Results.CheckFfd12MarkingResult result, Guid deviceId)
        {
            if (result == null)
                throw new ArgumentNullException("result");

            Guid agentId = ServiceFactory.Instance.Config.CashServerConfig.AgentId;
            // Passes null as the message and false as warnings, like the other result stamps.
            // IsOnlineValidationError is copied without a Have flag.
            var brarovoResult = new CheckFfd12MarkingResult(agentId,
                DateTimeOffset.Now.ToUnixTimeMilliseconds(),
                Environment.MachineName,
                null, // taskID is not transported here from agent to API
                true, // API subscriber reports error reports by other method
                null,
                false,
                deviceId)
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
                ItemStatusCode = result.ItemStatusCode ?? 0
            };

            return brarovoResult;
        }

        /// <summary>
        /// Builds the query info result from the supported commands and the electronic journal
        /// capability flag. The payment and tax info lists are always passed empty.
        /// </summary>
        public static QueryInfoResult ConvertToBrarovo(
            this IxteMex.Api.Data.Device.Results.QueryInfoResult result, Guid deviceId)
        {
            if (result == null)
                throw new ArgumentNullException("result");

            // A null command list becomes an empty list here, since the private command converter
            // throws on null.
            var supportedCommands = result.SupportedCommands != null
                ? result.SupportedCommands.ConvertToBrarovo()
                : new List<SupportedCommand>();

            List<FiscalRegisterPaymentTypeInfo> paymentInfos = new List<FiscalRegisterPaymentTypeInfo>();

            List<FiscalRegisterTaxItem> taxInfos = new List<FiscalRegisterTaxItem>();

            // The capability value is passed straight through to the result constructor with no
            // conversion.
            var capQueryElectronicJournalByLastSession = result.CapQueryElectronicJournalByLastSession;

            Guid agentId = ServiceFactory.Instance.Config.CashServerConfig.AgentId;
            var brarovoResult = new QueryInfoResult(agentId,
                DateTimeOffset.Now.ToUnixTimeMilliseconds(),
                Environment.MachineName,
                null, // taskID is not transported here from agent to API
                true, // API subscriber reports error reports by other method
                null,
                false,
                deviceId,
                paymentInfos,
                taxInfos,
                supportedCommands,
                capQueryElectronicJournalByLastSession)
            { };

            return brarovoResult;
        }

        /// <summary>
        /// Passes only Weight on top of the common stamp: agent id, time, machine name, null task
        /// id, success true, no message and no warnings.
        /// </summary>
        public static ScaleWeightResult ConvertToBrarovo(
            this IxteMex.Api.Data.Device.Results.ScaleWeightResult result, Guid deviceId)
        {
            if (result == null)
                throw new ArgumentNullException("result");

            Guid agentId = ServiceFactory.Instance.Config.CashServerConfig.AgentId;
            var brarovoResult = new ScaleWeightResult(agentId,
                DateTimeOffset.Now.ToUnixTimeMilliseconds(),
                Environment.MachineName,
                null, // taskID is not transported here from agent to API
                true, // API subscriber reports error reports by other method
                null,
                false,
                deviceId,
                result.Weight)
            { };

            return brarovoResult;
        }
    }
}
