/*
 * Translates cash-register tasks, device settings, driver capabilities and result codes between
 * two parallel object models. It does this through static extension methods that keep no state of
 * their own. Composite converters, such as the cheque task, the cheque sale and the device
 * settings, build the target object and hand each nested part to a smaller overload in this class,
 * so one call can walk a whole object tree. Enum-like values are mapped by explicit switches
 * written in pairs, one per direction, so a change on one side needs the matching change in its
 * partner. Unknown values are handled differently per pair: some throw
 * ArgumentOutOfRangeException, some fall back to a fixed member, and the string-matched ones
 * return null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Device.Settings;
using IxteMex.Api.Data.Device.Tasks;
using IxteMex.Api.Data.Print;
using Document = IxteMex.Api.Data.Print.Document;
using CorrectionReason = IxteMex.Api.Data.Device.Tasks.CorrectionReason;
using EInvoiceType = IxteMex.Api.Data.Device.Tasks.EInvoiceType;
using FfdAgentType = IxteMex.Api.Data.Device.Tasks.FfdAgentType;
using InternalCustomerDisplaySettings = IxteMex.Api.Data.Device.Settings.InternalCustomerDisplaySettings;
using TaxationSystem = IxteMex.Api.Data.Device.Tasks.TaxationSystem;
using FiscalRegisterTaxItem = IxteMex.Api.Data.Device.Results.FiscalRegisterTaxItem;
using CashRegisterVatData = IxteMex.Api.Data.Device.Results.CashRegisterVatData;
using FiscalModuleWarningCode = IxteMex.Api.Data.Device.Results.FiscalModuleWarningCode;
using FiscalModuleErrorCode = IxteMex.Api.Data.Device.Results.FiscalModuleErrorCode;

namespace IxteMex.Api.V10.Extensions
{
    /// <summary>
    /// Converts the device tasks, settings, results and codes between the register's internal model
    /// and the public plugin model. "ConvertToApi" methods go toward the plugin model and
    /// "ConvertToBrarovo" methods go back toward the internal model. Most converters throw
    /// ArgumentNullException on a null input. The methods that return null or an empty list instead
    /// are noted where they appear.
    /// </summary>
    static class AgentTasksExtensions
    {
        /// <summary>
        /// Converts each status field with the single-value overload, which matches by name and
        /// turns any unrecognised name into ErrorCode. The result therefore has one entry per input
        /// element and does not throw for an unknown field.
        /// </summary>
        public static List<CashRegisterStatusField> ConvertToApi(this IReadOnlyCollection<Brarovo.Data.CashRegisterStatusField> statusFields)
        {
            if (statusFields == null)
            {
                throw new ArgumentNullException(nameof(statusFields));
            }

            return statusFields.Select(ConvertToApi).ToList();
        }

        /// <summary>
        /// Chooses the target type from the runtime type of the source. External cash register
        /// settings become CashRegisterSettings with their font width, protocol version, payment
        /// types and tax items; every other settings object becomes a plain DeviceSettings. Both
        /// branches finish in FillApiExternalDeviceSettings, so device id, autorun, friendly name
        /// and the generic setting list are filled by the same code whichever type is returned.
        /// </summary>
        public static DeviceSettings ConvertToApi(this Brarovo.Data.DeviceSettings settings, Guid deviceId)
        {
            if (settings == null)
            {
                throw new ArgumentNullException(nameof(settings));
            }

            // The pattern match tests the type and binds the typed value in one step, so the
            // cash-register-specific properties are read without a second cast.
            if (settings is Brarovo.Data.ExternalCashRegisterSettings externalCashRegisterSettings)
            {
                // Font0Width and OfdProtocolVersion go through the generic setting converter and
                // are then cast to the specific API setting type; the null-conditional leaves
                // either one null when the source setting is absent. The payment and tax item
                // lists are enumerated directly, so they must be non-null. Tax items are rebuilt
                // with the same id, taxable and calculated flags, percent and name.
                return new CashRegisterSettings
                {
                    Font0Width = (DeviceNumberSetting)externalCashRegisterSettings.Font0Width?.ConvertToApi(),
                    OfdProtocolVersion = (DeviceCustomEnumSetting)externalCashRegisterSettings.OfdProtocolVersion?.ConvertToApi(),
                    FiscalRegisterPaymentTypes = externalCashRegisterSettings.FiscalRegisterPaymentItems
                        .Select(paymentItem => new FiscalRegisterPaymentType { Id = paymentItem.PaymentId, Name = paymentItem.PaymentName })
                        .ToList(),
                    FiscalRegisterTaxItems = externalCashRegisterSettings.FiscalRegisterTaxItems
                        .Select(taxItem => new FiscalRegisterTaxItem(taxItem.TaxId, taxItem.IsTaxable, taxItem.IsCalculated, taxItem.TaxPercent, taxItem.TaxName))
                        .ToList()
                }.FillApiExternalDeviceSettings(externalCashRegisterSettings, deviceId);
            }

            // Any settings object that is not an external cash register takes this path, including
            // a plain external device, whose factory code, description and setting list are still
            // filled inside FillApiExternalDeviceSettings.
            return new DeviceSettings().FillApiExternalDeviceSettings(settings, deviceId);
        }

        /// <summary>
        /// Writes the fields shared by all device settings into apiSettings and returns that same
        /// instance, which lets the caller chain it after an object initializer. The generic
        /// parameter keeps the static type of the argument, so a CashRegisterSettings goes in and
        /// comes back as CashRegisterSettings without a cast. Factory code, description and the
        /// setting list exist only on ExternalDeviceSettings; for other sources those three
        /// properties are left as the target object sets them.
        /// </summary>
        private static TDeviceSettings FillApiExternalDeviceSettings<TDeviceSettings>(this TDeviceSettings apiSettings, Brarovo.Data.DeviceSettings settings, Guid deviceId) where TDeviceSettings : DeviceSettings
        {
            if (apiSettings == null)
            {
                throw new ArgumentNullException(nameof(apiSettings));
            }

            if (settings == null)
            {
                throw new ArgumentNullException(nameof(settings));
            }

            // Device id, autorun and friendly name are written for every settings object, whatever
            // its subtype.
            apiSettings.DeviceId = deviceId;
            apiSettings.Autorun = settings.Autorun;
            apiSettings.FriendlyName = settings.FriendlyName;
            if (settings is Brarovo.Data.ExternalDeviceSettings externalSettings)
            {
                // A null factory code or description is stored as an empty string, so API
                // consumers see a string rather than null for these two fields.
                apiSettings.FactoryCode = externalSettings.FactoryCode ?? string.Empty;
                apiSettings.Description = externalSettings.Description ?? string.Empty;
                // Each setting goes through the subtype switch below. A setting of an unhandled
                // subtype becomes a null entry rather than being dropped, so the list keeps the
                // source length and order.
                apiSettings.Settings = externalSettings.Settings.Select(ConvertToApi).ToList();
            }

            return apiSettings;
        }

        /// <summary>
        /// Dispatches on the runtime subtype and copies name and label plus the subtype's own
        /// fields: the boolean value, the enum's list flag and values, the number's value, bounds
        /// and kind, or the string's value and maximum length. A setting of any other subtype
        /// yields null instead of an exception, so callers that cast or enumerate the result must
        /// allow for null entries.
        /// </summary>
        internal static DeviceSetting ConvertToApi(this Brarovo.Data.ExternalDeviceSetting setting)
        {
            if (setting == null)
            {
                throw new ArgumentNullException(nameof(setting));
            }

            switch (setting)
            {
                case Brarovo.Data.ExternalDeviceBooleanSetting booleanSetting:
                    return new DeviceBooleanSetting { Name = booleanSetting.Name, Value = booleanSetting.Value, Label = booleanSetting.Label };
                case Brarovo.Data.ExternalDeviceCustomEnumSetting customEnumSetting:
                    // Each enum value is rebuilt with its name, label and default flag, in the
                    // order of the source Values.
                    return new DeviceCustomEnumSetting
                    {
                        Name = customEnumSetting.Name,
                        Label = customEnumSetting.Label,
                        IsList = customEnumSetting.IsList,
                        Values = customEnumSetting.Values.Select(s => new DeviceCustomEnumSettingValue { Name = s.Name, Label = s.Label, IsDefault = s.IsDefault }).ToList(),
                    };
                case Brarovo.Data.ExternalDeviceNumberSetting numberSetting:
                    return new DeviceNumberSetting
                    {
                        Name = numberSetting.Name,
                        Label = numberSetting.Label,
                        Value = numberSetting.Value,
                        MaxValue = numberSetting.MaxValue,
                        MinValue = numberSetting.MinValue,
                        SettingKind = numberSetting.SettingKind.ConvertToApi()
                    };
                // AllowedValues is set to a new empty list for every string setting; no allowed
                // values are read from the source setting.
                case Brarovo.Data.ExternalDeviceStringSetting stringSetting:
                    return new DeviceStringSetting
                    {
                        Name = stringSetting.Name,
                        Label = stringSetting.Label,
                        Value = stringSetting.Value,
                        MaxLength = stringSetting.MaxLength,
                        AllowedValues = new List<string>()
                    };
                default:
                    return null;
            }
        }

        /// <summary>
        /// Builds the API contractor from name, taxpayer id and phone and maps the agent type by
        /// its string value. The agent type converter returns null for a null or unrecognised
        /// value, and the ?? then substitutes COMMISSIONER, so the API contractor never receives a
        /// null agent type from here.
        /// </summary>
        internal static Contractor ConvertToApi(this Brarovo.Common.Contractor task)
        {
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            return new Contractor(task.Name, task.TaxpayerId, task.PhoneNumber, task.FfdAgentType.ConvertToApi() ?? FfdAgentType.COMMISSIONER);
        }

        /// <summary>
        /// Field-for-field copy of the marking data. The reverse converter further down passes the
        /// same six values in the same constructor order, so a change to either constructor
        /// signature needs both methods updated.
        /// </summary>
        internal static Ffd12ChequeSaleData ConvertToApi(this Brarovo.Data.Ffd12ChequeSaleData task)
        {
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            return new Ffd12ChequeSaleData(task.MarkingCode, task.Status, task.IsFractionalAmount, task.AmountNumerator, task.AmountDenominator, task.Unit);
        }

        internal static KzChequeSaleData ConvertToApi(this Brarovo.Data.KzChequeSaleData source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            return new KzChequeSaleData(source.Unit);
        }

        internal static UkraineChequeSaleData ConvertToApi(this Brarovo.Data.UkraineChequeSaleData source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            // A null list of marking codes becomes an empty list, and a non-null one is copied
            // with ToList, so the API object gets its own list rather than the source instance.
            // The container barcode is passed through unchanged.
            return new UkraineChequeSaleData(
                (source.MarkingCodes ?? new List<string>()).ToList(),
                source.ContainerBarcode);
        }

        internal static UzChequeSaleData ConvertToApi(this Brarovo.Common.UzChequeSaleData source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            return new UzChequeSaleData(source.FiscalCode);
        }

        /// <summary>
        /// Wraps each markup string of the before-cheque and after-cheque sections into a print
        /// Document whose Markup holds that string, keeping their order, and passes the past order
        /// id and number through. Both BeforeCheque and AfterCheque are enumerated, so both must be
        /// non-null. ConvertToBrarovo below unwraps the documents back to their markup strings.
        /// </summary>
        public static CashRegisterChequeExtensions ConvertToApi(this Brarovo.CashServer.Services.Data.CashRegisterChequeExtensions extensions)
        {
            if (extensions == null)
            {
                throw new ArgumentNullException(nameof(extensions));
            }

            return new CashRegisterChequeExtensions(
                extensions.BeforeCheque.Select(markup => new IxteMex.Api.Data.Print.Document { Markup = markup }).ToList(),
                extensions.AfterCheque.Select(markup => new IxteMex.Api.Data.Print.Document { Markup = markup }).ToList(),
                extensions.PastOrderId,
                extensions.PastOrderNumber);
        }

        /// <summary>
        /// Has no null guard of its own, so a null argument fails with NullReferenceException on
        /// the first property read rather than ArgumentNullException. The two Select calls are
        /// deferred LINQ sequences: markup is read from the documents only when they are
        /// enumerated, and a null document inside either list fails at that point.
        /// </summary>
        public static Brarovo.CashServer.Services.Data.CashRegisterChequeExtensions ConvertToBrarovo(this CashRegisterChequeExtensions chequeExtensions)
        {
            return new Brarovo.CashServer.Services.Data.CashRegisterChequeExtensions(
                chequeExtensions.BeforeCheque.Select(d => d.Markup),
                chequeExtensions.AfterCheque.Select(d => d.Markup),
                chequeExtensions.PastOrderId,
                chequeExtensions.PastOrderNumber);
        }

        /// <summary>
        /// Maps the four document types one to one. Any other value falls out of the switch to the
        /// final return, which the correction task converter must handle because it reads .Value on
        /// the result.
        /// </summary>
        public static FfdDocumentType? ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.FfdDocumentType type)
        {
            switch (type)
            {
                case Brarovo.CashServer.Services.Data.AgentTasks.FfdDocumentType.Sale:
                    return FfdDocumentType.SELL;
                case Brarovo.CashServer.Services.Data.AgentTasks.FfdDocumentType.SaleRefund:
                    return FfdDocumentType.REFUND;
                case Brarovo.CashServer.Services.Data.AgentTasks.FfdDocumentType.Buy:
                    return FfdDocumentType.BUY;
                case Brarovo.CashServer.Services.Data.AgentTasks.FfdDocumentType.BuyRefund:
                    return FfdDocumentType.BUY_REFUND;
            }

            // For this nullable return type default is null, not the first enum member, so an
            // unmapped document type comes back as null.
            return default;
        }

        /// <summary>
        /// An explicit document type wins, and only a null or unmapped type falls back to the
        /// task's refund and buy flags. When a type is given the flags are ignored even if they
        /// disagree: SELL with IsRefund true still yields Sale. The task is read only on the
        /// fallback path, so it must be non-null whenever type can be null.
        /// </summary>
        public static Brarovo.CashServer.Services.Data.AgentTasks.FfdDocumentType ConvertToBrarovo(this FfdDocumentType? type, ChequeTask task)
        {
            if (type != null)
            {
                switch (type)
                {
                    case FfdDocumentType.SELL:
                        return Brarovo.CashServer.Services.Data.AgentTasks.FfdDocumentType.Sale;
                    case FfdDocumentType.REFUND:
                        return Brarovo.CashServer.Services.Data.AgentTasks.FfdDocumentType.SaleRefund;
                    case FfdDocumentType.BUY:
                        return Brarovo.CashServer.Services.Data.AgentTasks.FfdDocumentType.Buy;
                    case FfdDocumentType.BUY_REFUND:
                        return Brarovo.CashServer.Services.Data.AgentTasks.FfdDocumentType.BuyRefund;
                }
            }

            // Two flags pick one of four values. Example: IsRefund true and IsBuy false give
            // SaleRefund; both true give BuyRefund; IsBuy alone gives Buy; neither gives Sale.
            return task.IsRefund
                ? task.IsBuy
                    ? Brarovo.CashServer.Services.Data.AgentTasks.FfdDocumentType.BuyRefund
                    : Brarovo.CashServer.Services.Data.AgentTasks.FfdDocumentType.SaleRefund
                : task.IsBuy
                    ? Brarovo.CashServer.Services.Data.AgentTasks.FfdDocumentType.Buy
                    : Brarovo.CashServer.Services.Data.AgentTasks.FfdDocumentType.Sale;
        }

        /// <summary>
        /// Maps each internal long-running operation type to its public kind. Other and every value
        /// not listed become UNKNOWN, so this method never throws, and an internal member without a
        /// case here is reported as UNKNOWN until cases are added both here and in
        /// ConvertToBrarovo.
        /// </summary>
        public static OperationKind ConvertToApi(this Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType operationType)
        {
            OperationKind operationKind;
            switch (operationType)
            {
                case Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.X_REPORT:
                    operationKind = OperationKind.X_REPORT;
                    break;
                case Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.ZReport:
                    operationKind = OperationKind.Z_REPORT;
                    break;
                case Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.PRINT_TEXT:
                    operationKind = OperationKind.PRINT_TEXT;
                    break;
                case Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.GET_REGISTER_STATUS:
                    operationKind = OperationKind.GET_REGISTER_STATUS;
                    break;
                case Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.GET_FISCAL_TAGS:
                    operationKind = OperationKind.GET_FISCAL_TAGS;
                    break;
                case Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.KKM_REQUEST:
                    operationKind = OperationKind.KKM_REQUEST;
                    break;
                case Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.BILL:
                    operationKind = OperationKind.BILL;
                    break;
                case Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.CUSTOMER_DISPLAY_TEXT:
                    operationKind = OperationKind.CUSTOMER_DISPLAY_TEXT;
                    break;
                case Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.DIRECT_IO_COMMAND:
                    operationKind = OperationKind.DIRECT_IO_COMMAND;
                    break;
                case Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.SEND_PLU:
                    operationKind = OperationKind.SEND_PLU;
                    break;
                case Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.Other:
                    operationKind = OperationKind.UNKNOWN;
                    break;
                case Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.ADD_EMPLOYEE:
                    operationKind = OperationKind.ADD_EMPLOYEE;
                    break;
                case Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.FREE_TARIFF_INFO:
                    operationKind = OperationKind.FREE_TARIFF_INFO;
                    break;
                case Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.EINVOICE_TOKEN:
                    operationKind = OperationKind.EINVOICE_TOKEN;
                    break;
                case Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.CASH_INOUT:
                    operationKind = OperationKind.CASH_INOUT;
                    break;
                case Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.OpenSession:
                    operationKind = OperationKind.OPEN_SESSION;
                    break;
                case Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.OFD_EXCHANGE:
                    operationKind = OperationKind.OFD_EXCHANGE;
                    break;
                case Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.GET_FISCALMODULE_STATUS:
                    operationKind = OperationKind.GET_FISCALMODULE_STATUS;
                    break;
                case Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.CHECK_FISCAL_MARKING:
                    operationKind = OperationKind.CHECK_FFD12_MARKING;
                    break;
                case Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.Correction:
                    // The correction cheque maps to the public FFD10_CORRECTION. The reverse switch undoes this pairing, so keep both
                    // switches in step.
                    operationKind = OperationKind.FFD10_CORRECTION;
                    break;
                case Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.GET_PLU_SEND_STATUS:
                    operationKind = OperationKind.GET_PLU_SEND_STATUS;
                    break;
                case Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.AUTOSEARCH_SETTINGS:
                    operationKind = OperationKind.AUTOSEARCH_SETTINGS;
                    break;
                case Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.CONFIGURE_DEVICE_SETTINGS:
                    operationKind = OperationKind.CONFIGURE_DEVICE_SETTINGS;
                    break;
                case Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.CHECK_IDENTIFIER_CODE:
                    operationKind = OperationKind.CHECK_IDENTIFIER_CODE;
                    break;
                case Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.GET_IDENTIFIER_CODE_SUPPORT:
                    operationKind = OperationKind.GET_IDENTIFIER_CODE_SUPPORT;
                    break;
                case Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.FFD12_FISCAL_VERIFICATION:
                    operationKind = OperationKind.FFD12_FISCAL_VERIFICATION;
                    break;
                case Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.GET_FISCALMODULE_WARNINGS:
                    operationKind = OperationKind.GET_FISCALMODULE_WARNINGS;
                    break;
                case Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.EINVOICE_TYPE:
                    operationKind = OperationKind.EINVOICE_TYPE;
                    break;
                case Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.GET_DEVICE_INFO:
                    operationKind = OperationKind.GET_DEVICE_INFO;
                    break;
                // PRINT_DOCUMENT_COPY and REPRINT_DOCUMENT both become REPRINT_DOCUMENT, and the
                // reverse switch turns REPRINT_DOCUMENT back into REPRINT_DOCUMENT, so a
                // PRINT_DOCUMENT_COPY does not survive a round trip.
                case Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.PRINT_DOCUMENT_COPY:
                    operationKind = OperationKind.REPRINT_DOCUMENT;
                    break;
                case Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.REPRINT_DOCUMENT:
                    operationKind = OperationKind.REPRINT_DOCUMENT;
                    break;
                default:
                    operationKind = OperationKind.UNKNOWN;
                    break;
            }

            return operationKind;
        }

        /// <summary>
        /// Inverse of the switch above, where UNKNOWN and any unlisted public kind become Other.
        /// The cheque task converter casts the result to int when it stores OperationKind, so the
        /// numeric values of this internal enum are what reach the task.
        /// </summary>
        public static Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType ConvertToBrarovo(this OperationKind operationKind)
        {
            Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType operationType;
            switch (operationKind)
            {
                case OperationKind.X_REPORT:
                    operationType = Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.X_REPORT;
                    break;
                case OperationKind.Z_REPORT:
                    operationType = Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.ZReport;
                    break;
                case OperationKind.PRINT_TEXT:
                    operationType = Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.PRINT_TEXT;
                    break;
                case OperationKind.GET_REGISTER_STATUS:
                    operationType = Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.GET_REGISTER_STATUS;
                    break;
                case OperationKind.GET_FISCAL_TAGS:
                    operationType = Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.GET_FISCAL_TAGS;
                    break;
                case OperationKind.KKM_REQUEST:
                    operationType = Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.KKM_REQUEST;
                    break;
                case OperationKind.BILL:
                    operationType = Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.BILL;
                    break;
                case OperationKind.CUSTOMER_DISPLAY_TEXT:
                    operationType = Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.CUSTOMER_DISPLAY_TEXT;
                    break;
                case OperationKind.DIRECT_IO_COMMAND:
                    operationType = Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.DIRECT_IO_COMMAND;
                    break;
                case OperationKind.SEND_PLU:
                    operationType = Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.SEND_PLU;
                    break;
                // UNKNOWN pairs with Other in both directions, which keeps that pair stable across
                // a round trip.
                case OperationKind.UNKNOWN:
                    operationType = Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.Other;
                    break;
                case OperationKind.ADD_EMPLOYEE:
                    operationType = Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.ADD_EMPLOYEE;
                    break;
                case OperationKind.FREE_TARIFF_INFO:
                    operationType = Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.FREE_TARIFF_INFO;
                    break;
                case OperationKind.EINVOICE_TOKEN:
                    operationType = Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.EINVOICE_TOKEN;
                    break;
                case OperationKind.CASH_INOUT:
                    operationType = Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.CASH_INOUT;
                    break;
                case OperationKind.OPEN_SESSION:
                    operationType = Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.OpenSession;
                    break;
                case OperationKind.OFD_EXCHANGE:
                    operationType = Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.OFD_EXCHANGE;
                    break;
                case OperationKind.GET_FISCALMODULE_STATUS:
                    operationType = Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.GET_FISCALMODULE_STATUS;
                    break;
                case OperationKind.CHECK_FFD12_MARKING:
                    operationType = Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.CHECK_FISCAL_MARKING;
                    break;
                case OperationKind.FFD10_CORRECTION:
                    operationType = Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.Correction;
                    break;
                case OperationKind.GET_PLU_SEND_STATUS:
                    operationType = Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.GET_PLU_SEND_STATUS;
                    break;
                case OperationKind.AUTOSEARCH_SETTINGS:
                    operationType = Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.AUTOSEARCH_SETTINGS;
                    break;
                case OperationKind.CONFIGURE_DEVICE_SETTINGS:
                    operationType = Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.CONFIGURE_DEVICE_SETTINGS;
                    break;
                case OperationKind.CHECK_IDENTIFIER_CODE:
                    operationType = Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.CHECK_IDENTIFIER_CODE;
                    break;
                case OperationKind.GET_IDENTIFIER_CODE_SUPPORT:
                    operationType = Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.GET_IDENTIFIER_CODE_SUPPORT;
                    break;
                case OperationKind.FFD12_FISCAL_VERIFICATION:
                    operationType = Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.FFD12_FISCAL_VERIFICATION;
                    break;
                case OperationKind.GET_FISCALMODULE_WARNINGS:
                    operationType = Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.GET_FISCALMODULE_WARNINGS;
                    break;
                case OperationKind.EINVOICE_TYPE:
                    operationType = Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.EINVOICE_TYPE;
                    break;
                case OperationKind.GET_DEVICE_INFO:
                    operationType = Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.GET_DEVICE_INFO;
                    break;
                case OperationKind.REPRINT_DOCUMENT:
                    operationType = Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.REPRINT_DOCUMENT;
                    break;
                default:
                    operationType = Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.Other;
                    break;
            }

            return operationType;
        }

        /// <summary>
        /// Returns null instead of throwing for a null sale and for a comment line, so comment rows
        /// never reach the API model; the list overload below removes those nulls. Pricing and tax
        /// values go into the constructor, and optional parts use null-conditional calls, so a
        /// missing contractor, marking data, country data or measuring unit stays null. The
        /// transfer type goes through a switch that throws ArgumentOutOfRangeException for an
        /// unmapped value. FiscalTags keeps null as null, and OrderItemIds is copied into a new
        /// list or left null.
        /// </summary>
        public static ChequeSale ConvertToApi(this Brarovo.Data.ChequeSale sale)
        {
            if (sale == null || sale.IsComment)
            {
                return null;
            }

            return new ChequeSale(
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
                IsSplitVat = sale.IsSplitVat,
                MeasuringUnit = sale.MeasuringUnit?.ConvertToApi(),
                FiscalTags = sale.FiscalTags.ConvertToApi(),
                OrderItemIds = sale.OrderItemIds?.ToList()
            };
        }
        /// <summary>
        /// Drops null and comment sales, so the output can be shorter than the input and its
        /// indices need not match the source. Example: sales [item, comment, item] yield two API
        /// sales. A null list throws ArgumentNullException from Select.
        /// </summary>
        public static List<ChequeSale> ConvertToApi(this List<Brarovo.Data.ChequeSale> sales)
        {
            return sales
                .Select(ConvertToApi)
                .Where(sale => sale != null)
                .ToList();
        }

        /// <summary>
        /// A null list becomes an empty list, while a null element inside the list throws
        /// ArgumentNullException from the single-sale converter. Unlike the ConvertToApi direction,
        /// no sale is filtered out here.
        /// </summary>
        public static List<Brarovo.Data.ChequeSale> ConvertToBrarovo(this List<ChequeSale> sales)
        {
            return sales?.Select(ConvertToBrarovo).ToList() ?? new List<Brarovo.Data.ChequeSale>();
        }

        /// <summary>
        /// Keeps null as null instead of producing an empty list. A non-null list is converted
        /// element by element, and a null element throws ArgumentNullException.
        /// </summary>
        public static List<FiscalTag> ConvertToApi(this List<Brarovo.Data.FiscalTag> fiscalTags)
        {
            if (fiscalTags == null)
            {
                return null;
            }

            return fiscalTags.Select(ConvertToApi).ToList();
        }

        /// <summary>
        /// Mirror of the method above: null in, null out, and each tag is converted together with
        /// its child tags.
        /// </summary>
        public static List<Brarovo.Data.FiscalTag> ConvertToBrarovo(this List<FiscalTag> fiscalTags)
        {
            if (fiscalTags == null)
            {
                return null;
            }

            return fiscalTags.Select(ConvertToBrarovo).ToList();
        }

        /// <summary>
        /// Builds the internal cheque task from the public one for the given device. Payments and
        /// sales are converted first into local lists, then the task is constructed and its scalar
        /// fields assigned, and finally the collected lists are appended to the collections the
        /// task exposes. Null CashPayments or CardPayments produce no payment entries and a null
        /// Sales list produces no sales, while TextBeforeCheque, TextAfterCheque and PrepaymentIds
        /// are used without a null check.
        /// </summary>
        public static Brarovo.Data.ChequeTask ConvertToBrarovo(this IxteMex.Api.Data.Device.Tasks.ChequeTask task, Guid deviceId)
        {
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            // Cash entries are created with the same ChequeCardPayment type as card entries,
            // copying name, sum, comment, register id and the default non-cash flag. They are
            // added to the task's CashPayments list further down.
            var cashSwapPayments = new List<Brarovo.Data.ChequeCardPayment>();
            if (task.CashPayments != null)
            {
                cashSwapPayments.AddRange(
                    task.CashPayments.Select(el => new Brarovo.Data.ChequeCardPayment(el.Name, el.Sum, el.Comment)
                    {
                        PaymentRegisterId = el.PaymentRegisterId,
                        IsDefaultNonCash = el.IsDefaultNonCash
                    }));
            }

            var cardPayments = new List<Brarovo.Data.ChequeCardPayment>();
            if (task.CardPayments != null)
            {
                cardPayments.AddRange(
                    task.CardPayments.Select(el => new Brarovo.Data.ChequeCardPayment(el.Name, el.Sum, el.Comment)
                    {
                        PaymentRegisterId = el.PaymentRegisterId,
                        IsDefaultNonCash = el.IsDefaultNonCash
                    }));
            }

            // Sales are converted before the task exists. No sale is filtered in this direction,
            // and a null element throws before any task object is created.
            var sales = task.Sales.ConvertToBrarovo();

            // A task without an Id receives a fresh Guid, so converting the same id-less task
            // twice yields two different ids. The third constructor argument is null, and
            // CashPayment and IsCancellation are passed to the constructor and also assigned again
            // afterwards.
            var cashRegisterTask = new Brarovo.Data.ChequeTask(task.Id ?? Guid.NewGuid(), deviceId, null, task.IsRefund, task.IsCancellation, task.CashPayment, task.OrderId)
            {
                CashPayment = task.CashPayment,
                SettlementAddress = task.SettlementAddress,
                SettlementPlace = task.SettlementPlace
            };
            // Storno is set from IsRefund, the same flag passed to the constructor, so the
            // internal refund marker follows the public one.
            cashRegisterTask.Storno = task.IsRefund;
            cashRegisterTask.IsCancellation = task.IsCancellation;
            cashRegisterTask.CancellingSaleNumber = task.CancellingSaleNumber;
            cashRegisterTask.Discount = task.DiscountPercent;
            cashRegisterTask.Increase = task.IncreasePercent;
            cashRegisterTask.ResultSum = task.ResultSum;
            cashRegisterTask.DiscountSum = task.DiscountSum;
            cashRegisterTask.IncreaseSum = task.IncreaseSum;
            cashRegisterTask.OrderNum = task.OrderNum;
            cashRegisterTask.TableNum = task.TableNum;
            cashRegisterTask.PrintNds = task.PrintVat;
            cashRegisterTask.PrintArticle = task.PrintArticle;
            // ToString is called on both cheque text values with no null check, so TextAfterCheque
            // and TextBeforeCheque must be non-null. The internal task receives their string form.
            cashRegisterTask.TextAfterChequeString = task.TextAfterCheque.ToString();
            cashRegisterTask.TextBeforeChequeString = task.TextBeforeCheque.ToString();
            cashRegisterTask.CashierName = task.CashierName;
            // A missing cashier id becomes Guid.Empty rather than null.
            cashRegisterTask.CashierId = task.CashierId ?? Guid.Empty;
            cashRegisterTask.CashierTaxpayerId = task.CashierTaxpayerId;
            // IsPrepay depends only on whether any prepayment id is present. Two ids give true,
            // and an empty list gives false even when PrepaymentSum is non-zero. PrepaymentIds
            // must be non-null, since Count is read here and the ids are appended below.
            cashRegisterTask.IsPrepay = task.PrepaymentIds.Count != 0;
            cashRegisterTask.PrepaymentSum = task.PrepaymentSum;
            cashRegisterTask.RoundSum = task.RoundSum;
            cashRegisterTask.BillNumber = task.BillNumber;
            cashRegisterTask.OperationTime = task.OperationTime;
            cashRegisterTask.IsOfdElectronicChequeOnly = task.IsOfdElectronicChequeOnly;
            cashRegisterTask.OfdPhoneNumber = task.OfdPhoneNumber;
            cashRegisterTask.OfdEmail = task.OfdEmail;
            cashRegisterTask.IsInternetPayment = task.IsInternetPayment;
            // A null or unmapped public taxation system leaves the internal one null.
            cashRegisterTask.TaxationSystem = task.TaxationSystem.ConvertToBrarovo();
            cashRegisterTask.AdditionalChequeAttribute = task.AdditionalChequeAttribute;
            // The task itself is passed as the fallback, so a null DocumentType is derived from
            // IsRefund and IsBuy.
            cashRegisterTask.DocumentType = task.DocumentType.ConvertToBrarovo(task);
            // The public kind is mapped to the internal operation type and stored as its integer
            // value; an unmapped kind is stored as Other.
            cashRegisterTask.OperationKind = (int)task.OperationKind.ConvertToBrarovo();

            // Appended after all scalar fields are set. AddRange keeps the list instances owned by
            // the task and adds the new entries after anything those lists already hold.
            cashRegisterTask.Sales.AddRange(sales);
            cashRegisterTask.CashPayments.AddRange(cashSwapPayments);
            cashRegisterTask.CardPayments.AddRange(cardPayments);
            cashRegisterTask.PrepaymentIds.AddRange(task.PrepaymentIds);

            return cashRegisterTask;
        }

        /// <summary>
        /// Private helper for the cheque sale converter, which calls it only when the sale has a
        /// contractor. A null contractor passed directly throws ArgumentNullException.
        /// </summary>
        private static Brarovo.Common.Contractor ConvertToBrarovo(this Contractor task)
        {
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            // The cast selects the nullable overload of ConvertToBrarovo. A missing or unmapped
            // agent type falls back to COMMISSIONER, matching the other direction.
            return new Brarovo.Common.Contractor(task.Name, task.TaxpayerId, task.PhoneNumber, ConvertToBrarovo((FfdAgentType?)task.AgentType) ?? Brarovo.Data.FfdAgentType.COMMISSIONER);
        }

        /// <summary>
        /// Inverse of the Ffd12 converter above, passing the same six values in the same
        /// constructor order.
        /// </summary>
        internal static Brarovo.Data.Ffd12ChequeSaleData ConvertToBrarovo(this Ffd12ChequeSaleData ffd12)
        {
            if (ffd12 == null)
            {
                throw new ArgumentNullException(nameof(ffd12));
            }

            return new Brarovo.Data.Ffd12ChequeSaleData(ffd12.MarkingCode, ffd12.Status, ffd12.IsFractionalAmount, ffd12.AmountNumerator, ffd12.AmountDenominator, ffd12.Unit);
        }

        internal static Brarovo.Data.KzChequeSaleData ConvertToBrarovo(this KzChequeSaleData source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            return new Brarovo.Data.KzChequeSaleData(source.Unit);
        }

        /// <summary>
        /// A null marking code list becomes an empty list, so the internal data never holds a null
        /// list here; a non-null list is copied with ToList.
        /// </summary>
        internal static Brarovo.Data.UkraineChequeSaleData ConvertToBrarovo(this UkraineChequeSaleData source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            return new Brarovo.Data.UkraineChequeSaleData(
                (source.MarkingCodes ?? new List<string>()).ToList(),
                source.ContainerBarcode);
        }

        internal static Brarovo.Common.UzChequeSaleData ConvertToBrarovo(this UzChequeSaleData source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            return new Brarovo.Common.UzChequeSaleData(source.FiscalCode);
        }

        /// <summary>
        /// Copies id and cashier details and converts the requested status fields with the
        /// collection overload. That overload throws ArgumentNullException when StatusFields is
        /// null and maps unknown field names to ErrorCode.
        /// </summary>
        internal static GetCashRegisterStatusTask ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.GetCashRegisterStatusTask task)
        {
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            return new GetCashRegisterStatusTask(
                    task.Id,
                    task.CashierName,
                    task.CashierId,
                    task.CashierTaxpayerId)
            {
                StatusFields = task.StatusFields.ConvertToApi()
            };
        }

        /// <summary>
        /// Settings are converted one by one with the subtype switch, so an unhandled setting
        /// subtype becomes a null entry in the list. A null Settings collection throws from Select.
        /// </summary>
        internal static ConfigureDeviceSettingsTask ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.ConfigureDeviceSettingsTask task)
        {
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            return new ConfigureDeviceSettingsTask(
                task.Id,
                task.CashierName,
                task.CashierId,
                task.CashierTaxpayerId)
            {
                Settings = task.Settings.Select(ConvertToApi).ToList()
            };
        }

        /// <summary>
        /// Turns the parameter list into a dictionary keyed by parameter name. A null parameter
        /// list gives a null dictionary. Two parameters with the same name make ToDictionary throw
        /// ArgumentException, and a null name throws ArgumentNullException because dictionary keys
        /// cannot be null.
        /// </summary>
        public static DirectIoTask ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.DirectIoTask task)
        {
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            return new DirectIoTask(task.CommandCode, task.Parameters?.ToDictionary(item => item.Name, item => item.Value), task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId);
        }

        /// <summary>
        /// Reverse of the method above: each dictionary entry becomes a ParameterExecute of key and
        /// value, and a null dictionary leaves Parameters null. Because dictionary keys are unique,
        /// the produced list has no duplicate names, and its order is the dictionary's enumeration
        /// order.
        /// </summary>
        public static Brarovo.CashServer.Services.Data.FrontAgentMessages.DirectIoTask ConvertToBrarovo(this DirectIoTask task, Guid deviceId)
        {
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            // The cashier passed to the constructor is null, and the cashier fields are set
            // afterwards; the command carries the code and its parameters as name/value pairs.
            return new Brarovo.CashServer.Services.Data.FrontAgentMessages.DirectIoTask(deviceId, null,
                new Brarovo.Data.CommandExecute(task.CommandCode) { Parameters = task.Parameters?.Select(item => new Brarovo.Data.ParameterExecute(item.Key, item.Value)).ToList() })
            {
                CashierName = task.CashierName,
                CashierId = task.CashierId ?? Guid.Empty,
                CashierTaxpayerId = task.CashierTaxpayerId
            };
        }

        public static Brarovo.CashServer.Services.Data.FrontAgentMessages.CheckFfd12MarkingTask ConvertToBrarovo(this CheckFfd12MarkingTask task, Guid deviceId)
        {
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            // The sale is converted with the cheque sale converter, which throws
            // ArgumentNullException when ChequeSale is null. The cashier id falls back to
            // Guid.Empty, as in the other reverse task converters.
            return new Brarovo.CashServer.Services.Data.FrontAgentMessages.CheckFfd12MarkingTask(deviceId, null, task.ChequeSale.ConvertToBrarovo())
            {
                CashierName = task.CashierName,
                CashierId = task.CashierId ?? Guid.Empty,
                CashierTaxpayerId = task.CashierTaxpayerId
            };
        }

        /// <summary>
        /// Creates CashRegisterDriverParameters with the register-specific capability flags when
        /// the source implements the cash register interface, and plain PrinterDriverParameters
        /// otherwise. The font, page, margin and capability fields shared by all printers are then
        /// set once for either type. There is no null guard: a null argument takes the else branch
        /// and then fails with NullReferenceException when the shared fields are read.
        /// </summary>
        public static PrinterDriverParameters ConvertToApi(this Brarovo.CashServer.Services.Data.Device.IPrinterDriverParameters parameters)
        {
            PrinterDriverParameters parametersApi;
            if (parameters is Brarovo.CashServer.Services.Data.Device.ICashRegisterDriverParameters cashRegisterParameters)
            {
                parametersApi = new CashRegisterDriverParameters
                {
                    CanPrintText = cashRegisterParameters.CanPrintText,
                    ZeroCashOnClose = cashRegisterParameters.ZeroCashOnClose,
                    IsCancellationSupported = cashRegisterParameters.IsCancellationSupported,
                    IsBillTaskSupported = cashRegisterParameters.IsBillTaskSupported,
                    NeedToCheckBillNumber = cashRegisterParameters.NeedToCheckBillNumber,
                    IsRegisterStatusSupported = cashRegisterParameters.IsRegisterStatusSupported,
                    PrintNonFiscalPrepayCheque = cashRegisterParameters.PrintNonFiscalPrepayCheque,
                    PrintDetailedChequeWithPrepay = cashRegisterParameters.PrintDetailedChequeWithPrepay,
                    IsCustomDuplicateCheckSupported = cashRegisterParameters.IsCustomDuplicateCheckSupported,
                    IsBuyChequeSupported = cashRegisterParameters.IsBuyChequeSupported,
                    IsMultipleMarkingCodesPerUnitSupported = cashRegisterParameters.IsMultipleMarkingCodesPerUnitSupported
                };
            }
            else
            {
                parametersApi = new PrinterDriverParameters();
            }

            // Shared fields are assigned after the branch so that both result types receive them;
            // the source's CanPrintBarCode feeds the target's CanPrintBarcode.
            parametersApi.Font0Width = parameters.Font0Width;
            parametersApi.Font1Width = parameters.Font1Width;
            parametersApi.Font2Width = parameters.Font2Width;
            parametersApi.PageWidth = parameters.PageWidth;
            parametersApi.PageHeight = parameters.PageHeight;
            parametersApi.Dpi = parameters.Dpi;
            parametersApi.MarginLeft = parameters.MarginLeft;
            parametersApi.MarginRight = parameters.MarginRight;
            parametersApi.MarginTop = parameters.MarginTop;
            parametersApi.MarginBottom = parameters.MarginBottom;
            parametersApi.CanUseFontSizes = parameters.CanUseFontSizes;
            parametersApi.CanPrintBarcode = parameters.CanPrintBarCode;
            parametersApi.CanPrintLogo = parameters.CanPrintLogo;
            parametersApi.CanPrintQRCode = parameters.CanPrintQRCode;
            parametersApi.CanPrintImage = parameters.CanPrintImage;

            return parametersApi;
        }

        /// <summary>
        /// No null guard, so a null source throws NullReferenceException. The cheque sale converter
        /// checks MeasuringUnit for null before calling.
        /// </summary>
        internal static Brarovo.Data.MeasuringUnitInfo ConvertToBrarovo(this MeasuringUnitInfo source)
        {
            return new Brarovo.Data.MeasuringUnitInfo(source.FullName, source.Name, source.Code);
        }

        /// <summary>
        /// Same three fields in the other direction. The sale converter calls it through a
        /// null-conditional, so a missing unit stays null.
        /// </summary>
        internal static MeasuringUnitInfo ConvertToApi(this Brarovo.Data.MeasuringUnitInfo source)
        {
            return new MeasuringUnitInfo(source.FullName, source.Name, source.Code);
        }

        public static SendPluTask ConvertToApi(this Brarovo.Data.SendPluTask task)
        {
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            // A null item list becomes an empty API list, because the null-conditional skips the
            // throwing list converter. The buffer reset and upload start flags are passed through.
            return new SendPluTask(task.Items?.ConvertToApi() ?? new List<SendPluItem>(), task.ResetBuffer, task.StartUpload);
        }

        /// <summary>
        /// Builds a nutrition value only when at least one of calories, protein, fat or
        /// carbohydrate is set. Example: a source NutritionValue with all four fields null produces
        /// NutritionValue null, while one with only Fat set produces an object whose other three
        /// fields are null. A missing PluItemId becomes Guid.Empty.
        /// </summary>
        private static SendPluItem ConvertToApi(this Brarovo.Data.SendPluItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }

            bool hasNonEmptyNutritionValue = item.NutritionValue != null
                                             && (item.NutritionValue.Calories != null
                                                 || item.NutritionValue.Protein != null
                                                 || item.NutritionValue.Fat != null
                                                 || item.NutritionValue.Carbohydrate != null);

            return new SendPluItem
            {
                PluItemId = item.PluItemId ?? Guid.Empty,
                Department = item.Department,
                QuickNo = item.QuickNo,
                ItemNo = item.ItemNo,
                Name = item.Name,
                Price = item.Price,
                WeightTare = item.WeightTare,
                ExpirationDate = item.ExpirationDate,
                Description = item.Description,
                FoodValue = item.FoodValue,
                NutritionValue = hasNonEmptyNutritionValue
                    ? new SendPluItemNutritionValue
                    {
                        Calories = item.NutritionValue.Calories,
                        Protein = item.NutritionValue.Protein,
                        Fat = item.NutritionValue.Fat,
                        Carbohydrate = item.NutritionValue.Carbohydrate
                    }
                    : null
            };
        }

        /// <summary>
        /// Throws on a null list, though SendPluTask substitutes an empty list before a null could
        /// get here. A null item inside the list throws ArgumentNullException from the single-item
        /// converter.
        /// </summary>
        private static List<SendPluItem> ConvertToApi(this List<Brarovo.Data.SendPluItem> items)
        {
            if (items == null)
            {
                throw new ArgumentNullException(nameof(items));
            }

            return items.Select(ConvertToApi).ToList();
        }

        /// <summary>
        /// Builds the public correction task from settlement details, id and cashier data, then
        /// fills sums, document data, taxation system and VAT entries. An unmapped correction
        /// reason throws ArgumentOutOfRangeException, and the taxation system may come out null
        /// when its value is not recognised.
        /// </summary>
        public static Ffd10CorrectionTask ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.Ffd10CorrectionTask task)
        {
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            // A null NdsSum yields an empty VatSum list rather than null. Each entry is copied
            // with its tax id, flags, percent, name, tax amount and taxable sum.
            var vats = new List<CashRegisterVatData>();
            if (task.NdsSum != null)
            {
                vats.AddRange(task.NdsSum.Select(el => new CashRegisterVatData(el.TaxId, el.IsTaxable, el.IsCalculated, el.TaxPercent, el.TaxName)
                {
                    HaveTaxAmount = el.HaveTaxAmount,
                    TaxAmount = el.TaxAmount,
                    HaveTaxableSum = el.HaveTaxableSum,
                    TaxableSum = el.TaxableSum
                }));
            }

            return new Ffd10CorrectionTask(task.SettlementAddress, task.SettlementPlace, task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId)
            {
                DocumentType = task.DocumentType.ConvertToApi().Value,
                CorrectionReason = task.CorrectionReason.ConvertToApi(),
                CashSum = task.CashSum,
                NonCashSum = task.NonCashSum,
                PrepaymentSum = task.PrepaymentSum,
                CreditSum = task.CreditSum,
                ConsiderationSum = task.ConsiderationSum,
                DocumentDateTime = task.DocumentDateTime,
                DocumentNumber = task.DocumentNumber,
                TaxationSystem = task.TaxationSystem.ConvertToApi(),
                VatSum = vats
            };
        }

        /// <summary>
        /// Builds the internal sale with name, price, amount, section, VAT, discount and increase
        /// sums and total in the constructor and the rest in the initializer. Nested parts are
        /// converted only when non-null. Null FiscalTags, Codes or OrderItemIds become empty lists,
        /// and a null inner code list becomes an empty inner list. A null fiscal tag entry stays
        /// null, while a null code inside an inner list throws ArgumentNullException.
        /// </summary>
        public static Brarovo.Data.ChequeSale ConvertToBrarovo(this ChequeSale task)
        {
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            // The transfer type goes through a switch that throws ArgumentOutOfRangeException for
            // an unmapped value. Code normalisation example: Codes [[a, b], null] becomes two
            // inner lists, the first with both converted codes and the second empty.
            return new Brarovo.Data.ChequeSale(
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
                UkraineChequeSaleData = task.UkraineChequeSaleData != null ? task.UkraineChequeSaleData.ConvertToBrarovo() : null,
                UzChequeSaleData = task.UzChequeSaleData != null ? task.UzChequeSaleData.ConvertToBrarovo() : null,
                IsCalculated = task.IsCalculated,
                IsSplitVat = task.IsSplitVat,
                MeasuringUnit = task.MeasuringUnit != null ? task.MeasuringUnit.ConvertToBrarovo() : null,
                FiscalTags = task.FiscalTags?.Select(i => i == null ? null : i.ConvertToBrarovo()).ToList() ?? new List<Brarovo.Data.FiscalTag>(),
                Codes = task.Codes?.Select(i => (i == null ? null : i.Select(j => j.ConvertToBrarovo()).ToList()) ?? new List<Brarovo.Data.ChequeSaleIdentifierCode>()).ToList() ?? new List<List<Brarovo.Data.ChequeSaleIdentifierCode>>(),
                OrderItemIds = task.OrderItemIds?.ToList() ?? new List<Guid>()
            };
        }

        /// <summary>
        /// Copies id and code. A null entry in a sale's code lists reaches this method and throws.
        /// </summary>
        public static Brarovo.Data.ChequeSaleIdentifierCode ConvertToBrarovo(this ChequeSaleIdentifierCode task)
        {
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            return new Brarovo.Data.ChequeSaleIdentifierCode
            {
                Id = task.Id,
                Code = task.Code
            };
        }

        /// <summary>
        /// Converts a tag and then its children recursively, so the recursion depth equals the
        /// depth of the tag tree. A null ChildTags list becomes empty, and a null child stays a
        /// null entry. Example: a tag with ChildTags null converts to one with an empty list, so
        /// converting it back gives an empty list rather than the original null.
        /// </summary>
        public static FiscalTag ConvertToApi(this Brarovo.Data.FiscalTag task)
        {
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            return new FiscalTag
            {
                Code = task.Code,
                Value = task.Value,
                ChildTags = task.ChildTags?.Select(i => i == null ? null : i.ConvertToApi()).ToList() ?? new List<FiscalTag>()
            };
        }

        /// <summary>
        /// Mirror of the method above with the same normalisation: null ChildTags becomes an empty
        /// list, and null children are kept as null.
        /// </summary>
        public static Brarovo.Data.FiscalTag ConvertToBrarovo(this FiscalTag task)
        {
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            return new Brarovo.Data.FiscalTag
            {
                Code = task.Code,
                Value = task.Value,
                ChildTags = task.ChildTags?.Select(i => i == null ? null : i.ConvertToBrarovo()).ToList() ?? new List<Brarovo.Data.FiscalTag>()
            };
        }

        /// <summary>
        /// Copies the display time in milliseconds and the four corner texts. Unlike the other task
        /// converters, it passes no id or cashier details.
        /// </summary>
        public static CustomerDisplayTextTask ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.CustomerDisplayTextTask task)
        {
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            return new CustomerDisplayTextTask(task.MaxShowTimeMillis, task.TopLeft, task.TopRight, task.BottomLeft, task.BottomRight);
        }

        /// <summary>
        /// Passes the tape printing flag together with the id and cashier details. The X report,
        /// open session, print text, pay-in, pay-out, autosearch and fiscal tags converters below
        /// follow the same pattern: a null guard, then the task's own payload if it has one,
        /// followed by id, cashier name, cashier id and taxpayer id.
        /// </summary>
        public static ZReportTask ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.ZReportTask task)
        {
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            return new ZReportTask(task.PrintCashRegisterTape, task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId);
        }

        public static XReportTask ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.XReportTask task)
        {
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            return new XReportTask(task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId);
        }

        public static OpenSessionTask ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.OpenSessionTask task)
        {
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            return new OpenSessionTask(task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId);
        }

        public static PrintTextTask ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.PrintTextTask task)
        {
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            return new PrintTextTask(task.Document, task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId);
        }

        public static PayInTask ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.PayInTask task)
        {
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            return new PayInTask(task.Sum, task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId);
        }

        public static PayOutTask ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.PayOutTask task)
        {
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            return new PayOutTask(task.Sum, task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId);
        }

        public static AutosearchDeviceSettingsTask ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.AutosearchDeviceSettingsTask task)
        {
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            return new AutosearchDeviceSettingsTask(task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId);
        }

        /// <summary>
        /// The sale goes through the single-sale converter, which returns null for a null sale or a
        /// comment line. ChequeSale may therefore be null in the result instead of an exception
        /// being thrown.
        /// </summary>
        public static CheckFfd12MarkingTask ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.CheckFfd12MarkingTask task)
        {
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            return new CheckFfd12MarkingTask(task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId)
            {
                ChequeSale = task.ChequeSale.ConvertToApi()
            };
        }

        public static GetFiscalTagsTask ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.GetFiscalTagsTask task)
        {
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            return new GetFiscalTagsTask(task.FdNumber, task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId);
        }

        /// <summary>
        /// Copies the enabled flag, the idle text and the character and row counts of the display.
        /// </summary>
        public static InternalCustomerDisplaySettings ConvertToApi(this Brarovo.Data.InternalCustomerDisplaySettings task)
        {
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            return new InternalCustomerDisplaySettings(task.IsEnabled, task.IdleText, task.Chars, task.Rows);
        }

        public static IxteMex.Api.Data.Orders.IdentifierCode ConvertToApi(this Brarovo.CashServer.Services.Data.Orders.IdentifierCode task)
        {
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            return new IxteMex.Api.Data.Orders.IdentifierCode
            {
                Value = task.Value
            };
        }

        public static IxteMex.Api.Data.Orders.CodeVerificationResult ConvertToApi(this Brarovo.CashServer.Services.Data.Orders.CodeVerificationResult task)
        {
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            return new IxteMex.Api.Data.Orders.CodeVerificationResult
            {
                IsAllowed = task.IsAllowed,
                Parameters = task.Parameters,
                UserMessage = task.UserMessage
            };
        }

        /// <summary>
        /// The handler flags go through their own ConvertToApi overload; the support flag and
        /// message are copied.
        /// </summary>
        public static IxteMex.Api.Data.Orders.IdentifierCodeSupportResult ConvertToApi(this Brarovo.CashServer.Services.Data.Orders.IdentifierCodeSupportResult task)
        {
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            return new IxteMex.Api.Data.Orders.IdentifierCodeSupportResult
            {
                IsSupported = task.IsSupported,
                CodeHandlerFlags = task.CodeHandlerFlags.ConvertToApi(),
                Message = task.Message
            };
        }

        public static IxteMex.Api.Data.Orders.Ffd12FiscalVerificationResult ConvertToApi(this Brarovo.CashServer.Services.Data.Orders.Ffd12FiscalVerificationResult task)
        {
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            return new IxteMex.Api.Data.Orders.Ffd12FiscalVerificationResult
            {
                LocalValidationResult = task.LocalValidationResult,
                OnlineValidationResult = task.OnlineValidationResult
            };
        }

        /// <summary>
        /// Maps the two internal reasons: OwnInitiative becomes BY_DESCRIPTION and Warrant becomes
        /// BY_INSTRUCTION. Any other value throws ArgumentOutOfRangeException, which the correction
        /// task converter lets propagate.
        /// </summary>
        public static CorrectionReason ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.CorrectionReason type)
        {
            switch (type)
            {
                case Brarovo.CashServer.Services.Data.AgentTasks.CorrectionReason.OwnInitiative:
                    return CorrectionReason.BY_DESCRIPTION;
                case Brarovo.CashServer.Services.Data.AgentTasks.CorrectionReason.Warrant:
                    return CorrectionReason.BY_INSTRUCTION;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        /// <summary>
        /// Inverse of the pairing above, throwing ArgumentOutOfRangeException for any other value.
        /// </summary>
        public static Brarovo.CashServer.Services.Data.AgentTasks.CorrectionReason ConvertToBrarovo(this CorrectionReason type)
        {
            switch (type)
            {
                case CorrectionReason.BY_DESCRIPTION:
                    return Brarovo.CashServer.Services.Data.AgentTasks.CorrectionReason.OwnInitiative;
                case CorrectionReason.BY_INSTRUCTION:
                    return Brarovo.CashServer.Services.Data.AgentTasks.CorrectionReason.Warrant;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        /// <summary>
        /// Maps the seven transfer types one to one by identical member names. An unlisted value
        /// throws ArgumentOutOfRangeException, so a sale carrying such a value makes the whole sale
        /// conversion fail.
        /// </summary>
        public static IxteMex.Api.Data.Device.Tasks.ChequeTransferType ConvertToApi(this Brarovo.Data.ChequeSale.ChequeTransferType type)
        {
            switch (type)
            {
                case Brarovo.Data.ChequeSale.ChequeTransferType.BankPayingAgent:
                    return IxteMex.Api.Data.Device.Tasks.ChequeTransferType.BankPayingAgent;
                case Brarovo.Data.ChequeSale.ChequeTransferType.BankPayingSubagent:
                    return IxteMex.Api.Data.Device.Tasks.ChequeTransferType.BankPayingSubagent;
                case Brarovo.Data.ChequeSale.ChequeTransferType.PayingAgent:
                    return IxteMex.Api.Data.Device.Tasks.ChequeTransferType.PayingAgent;
                case Brarovo.Data.ChequeSale.ChequeTransferType.PayingSubagent:
                    return IxteMex.Api.Data.Device.Tasks.ChequeTransferType.PayingSubagent;
                case Brarovo.Data.ChequeSale.ChequeTransferType.Attorney:
                    return IxteMex.Api.Data.Device.Tasks.ChequeTransferType.Attorney;
                case Brarovo.Data.ChequeSale.ChequeTransferType.Commissioner:
                    return IxteMex.Api.Data.Device.Tasks.ChequeTransferType.Commissioner;
                case Brarovo.Data.ChequeSale.ChequeTransferType.Agent:
                    return IxteMex.Api.Data.Device.Tasks.ChequeTransferType.Agent;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        /// <summary>
        /// Inverse of the mapping above, with the same seven members and the same exception for
        /// anything else.
        /// </summary>
        public static Brarovo.Data.ChequeSale.ChequeTransferType ConvertToBrarovo(this IxteMex.Api.Data.Device.Tasks.ChequeTransferType type)
        {
            switch (type)
            {
                case IxteMex.Api.Data.Device.Tasks.ChequeTransferType.BankPayingAgent:
                    return Brarovo.Data.ChequeSale.ChequeTransferType.BankPayingAgent;
                case IxteMex.Api.Data.Device.Tasks.ChequeTransferType.BankPayingSubagent:
                    return Brarovo.Data.ChequeSale.ChequeTransferType.BankPayingSubagent;
                case IxteMex.Api.Data.Device.Tasks.ChequeTransferType.PayingAgent:
                    return Brarovo.Data.ChequeSale.ChequeTransferType.PayingAgent;
                case IxteMex.Api.Data.Device.Tasks.ChequeTransferType.PayingSubagent:
                    return Brarovo.Data.ChequeSale.ChequeTransferType.PayingSubagent;
                case IxteMex.Api.Data.Device.Tasks.ChequeTransferType.Attorney:
                    return Brarovo.Data.ChequeSale.ChequeTransferType.Attorney;
                case IxteMex.Api.Data.Device.Tasks.ChequeTransferType.Commissioner:
                    return Brarovo.Data.ChequeSale.ChequeTransferType.Commissioner;
                case IxteMex.Api.Data.Device.Tasks.ChequeTransferType.Agent:
                    return Brarovo.Data.ChequeSale.ChequeTransferType.Agent;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        /// <summary>
        /// Matches on the _Value string of the internal agent type, so matching is ordinal and
        /// case-sensitive. A null type makes type?._Value null, which matches no case, and any
        /// unlisted string does the same; both return null. Example: a value of "commissioner" in
        /// lower case gives null, and the contractor converter then substitutes COMMISSIONER.
        /// </summary>
        public static FfdAgentType? ConvertToApi(this Brarovo.Data.FfdAgentType type)
        {
            switch (type?._Value)
            {
                case "BANK_PAYMENT_AGENT":
                    return FfdAgentType.BANK_PAYMENT_AGENT;
                case "BANK_PAYMENT_SUBAGENT":
                    return FfdAgentType.BANK_PAYMENT_SUBAGENT;
                case "PAYMENT_AGENT":
                    return FfdAgentType.PAYMENT_AGENT;
                case "PAYMENT_SUBAGENT":
                    return FfdAgentType.PAYMENT_SUBAGENT;
                case "ATTORNEY":
                    return FfdAgentType.ATTORNEY;
                case "COMMISSIONER":
                    return FfdAgentType.COMMISSIONER;
                case "AGENT":
                    return FfdAgentType.AGENT;
            }

            return default;
        }

        /// <summary>
        /// Returns the internal agent type for each of the seven public members, and null for a
        /// null or unlisted value. The fallback is left to callers such as the contractor
        /// converter.
        /// </summary>
        public static Brarovo.Data.FfdAgentType ConvertToBrarovo(this FfdAgentType? type)
        {
            if (type != null)
            {
                switch (type)
                {
                    case FfdAgentType.BANK_PAYMENT_AGENT:
                        return Brarovo.Data.FfdAgentType.BANK_PAYMENT_AGENT;
                    case FfdAgentType.BANK_PAYMENT_SUBAGENT:
                        return Brarovo.Data.FfdAgentType.BANK_PAYMENT_SUBAGENT;
                    case FfdAgentType.PAYMENT_AGENT:
                        return Brarovo.Data.FfdAgentType.PAYMENT_AGENT;
                    case FfdAgentType.PAYMENT_SUBAGENT:
                        return Brarovo.Data.FfdAgentType.PAYMENT_SUBAGENT;
                    case FfdAgentType.ATTORNEY:
                        return Brarovo.Data.FfdAgentType.ATTORNEY;
                    case FfdAgentType.COMMISSIONER:
                        return Brarovo.Data.FfdAgentType.COMMISSIONER;
                    case FfdAgentType.AGENT:
                        return Brarovo.Data.FfdAgentType.AGENT;
                }
            }

            return null;
        }

        /// <summary>
        /// Uses the same string-matched approach as the agent type. The six recognised values of
        /// _Value map to their public members, while null or any other string yields null.
        /// </summary>
        public static TaxationSystem? ConvertToApi(this Brarovo.Data.TaxationSystem type)
        {
            switch (type?._Value)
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
            }

            return default;
        }

        /// <summary>
        /// Null in, null out. The cheque task converter stores this result directly, so an unset
        /// public taxation system leaves the internal one null.
        /// </summary>
        public static Brarovo.Data.TaxationSystem ConvertToBrarovo(this TaxationSystem? type)
        {
            if (type != null)
            {
                switch (type)
                {
                    case TaxationSystem.COMMON:
                        return Brarovo.Data.TaxationSystem.COMMON;
                    case TaxationSystem.SIMPLIFIED1:
                        return Brarovo.Data.TaxationSystem.SIMPLIFIED1;
                    case TaxationSystem.SIMPLIFIED2:
                        return Brarovo.Data.TaxationSystem.SIMPLIFIED2;
                    case TaxationSystem.SINGLETAXONIMPUTEDINCOME:
                        return Brarovo.Data.TaxationSystem.SINGLETAXONIMPUTEDINCOME;
                    case TaxationSystem.SINGLEAGRICULTURALTAX:
                        return Brarovo.Data.TaxationSystem.SINGLEAGRICULTURALTAX;
                    case TaxationSystem.PATENT:
                        return Brarovo.Data.TaxationSystem.PATENT;
                }
            }

            return null;
        }

        /// <summary>
        /// Matches on the text produced by ToString, so the internal and public member names must
        /// stay identical for a field to map. Any unrecognised name falls back to ErrorCode without
        /// an error, which means an unknown requested field is treated as an ErrorCode request; the
        /// reverse converter below throws instead.
        /// </summary>
        public static IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField ConvertToApi(this Brarovo.Data.CashRegisterStatusField type)
        {
            switch (type.ToString())
            {
                case "ErrorCode":
                    return IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.ErrorCode;
                case "RegisterDateTime":
                    return IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.RegisterDateTime;
                case "IsOfdConnected":
                    return IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.IsOfdConnected;
                case "SessionStatus":
                    return IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.SessionStatus;
                case "RestaurantMode":
                    return IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.RestaurantMode;
                case "OfflineMode":
                    return IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.OfflineMode;
                case "FiscalStorage":
                    return IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.FiscalStorage;
                case "ExtendedStatus":
                    return IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.ExtendedStatus;
                case "OfdResponseCode":
                    return IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.OfdResponseCode;
                case "FnResponseCode":
                    return IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.FnResponseCode;
                case "OfdBufferedDocuments":
                    return IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.OfdBufferedDocuments;
                case "OfdDocumentNumber":
                    return IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.OfdDocumentNumber;
                case "OfdFirstUnsentDocumentNumber":
                    return IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.OfdFirstUnsentDocumentNumber;
                case "OfdUrl":
                    return IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.OfdUrl;
                case "OfdOrgName":
                    return IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.OfdOrgName;
                case "OfdSalesAddress":
                    return IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.OfdSalesAddress;
                case "OfdChequeDateTime":
                    return IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.OfdChequeDateTime;
                case "OfdChequeSum":
                    return IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.OfdChequeSum;
                case "OfdTaxpayerIdNumber":
                    return IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.OfdTaxpayerIdNumber;
                case "StatusBarInfo":
                    return IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.StatusBarInfo;
                case "SerialNumber":
                    return IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.SerialNumber;
                case "SessionNumber":
                    return IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.SessionNumber;
                case "SalesSumTotal":
                    return IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.SalesSumTotal;
                case "SalesSum":
                    return IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.SalesSum;
                case "RefundsCount":
                    return IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.RefundsCount;
                case "RefundsSum":
                    return IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.RefundsSum;
                case "CancelCount":
                    return IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.CancelCount;
                case "CancelSum":
                    return IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.CancelSum;
                case "CashPaymentSum":
                    return IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.CashPaymentSum;
                case "NonCashPaymentsSum":
                    return IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.NonCashPaymentsSum;
                case "RegistrationNumber":
                    return IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.RegistrationNumber;
                case "SalesCount":
                    return IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.SalesCount;
                case "NearPaperEnd":
                    return IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.NearPaperEnd;
                case "FiscalModuleSerialNumber":
                    return IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.FiscalModuleSerialNumber;
                case "FiscalModuleActivationDate":
                    return IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.FiscalModuleActivationDate;
                case "FiscalModuleExpirationDate":
                    return IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.FiscalModuleExpirationDate;
                case "FiscalModuleHealth":
                    return IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.FiscalModuleHealth;
                default:
                    return IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.ErrorCode;
            }
        }

        /// <summary>
        /// Inverse of the name-based mapping above, but here an unlisted public field throws
        /// ArgumentOutOfRangeException rather than falling back.
        /// </summary>
        public static Brarovo.Data.CashRegisterStatusField ConvertToBrarovo(this IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField type)
        {
            switch (type)
            {
                case IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.ErrorCode:
                    return Brarovo.Data.CashRegisterStatusField.ErrorCode;
                case IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.RegisterDateTime:
                    return Brarovo.Data.CashRegisterStatusField.RegisterDateTime;
                case IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.IsOfdConnected:
                    return Brarovo.Data.CashRegisterStatusField.IsOfdConnected;
                case IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.SessionStatus:
                    return Brarovo.Data.CashRegisterStatusField.SessionStatus;
                case IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.RestaurantMode:
                    return Brarovo.Data.CashRegisterStatusField.RestaurantMode;
                case IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.OfflineMode:
                    return Brarovo.Data.CashRegisterStatusField.OfflineMode;
                case IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.FiscalStorage:
                    return Brarovo.Data.CashRegisterStatusField.FiscalStorage;
                case IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.ExtendedStatus:
                    return Brarovo.Data.CashRegisterStatusField.ExtendedStatus;
                case IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.OfdResponseCode:
                    return Brarovo.Data.CashRegisterStatusField.OfdResponseCode;
                case IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.FnResponseCode:
                    return Brarovo.Data.CashRegisterStatusField.FnResponseCode;
                case IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.OfdBufferedDocuments:
                    return Brarovo.Data.CashRegisterStatusField.OfdBufferedDocuments;
                case IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.OfdDocumentNumber:
                    return Brarovo.Data.CashRegisterStatusField.OfdDocumentNumber;
                case IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.OfdFirstUnsentDocumentNumber:
                    return Brarovo.Data.CashRegisterStatusField.OfdFirstUnsentDocumentNumber;
                case IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.OfdUrl:
                    return Brarovo.Data.CashRegisterStatusField.OfdUrl;
                case IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.OfdOrgName:
                    return Brarovo.Data.CashRegisterStatusField.OfdOrgName;
                case IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.OfdSalesAddress:
                    return Brarovo.Data.CashRegisterStatusField.OfdSalesAddress;
                case IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.OfdChequeDateTime:
                    return Brarovo.Data.CashRegisterStatusField.OfdChequeDateTime;
                case IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.OfdChequeSum:
                    return Brarovo.Data.CashRegisterStatusField.OfdChequeSum;
                case IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.OfdTaxpayerIdNumber:
                    return Brarovo.Data.CashRegisterStatusField.OfdTaxpayerIdNumber;
                case IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.StatusBarInfo:
                    return Brarovo.Data.CashRegisterStatusField.StatusBarInfo;
                case IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.SerialNumber:
                    return Brarovo.Data.CashRegisterStatusField.SerialNumber;
                case IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.SessionNumber:
                    return Brarovo.Data.CashRegisterStatusField.SessionNumber;
                case IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.SalesSumTotal:
                    return Brarovo.Data.CashRegisterStatusField.SalesSumTotal;
                case IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.SalesSum:
                    return Brarovo.Data.CashRegisterStatusField.SalesSum;
                case IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.RefundsCount:
                    return Brarovo.Data.CashRegisterStatusField.RefundsCount;
                case IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.RefundsSum:
                    return Brarovo.Data.CashRegisterStatusField.RefundsSum;
                case IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.CancelCount:
                    return Brarovo.Data.CashRegisterStatusField.CancelCount;
                case IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.CancelSum:
                    return Brarovo.Data.CashRegisterStatusField.CancelSum;
                case IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.CashPaymentSum:
                    return Brarovo.Data.CashRegisterStatusField.CashPaymentSum;
                case IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.NonCashPaymentsSum:
                    return Brarovo.Data.CashRegisterStatusField.NonCashPaymentsSum;
                case IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.RegistrationNumber:
                    return Brarovo.Data.CashRegisterStatusField.RegistrationNumber;
                case IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.SalesCount:
                    return Brarovo.Data.CashRegisterStatusField.SalesCount;
                case IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.NearPaperEnd:
                    return Brarovo.Data.CashRegisterStatusField.NearPaperEnd;
                case IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.FiscalModuleSerialNumber:
                    return Brarovo.Data.CashRegisterStatusField.FiscalModuleSerialNumber;
                case IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.FiscalModuleActivationDate:
                    return Brarovo.Data.CashRegisterStatusField.FiscalModuleActivationDate;
                case IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.FiscalModuleExpirationDate:
                    return Brarovo.Data.CashRegisterStatusField.FiscalModuleExpirationDate;
                case IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField.FiscalModuleHealth:
                    return Brarovo.Data.CashRegisterStatusField.FiscalModuleHealth;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        /// <summary>
        /// Maps the three e-invoice types by identical names and throws ArgumentOutOfRangeException
        /// for anything else; the reverse method below behaves the same way.
        /// </summary>
        public static EInvoiceType ConvertToApi(this Brarovo.CashServer.Services.Data.EInvoiceType type)
        {
            switch (type)
            {
                case Brarovo.CashServer.Services.Data.EInvoiceType.CashlessOrCredit:
                    return EInvoiceType.CashlessOrCredit;
                case Brarovo.CashServer.Services.Data.EInvoiceType.BothCashAndCashless:
                    return EInvoiceType.BothCashAndCashless;
                case Brarovo.CashServer.Services.Data.EInvoiceType.Cash:
                    return EInvoiceType.Cash;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        public static Brarovo.CashServer.Services.Data.EInvoiceType ConvertToBrarovo(this EInvoiceType type)
        {
            switch (type)
            {
                case EInvoiceType.CashlessOrCredit:
                    return Brarovo.CashServer.Services.Data.EInvoiceType.CashlessOrCredit;
                case EInvoiceType.BothCashAndCashless:
                    return Brarovo.CashServer.Services.Data.EInvoiceType.BothCashAndCashless;
                case EInvoiceType.Cash:
                    return Brarovo.CashServer.Services.Data.EInvoiceType.Cash;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        /// <summary>
        /// Maps the four fiscal module warnings by identical names. The case labels qualify the
        /// internal members from the root namespace with global::, because the unqualified
        /// FiscalModuleWarningCode in this file is the alias for the public type.
        /// </summary>
        public static FiscalModuleWarningCode ConvertToApi(this Brarovo.Data.FiscalModuleWarningCode type)
        {
            switch (type)
            {
                case global::Brarovo.Data.FiscalModuleWarningCode.ShiftLongerThan24H:
                    return FiscalModuleWarningCode.ShiftLongerThan24H;
                case global::Brarovo.Data.FiscalModuleWarningCode.BatteryAlmostDischarged:
                    return FiscalModuleWarningCode.BatteryAlmostDischarged;
                case global::Brarovo.Data.FiscalModuleWarningCode.FiscalDriveAlmostOutOfMemory:
                    return FiscalModuleWarningCode.FiscalDriveAlmostOutOfMemory;
                case global::Brarovo.Data.FiscalModuleWarningCode.FiscalDrivePhysicalErrorsSuspected:
                    return FiscalModuleWarningCode.FiscalDrivePhysicalErrorsSuspected;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        /// <summary>
        /// Inverse of the warning mapping; any other public value throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static Brarovo.Data.FiscalModuleWarningCode ConvertToBrarovo(this FiscalModuleWarningCode type)
        {
            switch (type)
            {
                case FiscalModuleWarningCode.ShiftLongerThan24H:
                    return global::Brarovo.Data.FiscalModuleWarningCode.ShiftLongerThan24H;
                case FiscalModuleWarningCode.BatteryAlmostDischarged:
                    return global::Brarovo.Data.FiscalModuleWarningCode.BatteryAlmostDischarged;
                case FiscalModuleWarningCode.FiscalDriveAlmostOutOfMemory:
                    return global::Brarovo.Data.FiscalModuleWarningCode.FiscalDriveAlmostOutOfMemory;
                case FiscalModuleWarningCode.FiscalDrivePhysicalErrorsSuspected:
                    return global::Brarovo.Data.FiscalModuleWarningCode.FiscalDrivePhysicalErrorsSuspected;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        /// <summary>
        /// Maps the three fiscal module error codes by identical names and throws
        /// ArgumentOutOfRangeException for anything else.
        /// </summary>
        public static FiscalModuleErrorCode ConvertToApi(this Brarovo.Data.FiscalModuleErrorCode type)
        {
            switch (type)
            {
                case global::Brarovo.Data.FiscalModuleErrorCode.ShiftTooLong:
                    return FiscalModuleErrorCode.ShiftTooLong;
                case global::Brarovo.Data.FiscalModuleErrorCode.CardInitializationError:
                    return FiscalModuleErrorCode.CardInitializationError;
                case global::Brarovo.Data.FiscalModuleErrorCode.CardNotInitialized:
                    return FiscalModuleErrorCode.CardNotInitialized;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        /// <summary>
        /// Inverse of the error code mapping with the same three members and the same exception for
        /// any other value.
        /// </summary>
        public static Brarovo.Data.FiscalModuleErrorCode ConvertToBrarovo(this FiscalModuleErrorCode type)
        {
            switch (type)
            {
                case FiscalModuleErrorCode.ShiftTooLong:
                    return global::Brarovo.Data.FiscalModuleErrorCode.ShiftTooLong;
                case FiscalModuleErrorCode.CardInitializationError:
                    return global::Brarovo.Data.FiscalModuleErrorCode.CardInitializationError;
                case FiscalModuleErrorCode.CardNotInitialized:
                    return global::Brarovo.Data.FiscalModuleErrorCode.CardNotInitialized;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }
    }
}
