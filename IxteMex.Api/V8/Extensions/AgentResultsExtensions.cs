/*
 * Converts device data between the plugin API models and the cash-server models in both
 * directions. It covers device settings, supported-command descriptions, and the cash register,
 * status, direct I/O, marking-check, query-info and scale-weight results. Public extension methods
 * are the entry points, and private ones handle nested lists and the cash register subtype reached
 * through PostResult. Toward the cash server, each nullable API value becomes a Have flag plus a
 * value with a zero or default fallback. Toward the API, the Have flags decide whether a value or
 * null is passed. Many converters read ServiceFactory.Instance for the agent id or the data
 * factory, so that instance must be ready first.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Data.Device;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMexApiV8::IxteMex.Api.Data.Device.Results;
using IxteMexApiV8::IxteMex.Api.Data.Device.Settings;
using IxteMexApiV8::IxteMex.Api.Data.Device.Tasks;

namespace IxteMex.Api.V8.Extensions
{
    /// <summary>
    /// Maps device models between the plugin interface (IxteMex.Api.Data) and the cash
    /// server (Brarovo.Data and Brarovo.CashServer.Services.Data), both ways. Results built for the cash
    /// server are stamped with this agent's id, the machine name and the current local time. They
    /// carry Success = true and no task id, so a failed device call must be reported by other means
    /// before it reaches these converters.
    /// </summary>
    internal static class AgentResultsExtensions
    {
        #region Tasks

        /// <summary>
        /// Builds one Brarovo command per API command from its Name and ResourceName, keeping list
        /// order. The parameter list is converted only when present, so a null Parameters stays
        /// null rather than becoming an empty list. Only a null collection argument is rejected up
        /// front. A null element would fail when its members are read.
        /// </summary>
        private static List<Brarovo.Data.SupportedCommand> ConvertToBrarovo(this IReadOnlyCollection<IxteMexApiV8::IxteMex.Api.Data.Device.Tasks.SupportedCommand>
            supportedCommands)
        {
            if (supportedCommands == null)
            {
                throw new ArgumentNullException(nameof(supportedCommands));
            }

            return supportedCommands.Select(supportedCommand =>
                new Brarovo.Data.SupportedCommand(supportedCommand.Name, supportedCommand.ResourceName,
                   supportedCommand.Parameters?.ConvertToBrarovo())).ToList();
        }

        /// <summary>
        /// Reverse direction of the method above. The API command takes the Brarovo Code and
        /// DisplayName through its constructor, and Parameters is set afterwards. A null parameter
        /// list again stays null. Called through the QueryInfoResult converter that targets the
        /// API.
        /// </summary>
        private static List<IxteMexApiV8::IxteMex.Api.Data.Device.Tasks.SupportedCommand> ConvertToApi(
            this IReadOnlyCollection<Brarovo.Data.SupportedCommand> supportedCommands)
        {
            if (supportedCommands == null)
            {
                throw new ArgumentNullException(nameof(supportedCommands));
            }

            return supportedCommands.Select(supportedCommand => new IxteMexApiV8::IxteMex.Api.Data.Device.Tasks.SupportedCommand(
                supportedCommand.Code, supportedCommand.DisplayName)
            {
                Parameters = supportedCommand.Parameters?.ConvertToApi(),
            }).ToList();
        }
        
        /// <summary>
        /// Copies Name, ResourceName, ResourceTip and Type of each parameter one to one, in order.
        /// The supported-command converter skips null parameter lists before calling this, so the
        /// null check only matters for other callers.
        /// </summary>
        private static List<IxteMexApiV8::IxteMex.Api.Data.Device.Tasks.RequiredParameter> ConvertToApi(
            this IReadOnlyCollection<Brarovo.Data.RequiredParameter> parameters)
        {
            if (parameters == null)
            {
                throw new ArgumentNullException(nameof(parameters));
            }

            return parameters.Select(parameter => new IxteMexApiV8::IxteMex.Api.Data.Device.Tasks.RequiredParameter(
                parameter.Name, parameter.ResourceName, parameter.ResourceTip, parameter.Type)).ToList();
        }
        
        /// <summary>
        /// Same one-to-one copy toward Brarovo. It is reached from the supported-command converter,
        /// which also skips null lists.
        /// </summary>
        private static List<Brarovo.Data.RequiredParameter> ConvertToBrarovo(
            this IReadOnlyCollection<IxteMexApiV8::IxteMex.Api.Data.Device.Tasks.RequiredParameter> parameters)
        {
            if (parameters == null)
            {
                throw new ArgumentNullException(nameof(parameters));
            }

            return parameters.Select(parameter => new Brarovo.Data.RequiredParameter(
                parameter.Name, parameter.ResourceName, parameter.ResourceTip, parameter.Type)).ToList();
        }

        #endregion Tasks
        
        #region Devices

        /// <summary>
        /// Settings are required, and a device result without them throws ArgumentException instead
        /// of producing partial info. The free-text Comment becomes Status. State is read twice:
        /// once converted to a code by its own extension, and once turned into a readable name by
        /// GetName for StateDescription.
        /// </summary>
        public static Brarovo.CashServer.Services.Data.Device.DeviceInfo ConvertToBrarovo(this IxteMexApiV8::IxteMex.Api.Data.Device.Results.DeviceInfo result)
        {
            if (result is null)
            {
                throw new ArgumentNullException(nameof(result));
            }

            if (result.Settings is null)
            {
                throw new ArgumentException("Device information does not contain device settings.");
            }

            return new Brarovo.CashServer.Services.Data.Device.DeviceInfo
            {
                Settings = result.Settings.ConvertToBrarovo(),
                Status = result.Comment,
                StateCode = result.State.ConvertToBrarovo(),
                StateDescription = result.State.GetName()
            };
        }

        /// <summary>
        /// Chooses the factory call by runtime type. A CashRegisterSettings instance goes to
        /// CreateCashRegisterSettings with its extra fields. Every other DeviceSettings instance,
        /// whatever its subtype, is built as scale settings by the fallback at the end.
        /// </summary>
        public static ExternalDeviceSettings ConvertToBrarovo(this IxteMexApiV8::IxteMex.Api.Data.Device.Settings.DeviceSettings settings)
        {
            if (settings is null)
            {
                throw new ArgumentNullException(nameof(settings));
            }

            // A null Settings list counts as empty, and null entries are dropped before
            // conversion. Select is deferred, so each entry is converted only when the sequence is
            // enumerated. An entry of an unsupported kind therefore throws NotSupportedException
            // at that point, not on this line.
            var settingsList = (settings.Settings ?? Enumerable.Empty<IxteMexApiV8::IxteMex.Api.Data.Device.Settings.DeviceSetting>())
                .Where(setting => setting is not null)
                .Select(setting => setting.ConvertToBrarovo());
            
            if (settings is IxteMexApiV8::IxteMex.Api.Data.Device.Settings.CashRegisterSettings cashRegisterSettings)
            {
                // Payment types also fall back to an empty sequence on null and are projected
                // lazily, with Id and Name becoming PaymentId and PaymentName. Unlike the settings
                // list, null items are not filtered out here, so one would fail when read.
                var fiscalRegisterPaymentTypes = (cashRegisterSettings.FiscalRegisterPaymentTypes ??
                                                  Enumerable.Empty<IxteMexApiV8::IxteMex.Api.Data.Device.Settings.FiscalRegisterPaymentType>()).Select(
                    item => new Brarovo.Data.FiscalRegisterPaymentItem
                    {
                        PaymentId = item.Id,
                        PaymentName = item.Name
                    });
                
                // Tax items copy TaxId, IsTaxable, IsCalculated, TaxPercent and TaxName one to
                // one. A null list is treated as empty, and the projection is lazy like the
                // payment types.
                var fiscalRegisterVatItems = (cashRegisterSettings.FiscalRegisterTaxItems ?? Enumerable.Empty<IxteMexApiV8::IxteMex.Api.Data.Device.Results.FiscalRegisterTaxItem>()).Select(
                    item => new Brarovo.Data.FiscalRegisterTaxItem
                    {
                        TaxId = item.TaxId,
                        IsTaxable = item.IsTaxable,
                        IsCalculated = item.IsCalculated,
                        TaxPercent = item.TaxPercent,
                        TaxName = item.TaxName,
                    });
                
                // Font0Width and OfdProtocolVersion go through the general setting converter, and
                // the null-conditional keeps a missing setting null. Each cast holds only when
                // that converter returns the matching kind. For example, a DeviceNumberSetting
                // becomes an ExternalDeviceNumberSetting. A setting of another kind would throw
                // InvalidCastException.
                return ServiceFactory.Instance.DataFactory.CreateCashRegisterSettings(
                    cashRegisterSettings.Autorun, 
                    cashRegisterSettings.FriendlyName,
                    cashRegisterSettings.FactoryCode,
                    cashRegisterSettings.Description,
                    settingsList,
                    (ExternalDeviceNumberSetting)cashRegisterSettings.Font0Width?.ConvertToBrarovo(),
                    (ExternalDeviceCustomEnumSetting)cashRegisterSettings.OfdProtocolVersion?.ConvertToBrarovo(),
                    fiscalRegisterVatItems,
                    fiscalRegisterPaymentTypes);
            }

            // Only the common fields and the converted list are passed, so any subtype-specific
            // data on a non-cash-register settings object is not carried over.
            return ServiceFactory.Instance.DataFactory.CreateScaleSettings(
                settings.Autorun,
                settings.FriendlyName,
                settings.FactoryCode,
                settings.Description,
                settingsList);
        }

        /// <summary>
        /// Dispatches on the runtime type of the setting, and these four kinds are the only ones
        /// handled. A null argument matches no type pattern and lands in the default branch, so it
        /// throws NotSupportedException rather than ArgumentNullException. The DeviceSettings
        /// converter filters nulls before it calls this.
        /// </summary>
        public static ExternalDeviceSetting ConvertToBrarovo(this IxteMexApiV8::IxteMex.Api.Data.Device.Settings.DeviceSetting apiExternalDeviceSetting)
        {
            switch (apiExternalDeviceSetting)
            {
                case DeviceBooleanSetting booleanSetting:
                    // Name and label go to the constructor, and the boolean value is assigned
                    // afterwards.
                    return new ExternalDeviceBooleanSetting(booleanSetting.Name, booleanSetting.Label)
                    {
                        Value = booleanSetting.Value
                    };
                // The kind is converted by its own extension, and MinValue, MaxValue and Value are
                // copied as they are. Nothing here checks that Value lies between the bounds.
                case DeviceNumberSetting numberSetting:
                    return new ExternalDeviceNumberSetting(numberSetting.Name, numberSetting.Label, numberSetting.SettingKind.ConvertToBrarovo(),
                        numberSetting.MinValue, numberSetting.MaxValue)
                    {
                        Value = numberSetting.Value
                    };
                // The string value goes into the constructor here, while the reverse converter
                // assigns it as a property. MaxLength is copied in both directions.
                case DeviceStringSetting stringSetting:
                    return new ExternalDeviceStringSetting(stringSetting.Name, stringSetting.Label, stringSetting.Value)
                    {
                        MaxLength = stringSetting.MaxLength
                    };
                // Each option keeps its Name, Label and IsDefault in the original order. A null
                // Values list would make Select throw ArgumentNullException.
                case DeviceCustomEnumSetting customEnumSetting:
                    return new ExternalDeviceCustomEnumSetting(customEnumSetting.Name, customEnumSetting.Label,
                        customEnumSetting.IsList)
                    {
                        Values = customEnumSetting.Values.Select((apiValue => new ExternalDeviceCustomEnumSettingValue(
                            apiValue.Name, apiValue.Label)
                        {
                            IsDefault = apiValue.IsDefault,
                        })).ToList(),
                    };
                // Reached for any other setting subtype and for null.
                default:
                    throw new NotSupportedException("Unknown source type");
            }
        }

        /// <summary>
        /// The supported kinds mirror ConvertToBrarovo above. A new setting type has to be added
        /// to both switches, or it fails one way with NotSupportedException.
        /// </summary>
        public static IxteMexApiV8::IxteMex.Api.Data.Device.Settings.DeviceSetting ConvertToApi(this ExternalDeviceSetting deviceSetting)
        {
            // Like its counterpart, a null argument falls through to the default branch and throws
            // NotSupportedException.
            switch (deviceSetting)
            {
                case ExternalDeviceBooleanSetting booleanSetting:
                    return new DeviceBooleanSetting(booleanSetting.Name, booleanSetting.Label)
                    {
                        Value = booleanSetting.Value
                    };
                case ExternalDeviceNumberSetting numberSetting:
                    // The API number setting receives everything through its constructor in the
                    // order min, max, value, kind, name, label. Name and label come last, which is
                    // the opposite placement from the Brarovo constructor above.
                    return new DeviceNumberSetting(numberSetting.MinValue, numberSetting.MaxValue, numberSetting.Value,
                        numberSetting.SettingKind.ConvertToApi(), numberSetting.Name, numberSetting.Label);
                case ExternalDeviceStringSetting stringSetting:
                    return new DeviceStringSetting(stringSetting.Name, stringSetting.Label)
                    {
                        Value = stringSetting.Value,
                        MaxLength = stringSetting.MaxLength
                    };
                case ExternalDeviceCustomEnumSetting customEnumSetting:
                    // IsList is a property here but a constructor argument on the other side. A
                    // null Values list would throw ArgumentNullException from Select.
                    return new DeviceCustomEnumSetting(customEnumSetting.Name, customEnumSetting.Label)
                    {
                        IsList = customEnumSetting.IsList,
                        Values = customEnumSetting.Values.Select((apiValue => new DeviceCustomEnumSettingValue(
                            apiValue.Name, apiValue.Label)
                        {
                            IsDefault = apiValue.IsDefault
                        })).ToList()
                    };
                // Any setting type other than the four above ends here.
                default:
                    throw new NotSupportedException("Unknown source type");
            }
        }
        #endregion Devices

        #region Commands

        /// <summary>
        /// Switch cases are tested top down, so a CashRegisterResult reaches its full converter
        /// before the AgentOkResult case is tried. Unlike the converters that build cash-server
        /// results, Success and Message are copied from the source rather than fixed to true and
        /// null.
        /// </summary>
        public static PostResult ConvertToApi(this AgentPostResult result)
        {
            if (result is null)
            {
                throw new ArgumentNullException(nameof(result));
            }
            
            switch (result)
            {
                case AgentErrorResult errorResult:
                    // Details go into the ErrorResult constructor, while Success and Message are
                    // copied onto it.
                    return new ErrorResult(errorResult.Details)
                    {
                        Success = errorResult.Success,
                        Message = errorResult.Message,
                    };
                case Brarovo.Data.CashRegisterResult cashRegisterResult:
                    // Delegates to the private converter, which keeps Success and Message but not
                    // the device id or the VAT totalizers.
                    return cashRegisterResult.ConvertToApi();
                case AgentOkResult okResult:
                    // The Warnings value is handed to the OkResult constructor, and Success and
                    // Message are set after.
                    return new OkResult(okResult.Warnings)
                    {
                        Success = okResult.Success,
                        Message = okResult.Message,
                    };
                // Any other post-result subtype throws.
                default:
                    throw new NotSupportedException("Unknown source type");
            }
        }

        /// <summary>
        /// DocumentNumber is a string on the cash-server side and a nullable int on the API side,
        /// so it has to be parsed on the way out.
        /// </summary>
        private static IxteMexApiV8::IxteMex.Api.Data.Device.Results.CashRegisterResult ConvertToApi(this Brarovo.Data.CashRegisterResult result)
        {
            if (result is null)
            {
                throw new ArgumentNullException(nameof(result));
            }
            
            // Parsed with invariant culture and integer style, which allows surrounding whitespace
            // and a leading sign. For example, "00042" gives 42 and "-5" gives -5. Null, empty
            // text, "12a", or a value beyond int range gives null instead of throwing.
            var documentNumber = int.TryParse(result.DocumentNumber, NumberStyles.Integer, CultureInfo.InvariantCulture,
                out int number)
                ? number
                : (int?)null;
            
            // Arguments are positional. Only NearPaperEnd is gated by its Have flag, becoming null
            // when HaveNearPaperEnd is false. The other values, such as CashSum and Session, are
            // passed whatever their flags say.
            return new IxteMexApiV8::IxteMex.Api.Data.Device.Results.CashRegisterResult(
                result.CashSum,
                result.TotalIncomeSum, 
                result.Session, 
                result.SerialNumber, 
                documentNumber,
                result.SaleNumber,
                result.BillNumber,
                result.RtcDateTime,
                result.DocumentSign, 
                result.FnSerialNumber,
                result.HaveNearPaperEnd ? result.NearPaperEnd : null)
            {
                // Success and Message are taken from the source result, so a failed cash-server
                // result stays failed on the API side.
                Success = result.Success,
                Message = result.Message
            };
        }

        /// <summary>
        /// Builds a cash-server result from a device answer. It stamps the agent id, the current
        /// Unix time in milliseconds, the machine name and the caller's device id, with Success
        /// true and no task id, message or warnings. Each nullable field splits into a value and a
        /// Have flag. For example, Session 7 gives Session 7 with HaveSession true, while a null
        /// Session gives Session 0 with HaveSession false. The flag is what tells a real zero from
        /// a missing value.
        /// </summary>
        public static Brarovo.Data.CashRegisterResult ConvertToBrarovo(this IxteMexApiV8::IxteMex.Api.Data.Device.Results.CashRegisterResult result, Guid deviceId)
        {
            if (result is null)
            {
                throw new ArgumentNullException(nameof(result));
            }
            
            // The agent id is read from configuration on every call, so ServiceFactory.Instance
            // and its config must be initialised before this runs.
            var agentId = ServiceFactory.Instance.Config.CashServerConfig.AgentId;
            
            // DocumentNumber goes back to text with invariant culture, so 42 becomes "42", and a
            // null stays null with HaveDocument false. CashSum and TotalIncomeSum are assigned
            // without a fallback next to their HasValue flags. The totalizer flags are true for
            // any non-null list, even an empty one.
            var cashRegisterResult = new Brarovo.Data.CashRegisterResult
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
                HaveCashSum = result.CashSum.HasValue,
                TotalIncomeSum = result.TotalIncomeSum,
                HaveTotalIncomeSum = result.TotalIncomeSum.HasValue,
                Session = result.Session ?? 0,
                HaveSession = result.Session.HasValue,
                SerialNumber = result.SerialNumber,
                HaveSerial = result.SerialNumber != null,
                DocumentNumber = result.DocumentNumber?.ToString(CultureInfo.InvariantCulture),
                HaveDocument = result.DocumentNumber.HasValue,
                HaveSaleNumber = result.SaleNumber.HasValue,
                HaveBillNumber = result.BillNumber.HasValue,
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
                HaveNearPaperEnd = result.NearPaperEnd.HasValue,
                NearPaperEnd = result.NearPaperEnd ?? false,
            };
            // Rows are appended to the DailyVatTotalizers collection the new result already holds,
            // rather than a list being assigned. A null row would fail in the row converter with
            // ArgumentNullException.
            if (result.DailyVatTotalizers != null)
            {
                cashRegisterResult.DailyVatTotalizers.AddRange(
                    result.DailyVatTotalizers.Select(ConvertToBrarovo));
            }

            // Cheque totalizers are appended the same way, each row converted separately.
            if (result.ChequeVatTotalizers != null)
            {
                cashRegisterResult.ChequeVatTotalizers.AddRange(
                    result.ChequeVatTotalizers.Select(ConvertToBrarovo));
            }

            return cashRegisterResult;
        }

        /// <summary>
        /// Copies one VAT row. Its HaveTaxAmount and HaveTaxableSum flags are passed through as the
        /// device set them rather than derived from the amounts.
        /// </summary>
        private static Brarovo.Data.CashRegisterVatData ConvertToBrarovo(this IxteMexApiV8::IxteMex.Api.Data.Device.Results.CashRegisterVatData result)
        {
            if (result is null)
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
                HaveTaxableSum = result.HaveTaxableSum,
            };
        }

        /// <summary>
        /// Each Have flag decides whether its value or null is sent, so a stored zero with a false
        /// flag arrives as null. Text fields such as OfdUrl and SerialNumber are copied without
        /// looking at their flags. RegistrationNumber becomes OfdKkmRegistrationNumber. CancelCount
        /// and CancelSum share the single HaveCancelValues flag.
        /// </summary>
        public static IxteMexApiV8::IxteMex.Api.Data.Device.Results.CashRegisterStatus ConvertToApi(this Brarovo.CashServer.Services.Data.Device.CashRegisterStatus result)
        {
            if (result is null)
            {
                throw new ArgumentNullException(nameof(result));
            }

            return new IxteMexApiV8::IxteMex.Api.Data.Device.Results.CashRegisterStatus
            {
                // HaveRegisterDateTime is carried as its own property as well as gating
                // RegisterDateTime below.
                HaveRegisterDateTime = result.HaveRegisterDateTime,
                ExtendedStatus = result.ExtendedStatus,
                
                OfdDocumentNumber = result.HaveOfdDocumentNumber ? result.OfdDocumentNumber : null,
                
                OfdUrl = result.OfdUrl,
                OfdOrgName = result.OfdOrgName,
                OfdSalesAddress = result.OfdSalesAddress,
                OfdKkmRegistrationNumber = result.RegistrationNumber,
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
            };
        }

        /// <summary>
        /// Uses the same stamp as the other cash-server results. Missing value types become zero or
        /// default, with flags from HasValue or null checks. HaveStatusBarInfo needs non-whitespace
        /// text, so "  " gives false while the text is still copied. HaveCancelValues needs both
        /// parts: a count of 3 with a null sum gives flag false, count 3 and sum 0. The reverse
        /// converter would then return null for both. HaveRegisterDateTime is copied from the API
        /// flag rather than derived.
        /// </summary>
        public static Brarovo.CashServer.Services.Data.Device.CashRegisterStatus ConvertToBrarovo(this IxteMexApiV8::IxteMex.Api.Data.Device.Results.CashRegisterStatus result, Guid deviceId)
        {
            if (result is null)
            {
                throw new ArgumentNullException(nameof(result));
            }
            
            // Read per call from configuration, like the other result converters.
            var agentId = ServiceFactory.Instance.Config.CashServerConfig.AgentId;

            return new Brarovo.CashServer.Services.Data.Device.CashRegisterStatus
            {
                AgentId = agentId,
                LocalTime = DateTimeOffset.Now.ToUnixTimeMilliseconds(),
                Name = Environment.MachineName,
                TaskId = null,
                Success = true,
                Message = null,
                Warnings = false,
                DeviceId = deviceId,
                
                HaveErrorCode = result.ErrorCode.HasValue,
                HaveRegisterDateTime = result.HaveRegisterDateTime,
                RegisterDateTime = result.RegisterDateTime,
                HaveIsOfdConnected = result.IsOfdConnected.HasValue,
                HaveSessionStatus = result.SessionStatus.HasValue,
                HaveRestaurantMode = result.RestaurantMode.HasValue,
                HaveOfflineMode = result.OfflineMode.HasValue,
                HaveFiscalStorage = result.FiscalStorage.HasValue,
                HaveExtendedStatus = result.ExtendedStatus != null,
                ExtendedStatus = result.ExtendedStatus,
                HaveOfdResponseCode = result.OfdResponseCode.HasValue,
                HaveFnResponseCode = result.FnResponseCode.HasValue,
                HaveOfdBufferedDocuments = result.OfdBufferedDocuments.HasValue,
                HaveOfdDocumentNumber = result.OfdDocumentNumber.HasValue,
                OfdDocumentNumber = result.OfdDocumentNumber ?? default,
                OfdFirstUnsentDocumentNumber = result.OfdFirstUnsentDocumentNumber ?? default,
                HaveOfdFirstUnsentDocumentNumber = result.OfdFirstUnsentDocumentNumber.HasValue,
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
                HaveOfdChequeSum = result.OfdChequeSum.HasValue,
                
                ErrorCode = result.ErrorCode ?? default,
                IsOfdConnected = result.IsOfdConnected ?? default,
                SessionStatus = result.SessionStatus ?? default,
                RestaurantMode = result.RestaurantMode ?? default,
                OfflineMode = result.OfflineMode ?? default,
                FiscalStorage = result.FiscalStorage ?? default,
                OfdResponseCode = result.OfdResponseCode ?? default,
                FnResponseCode = result.FnResponseCode ?? default,
                OfdBufferedDocuments = result.OfdBufferedDocuments ?? default,
                OfdChequeSum = result.OfdChequeSum ?? default,
                HaveOfdTaxpayerIdNumber = result.OfdTaxpayerIdNumber != null,
                OfdTaxpayerIdNumber = result.OfdTaxpayerIdNumber,
                HaveStatusBarInfo = !string.IsNullOrWhiteSpace(result.StatusBarInfo),
                StatusBarInfo = result.StatusBarInfo,
                
                HaveSerialNumber = result.SerialNumber != null,
                SerialNumber = result.SerialNumber,
                HaveSessionNumber = result.SessionNumber.HasValue,
                SessionNumber = result.SessionNumber ?? 0,
                HaveSalesSumTotal = result.SalesSumTotal.HasValue,
                SalesSumTotal = result.SalesSumTotal ?? 0,
                HaveSalesSum = result.SalesSum.HasValue,
                SalesSum = result.SalesSum ?? 0,
                HaveRefundsCount = result.RefundsCount.HasValue,
                RefundsCount = result.RefundsCount ?? 0,
                HaveRefundsSum = result.RefundsSum.HasValue,
                RefundsSum = result.RefundsSum ?? 0,
                HaveCancelValues = result.CancelCount.HasValue && result.CancelSum.HasValue,
                CancelCount = result.CancelCount ?? 0,
                CancelSum = result.CancelSum ?? 0,
                HaveCashPaymentSum = result.CashPaymentSum.HasValue,
                CashPaymentSum = result.CashPaymentSum ?? 0,
                HaveNonCashPaymentsSum = result.NonCashPaymentsSum.HasValue,
                NonCashPaymentsSum = result.NonCashPaymentsSum ?? 0,
                HaveSalesCount = result.SalesCount.HasValue,
                SalesCount = result.SalesCount ?? 0,
            };
        }

        /// <summary>
        /// Constructor arguments are positional: agent id, Unix milliseconds, machine name, null
        /// task id, success true, the device message, warnings false, device id, the document, and
        /// an empty dictionary. Unlike the other results, the message is kept. A missing document
        /// or line list becomes an empty list before it is turned into an XElement.
        /// </summary>
        public static Brarovo.CashServer.Services.Data.AgentTasks.DirectIoResult ConvertToBrarovo(this IxteMexApiV8::IxteMex.Api.Data.Device.Results.DirectIoResult result, Guid deviceId)
        {
            if (result is null)
            {
                throw new ArgumentNullException(nameof(result));
            }
            
            var agentId = ServiceFactory.Instance.Config.CashServerConfig.AgentId;

            return new Brarovo.CashServer.Services.Data.AgentTasks.DirectIoResult(
                agentId,
                DateTimeOffset.Now.ToUnixTimeMilliseconds(),
                Environment.MachineName,
                null,
                true,
                result.Message,
                false,
                deviceId,
                (result.Document?.Lines ?? new List<string>()).DocumentLinesToXElement(),
                new Dictionary<string, string>());
        }
        
        /// <summary>
        /// Uses the same stamp with a null message. The description flag requires non-empty text.
        /// Missing codes are stored as their default value with the matching Have flag false.
        /// IsOnlineValidationError is copied as is and has no flag of its own.
        /// </summary>
        public static Brarovo.CashServer.Services.Data.AgentTasks.CheckFfd12MarkingResult ConvertToBrarovo(this IxteMexApiV8::IxteMex.Api.Data.Device.Results.CheckFfd12MarkingResult result, Guid deviceId)
        {
            if (result is null)
                throw new ArgumentNullException(nameof(result));

            // Agent id comes from configuration on each call.
            var agentId = ServiceFactory.Instance.Config.CashServerConfig.AgentId;

            return new Brarovo.CashServer.Services.Data.AgentTasks.CheckFfd12MarkingResult(agentId, DateTimeOffset.Now.ToUnixTimeMilliseconds(),
                    Environment.MachineName, null, true, null, false, deviceId)
                {
                    IsOnlineValidationError = result.IsOnlineValidationError,
                    HaveOnlineValidationErrorDescription = !string.IsNullOrEmpty(result.OnlineValidationErrorDescription),
                    OnlineValidationErrorDescription = result.OnlineValidationErrorDescription,
                    HaveItemProcessCode = result.ItemProcessCode.HasValue,
                    ItemProcessCode = result.ItemProcessCode ?? default,
                    HaveMarkingCodeType = result.MarkingCodeType.HasValue,
                    MarkingCodeType = result.MarkingCodeType ?? default,
                    HaveMarkingParseResult = result.MarkingParseResult.HasValue,
                    MarkingParseResult = result.MarkingParseResult ?? default,
                    HaveLocalValidateResult = result.LocalValidateResult.HasValue,
                    LocalValidateResult = result.LocalValidateResult ?? default,
                    HaveOnlineValidateResult = result.OnlineValidateResult.HasValue,
                    OnlineValidateResult = result.OnlineValidateResult ?? default,
                    HaveItemStatusCode = result.ItemStatusCode.HasValue,
                    ItemStatusCode = result.ItemStatusCode ?? default
                };
        }
        
        /// <summary>
        /// Only the journal capability and the supported commands go to the API; payment and tax
        /// information are not carried over. A null SupportedCommands would throw
        /// ArgumentNullException in the private converter.
        /// </summary>
        public static IxteMexApiV8::IxteMex.Api.Data.Device.Results.QueryInfoResult ConvertToApi(this Brarovo.Data.QueryInfoResult result)
        {
            if (result is null)
            {
                throw new ArgumentNullException(nameof(result));
            }
            
            return new IxteMexApiV8::IxteMex.Api.Data.Device.Results.QueryInfoResult
            {
                CapQueryElectronicJournalByLastSession = result.CapQueryElectronicJournalByLastSession,
                SupportedCommands = result.SupportedCommands.ConvertToApi()
            };
        }
        
        /// <summary>
        /// Uses the same stamp as the other results with a null message. The API result supplies
        /// only commands and one capability flag, so the payment and tax lists are always empty
        /// here.
        /// </summary>
        public static Brarovo.Data.QueryInfoResult ConvertToBrarovo(this IxteMexApiV8::IxteMex.Api.Data.Device.Results.QueryInfoResult result, Guid deviceId)
        {
            if (result is null)
            {
                throw new ArgumentNullException(nameof(result));
            }
            
            // A null command list becomes an empty list, so the cash server always receives a
            // non-null SupportedCommands.
            var supportedCommandsVar = result.SupportedCommands != null ? result.SupportedCommands.ConvertToBrarovo() : new List<Brarovo.Data.SupportedCommand>();
            // Both lists are new and empty on every call and are never filled in this converter.
            var fiscalRegisterPaymentType = new List<Brarovo.Data.FiscalRegisterPaymentTypeInfo>();
            var fiscalRegisterVatItems = new List<Brarovo.Data.FiscalRegisterTaxItem>();
            
            var agentId = ServiceFactory.Instance.Config.CashServerConfig.AgentId;

            return new Brarovo.Data.QueryInfoResult(agentId, DateTimeOffset.Now.ToUnixTimeMilliseconds(),
                Environment.MachineName, null, true, null, false, deviceId)
            {
                PaymentTypesInfo = fiscalRegisterPaymentType,
                TaxesInfo = fiscalRegisterVatItems,
                SupportedCommands = supportedCommandsVar,
                CapQueryElectronicJournalByLastSession = result.CapQueryElectronicJournalByLastSession
            };
        }
        
        /// <summary>
        /// Weight is passed through unchanged alongside the usual agent, time, machine and device
        /// stamp.
        /// </summary>
        public static Brarovo.Data.ScaleWeightResult ConvertToBrarovo(this IxteMexApiV8::IxteMex.Api.Data.Device.Results.ScaleWeightResult result, Guid deviceId)
        {
            if (result is null)
            {
                throw new ArgumentNullException(nameof(result));
            }

            // The agent id comes from configuration, and the result is built with Success true, no
            // task id and no message.
            var agentId = ServiceFactory.Instance.Config.CashServerConfig.AgentId;
            return new Brarovo.Data.ScaleWeightResult(agentId, DateTimeOffset.Now.ToUnixTimeMilliseconds(),
                Environment.MachineName, null, true, null, false, deviceId, result.Weight);
        }

        /// <summary>
        /// Turns the stored XElement document back into lines and keeps the message, which mirrors
        /// the direct I/O converter toward the cash server. The agent, time and device stamp is
        /// dropped.
        /// </summary>
        public static IxteMexApiV8::IxteMex.Api.Data.Device.Results.DirectIoResult ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.DirectIoResult result)
        {
            if (result is null)
            {
                throw new ArgumentNullException(nameof(result));
            }
            
            return new IxteMexApiV8::IxteMex.Api.Data.Device.Results.DirectIoResult(new IxteMexApiV8::IxteMex.Api.Data.Device.Results.Document(Brarovo.CashServer.Services.Extensions.CashRegisterExtensions.XElementToDocumentLines(result.Document)), result.Message);
        }
        
        /// <summary>
        /// Have flags are not consulted here, unlike the cash register status converter. Each value
        /// is passed to the constructor as it is stored.
        /// </summary>
        public static IxteMexApiV8::IxteMex.Api.Data.Device.Results.CheckFfd12MarkingResult ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.CheckFfd12MarkingResult result)
        {
            if (result is null)
                throw new ArgumentNullException(nameof(result));
                
            return new IxteMexApiV8::IxteMex.Api.Data.Device.Results.CheckFfd12MarkingResult(
                result.IsOnlineValidationError,
                result.OnlineValidationErrorDescription,
                result.ItemProcessCode,
                result.MarkingCodeType,
                result.MarkingParseResult,
                result.LocalValidateResult,
                result.OnlineValidateResult,
                result.ItemStatusCode);
        }

        #endregion Commands
    }
}
