/*
 * Translates cash-register tasks, device settings, driver parameters, results and enumerations
 * between the server's data model and the plugin model loaded through the extern alias, in both
 * directions. The class is static and keeps no state, so its methods can be called in any order.
 * Task-level converters, such as those for cheques and corrections, hand their parts to smaller
 * converters for sales, fiscal tags, contractors, marking data and enum values. Fiscal tags nest,
 * so their converters call themselves. Null handling differs by converter: many reject null, while
 * some pass null through or substitute empty lists. An unknown enum value either throws
 * ArgumentOutOfRangeException or falls back to a default such as None, null, ErrorCode or
 * COMMISSIONER.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using IxteMexApiV10::IxteMex.Api.Data.Device;
using IxteMexApiV10::IxteMex.Api.Data.Device.Results;
using IxteMexApiV10::IxteMex.Api.Data.Device.Settings;
using IxteMexApiV10::IxteMex.Api.Data.Device.Tasks;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using ApiDocument = IxteMexApiV10::IxteMex.Api.Data.Print.Document;
using DeviceSettings = IxteMexApiV10::IxteMex.Api.Data.Device.Settings.DeviceSettings;
using DeviceSetting = IxteMexApiV10::IxteMex.Api.Data.Device.Settings.DeviceSetting;
using CashServerExtensionsData = Brarovo.CashServer.Services.Data.CashRegisterChequeExtensions;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
  /// <summary>
  /// Extension methods converting between the server model and the plugin model. Methods named
  /// ConvertToApi go from server to plugin, and ConvertToBrarovo goes back. Null inputs throw
  /// ArgumentNullException unless a method documents otherwise.
  /// </summary>
  static class AgentTasksExtensions
  {
    /// <summary>
    /// Converts each status field through the single-field overload further down, keeping order and
    /// duplicates; an empty collection gives an empty list. That overload matches by name, so a
    /// server field with no plugin counterpart becomes ErrorCode rather than failing.
    /// </summary>
    public static List<CashRegisterStatusField> ConvertToApi(this IReadOnlyCollection<Brarovo.Data.CashRegisterStatusField> statusFields)
    {
      if (statusFields == null)
        throw new ArgumentNullException(nameof(statusFields));

      return statusFields.Select<Brarovo.Data.CashRegisterStatusField, CashRegisterStatusField>(ConvertToApi).ToList();
    }

    /// <summary>
    /// Builds plugin settings for one device. Only ExternalCashRegisterSettings produces the richer
    /// CashRegisterSettings; every other settings object produces a plain DeviceSettings. Both
    /// branches get their shared fields from FillApiExternalDeviceSettings. The device id comes
    /// from the caller, not from the settings object.
    /// </summary>
    public static IxteMexApiV10::IxteMex.Api.Data.Device.Settings.DeviceSettings ConvertToApi(
      this Brarovo.Data.DeviceSettings settings,
      Guid deviceId)
    {
      if (settings == null)
        throw new ArgumentNullException(nameof (settings));
      if (settings is Brarovo.Data.ExternalCashRegisterSettings registerSettings)
      {
        CashRegisterSettings apiSettings = new CashRegisterSettings();
        // CashRegisterSettings is passed where DeviceSettings is expected, so it gets the id,
        // autorun, name and external-device fields exactly as the plain branch does. The
        // register-only properties below are set on the same object afterwards.
        FillApiExternalDeviceSettings(apiSettings, registerSettings, deviceId);
        // A null Font0Width or OfdProtocolVersion stays null through the null-conditional. A
        // present value goes through the setting converter, and the result is cast to the expected
        // subclass. The server value must therefore be the matching number or custom-enum setting
        // for the cast to succeed.
        apiSettings.Font0Width = (DeviceNumberSetting) registerSettings.Font0Width?.ConvertToApi();
        apiSettings.OfdProtocolVersion = (DeviceCustomEnumSetting) registerSettings.OfdProtocolVersion?.ConvertToApi();
        // Each server payment item becomes a plugin payment type that carries only its id and
        // name, in source order.
        apiSettings.FiscalRegisterPaymentTypes = registerSettings.FiscalRegisterPaymentItems.Select(delegate (Brarovo.Data.FiscalRegisterPaymentItem paymentItem)
        {
          return new FiscalRegisterPaymentType()
          {
            Id = paymentItem.PaymentId,
            Name = paymentItem.PaymentName
          };
        }).ToList<FiscalRegisterPaymentType>();
        // Tax items pass id, taxable flag, calculated flag, percent and name positionally, so this
        // argument order must match the plugin constructor's parameter order.
        apiSettings.FiscalRegisterTaxItems = registerSettings.FiscalRegisterTaxItems.Select((taxItem => new FiscalRegisterTaxItem(taxItem.TaxId, taxItem.IsTaxable, taxItem.IsCalculated, taxItem.TaxPercent, taxItem.TaxName))).ToList<FiscalRegisterTaxItem>();
        return apiSettings;
      }
      // Every settings object that is not a cash-register one ends here, including plain external
      // devices.
      DeviceSettings apiDeviceSettings = new DeviceSettings();
      FillApiExternalDeviceSettings(apiDeviceSettings, settings, deviceId);
      return apiDeviceSettings;
    }

    /// <summary>
    /// Copies the fields every device has, then adds the factory code, description and setting
    /// list, but only when the source is ExternalDeviceSettings. For any other source those
    /// extended fields keep whatever the new object already holds.
    /// </summary>
    private static void FillApiExternalDeviceSettings(
      DeviceSettings apiSettings,
      Brarovo.Data.DeviceSettings settings,
      Guid deviceId)
    {
      if (apiSettings == null)
        throw new ArgumentNullException(nameof (apiSettings));
      if (settings == null)
        throw new ArgumentNullException(nameof (settings));
      // The device id is always set, wrapped in a nullable, even for settings of the base type.
      apiSettings.DeviceId = new Guid?(deviceId);
      apiSettings.Autorun = settings.Autorun;
      apiSettings.FriendlyName = settings.FriendlyName;
      // The pattern both tests the type and binds the variable. Non-external settings return here
      // with only id, autorun and name filled.
      if (!(settings is Brarovo.Data.ExternalDeviceSettings deviceSettings))
        return;
      // Null factory code and description become empty strings, so the plugin side sees empty text
      // instead of null for these two fields.
      apiSettings.FactoryCode = deviceSettings.FactoryCode ?? string.Empty;
      apiSettings.Description = deviceSettings.Description ?? string.Empty;
      // Settings are converted in order. A setting of a subclass the converter does not recognise
      // yields a null entry rather than being dropped, so the list length matches the source.
      apiSettings.Settings = deviceSettings.Settings.Select(new Func<Brarovo.Data.ExternalDeviceSetting, DeviceSetting>(AgentTasksExtensions.ConvertToApi)).ToList<DeviceSetting>();
    }

    /// <summary>
    /// Picks the plugin setting class by testing the runtime type in a fixed order: boolean, custom
    /// enum, number, then string; the first match wins. A setting that is none of these returns
    /// null instead of throwing, and the list-building callers keep that null.
    /// </summary>
    internal static DeviceSetting ConvertToApi(this Brarovo.Data.ExternalDeviceSetting setting)
    {
      if (setting == null)
        throw new ArgumentNullException(nameof (setting));
      if (setting is Brarovo.Data.ExternalDeviceBooleanSetting deviceBooleanSetting)
        return new DeviceBooleanSetting()
        {
            Name = deviceBooleanSetting.Name,
            Value = deviceBooleanSetting.Value,
            Label = deviceBooleanSetting.Label
        };
      // Enum values are copied one by one with name, label and default flag, keeping source order.
      if (setting is Brarovo.Data.ExternalDeviceCustomEnumSetting customEnumSetting)
        return new DeviceCustomEnumSetting()
        {
            Name = customEnumSetting.Name,
            Label = customEnumSetting.Label,
            IsList = customEnumSetting.IsList,
            Values = customEnumSetting.Values.Select<Brarovo.Data.ExternalDeviceCustomEnumSettingValue, DeviceCustomEnumSettingValue>(s => new DeviceCustomEnumSettingValue()
            {
                Name = s.Name,
                Label = s.Label,
                IsDefault = s.IsDefault
            }).ToList<DeviceCustomEnumSettingValue>()
        };
      // Value, MinValue and MaxValue are copied as they are. No check is made here that the value
      // lies between the bounds.
      if (setting is Brarovo.Data.ExternalDeviceNumberSetting deviceNumberSetting)
        return new DeviceNumberSetting()
        {
            Name = deviceNumberSetting.Name,
            Label = deviceNumberSetting.Label,
            Value = deviceNumberSetting.Value,
            MaxValue = deviceNumberSetting.MaxValue,
            MinValue = deviceNumberSetting.MinValue,
            SettingKind = deviceNumberSetting.SettingKind.ConvertToApi()
        };
      // String settings are the last candidate. AllowedValues is always a fresh empty list, so no
      // allowed-value restriction crosses over from the server side.
      return !(setting is Brarovo.Data.ExternalDeviceStringSetting deviceStringSetting) ? null : (DeviceSetting) new DeviceStringSetting()
      {
        Name = deviceStringSetting.Name,
        Label = deviceStringSetting.Label,
        Value = deviceStringSetting.Value,
        MaxLength = deviceStringSetting.MaxLength,
        AllowedValues = new List<string>()
      };
    }

    /// <summary>
    /// Builds the plugin contractor from name, taxpayer id and phone number. An agent type that is
    /// null or not one of the known names maps to null, and COMMISSIONER replaces it, so the plugin
    /// contractor always has an agent type.
    /// </summary>
    internal static IxteMexApiV10::IxteMex.Api.Data.Device.Tasks.Contractor ConvertToApi(
      this Brarovo.Common.Contractor task)
    {
      if (task == null)
        throw new ArgumentNullException(nameof (task));
      return new IxteMexApiV10::IxteMex.Api.Data.Device.Tasks.Contractor(task.Name, task.TaxpayerId, task.PhoneNumber, task.FfdAgentType.ConvertToApi() ?? FfdAgentType.COMMISSIONER);
    }

    /// <summary>
    /// Field-for-field copy of the marking data. The arguments are positional, so marking code,
    /// status, fractional flag, numerator, denominator and unit must line up with the plugin
    /// constructor. The reverse converter uses the same order.
    /// </summary>
    internal static IxteMexApiV10::IxteMex.Api.Data.Device.Tasks.Ffd12ChequeSaleData ConvertToApi(
      this Brarovo.Data.Ffd12ChequeSaleData task)
    {
      if (task == null)
        throw new ArgumentNullException(nameof (task));
      return new IxteMexApiV10::IxteMex.Api.Data.Device.Tasks.Ffd12ChequeSaleData(task.MarkingCode, task.Status, task.IsFractionalAmount, task.AmountNumerator, task.AmountDenominator, task.Unit);
    }

    /// <summary>
    /// Only Unit is carried over.
    /// </summary>
    internal static IxteMexApiV10::IxteMex.Api.Data.Device.Tasks.KzChequeSaleData ConvertToApi(
      this Brarovo.Data.KzChequeSaleData source)
    {
      if (source == null)
        throw new ArgumentNullException(nameof (source));
      return new IxteMexApiV10::IxteMex.Api.Data.Device.Tasks.KzChequeSaleData(source.Unit);
    }

    /// <summary>
    /// Null marking codes become an empty list. A non-null list is copied with ToList, so the
    /// plugin object gets its own list instance and not the server's.
    /// </summary>
    internal static IxteMexApiV10::IxteMex.Api.Data.Device.Tasks.UkraineChequeSaleData ConvertToApi(
      this Brarovo.Data.UkraineChequeSaleData source)
    {
      if (source == null)
        throw new ArgumentNullException(nameof (source));
      return new IxteMexApiV10::IxteMex.Api.Data.Device.Tasks.UkraineChequeSaleData((source.MarkingCodes ?? new List<string>()).ToList<string>(), source.ContainerBarcode);
    }

    /// <summary>
    /// Only FiscalCode is carried over.
    /// </summary>
    internal static IxteMexApiV10::IxteMex.Api.Data.Device.Tasks.UzChequeSaleData ConvertToApi(
      this Brarovo.Common.UzChequeSaleData source)
    {
      if (source == null)
        throw new ArgumentNullException(nameof (source));
      return new IxteMexApiV10::IxteMex.Api.Data.Device.Tasks.UzChequeSaleData(source.FiscalCode);
    }

    /// <summary>
    /// Each XML element is passed as-is, as the markup of a document of the plugin object; on the
    /// way back only each document's markup is kept.
    /// </summary>
    public static IxteMexApiV10::IxteMex.Api.Data.Device.CashRegisterChequeExtensions ConvertToApi(
      this CashServerExtensionsData extensions)
    {
      // A null argument reaches the throw expression in the false branch of the conditional. Each
      // markup element becomes its own ApiDocument, in the original order. The past order id and
      // number pass through unchanged.
      return extensions != null ? new IxteMexApiV10::IxteMex.Api.Data.Device.CashRegisterChequeExtensions(extensions.BeforeCheque.Select(markup => new ApiDocument { Markup = markup }).ToList(), extensions.AfterCheque.Select(markup => new ApiDocument { Markup = markup }).ToList(), extensions.PastOrderId, extensions.PastOrderNumber) : throw new ArgumentNullException(nameof(extensions));
    }

    /// <summary>
    /// Reverse of the method above. Select returns deferred sequences of each document's Markup,
    /// and these are handed to the server constructor without being turned into lists here.
    /// </summary>
    public static Brarovo.CashServer.Services.Data.CashRegisterChequeExtensions ConvertToBrarovo(
      this IxteMexApiV10::IxteMex.Api.Data.Device.CashRegisterChequeExtensions chequeExtensions)
    {
      return new Brarovo.CashServer.Services.Data.CashRegisterChequeExtensions(chequeExtensions.BeforeCheque.Select<ApiDocument, XElement>(d => d.Markup), chequeExtensions.AfterCheque.Select<ApiDocument, XElement>(d => d.Markup), chequeExtensions.PastOrderId, chequeExtensions.PastOrderNumber);
    }

    /// <summary>
    /// Maps the four server cheque document types to their plugin counterparts. Any other value
    /// returns null instead of throwing. The correction converter reads Value on this result, so
    /// there only these four types are accepted.
    /// </summary>
    public static FfdDocumentType? ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.FfdDocumentType type)
    {
      switch (type)
      {
        case Brarovo.CashServer.Services.Data.AgentTasks.FfdDocumentType.Sale:
          return new FfdDocumentType?(FfdDocumentType.SellCheque);
        case Brarovo.CashServer.Services.Data.AgentTasks.FfdDocumentType.SaleRefund:
          return new FfdDocumentType?(FfdDocumentType.ReturnOfSellCheque);
        case Brarovo.CashServer.Services.Data.AgentTasks.FfdDocumentType.Buy:
          return new FfdDocumentType?(FfdDocumentType.BuyCheque);
        case Brarovo.CashServer.Services.Data.AgentTasks.FfdDocumentType.BuyRefund:
          return new FfdDocumentType?(FfdDocumentType.ReturnOfBuyCheque);
        default:
          return new FfdDocumentType?();
      }
    }

    /// <summary>
    /// Maps the plugin document type back to the server type. When the type is null or not one of
    /// the four known values, the result is derived from the cheque task's flags instead. Example:
    /// a null type with IsRefund true and IsBuy true gives BuyRefund, and with both flags false it
    /// gives Sale. The task is read only in that fallback.
    /// </summary>
    public static Brarovo.CashServer.Services.Data.AgentTasks.FfdDocumentType ConvertToBrarovo(
      this FfdDocumentType? type,
      ChequeTask task)
    {
      Brarovo.CashServer.Services.Data.AgentTasks.FfdDocumentType brarovo;
      // Switching on a nullable enum: the case labels match only non-null values, so null always
      // reaches default.
      switch (type)
      {
        case FfdDocumentType.SellCheque:
          brarovo = Brarovo.CashServer.Services.Data.AgentTasks.FfdDocumentType.Sale;
          break;
        case FfdDocumentType.ReturnOfSellCheque:
          brarovo = Brarovo.CashServer.Services.Data.AgentTasks.FfdDocumentType.SaleRefund;
          break;
        case FfdDocumentType.BuyCheque:
          brarovo = Brarovo.CashServer.Services.Data.AgentTasks.FfdDocumentType.Buy;
          break;
        case FfdDocumentType.ReturnOfBuyCheque:
          brarovo = Brarovo.CashServer.Services.Data.AgentTasks.FfdDocumentType.BuyRefund;
          break;
        default:
          // IsRefund picks the outer branch and IsBuy the inner one, which covers all four
          // combinations of the two flags.
          brarovo = task.IsRefund
            ? (task.IsBuy ? Brarovo.CashServer.Services.Data.AgentTasks.FfdDocumentType.BuyRefund : Brarovo.CashServer.Services.Data.AgentTasks.FfdDocumentType.SaleRefund)
            : (task.IsBuy ? Brarovo.CashServer.Services.Data.AgentTasks.FfdDocumentType.Buy : Brarovo.CashServer.Services.Data.AgentTasks.FfdDocumentType.Sale);
          break;
      }
      return brarovo;
    }

    /// <summary>
    /// Maps long-running operation types to plugin operation kinds. Several pairs have different
    /// names, for example BILL to BillTask, SEND_PLU to UploadPlu and CHECK_FISCAL_MARKING to
    /// CheckFfd12Marking. An unlisted value falls back to None rather than throwing, and after that
    /// it cannot be told apart from an explicit None.
    /// </summary>
    public static OperationKind ConvertToApi(this Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType operationType)
    {
      switch (operationType)
      {
        case Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.GetOfdDocumentsCount:
          return OperationKind.GetOfdDocumentsCount;
        case Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.BILL:
          return OperationKind.BillTask;
        case Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.CONFIGURE_DEVICE_SETTINGS:
          return OperationKind.ConfigureDeviceSettings;
        case Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.X_REPORT:
          return OperationKind.XReport;
        case Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.ZReport:
          return OperationKind.ZReport;
        case Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.DIRECT_IO_COMMAND:
          return OperationKind.DirectIo;
        case Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.GET_REGISTER_STATUS:
          return OperationKind.GetCashRegisterStatus;
        case Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.PRINT_TEXT:
          return OperationKind.PrintText;
        case Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.PayIn:
          return OperationKind.PayIn;
        case Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.PayOut:
          return OperationKind.PayOut;
        case Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.OpenSession:
          return OperationKind.OpenSession;
        case Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.AUTOSEARCH_SETTINGS:
          return OperationKind.AutoSearchDeviceSettings;
        case Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.Correction:
          return OperationKind.Ffd10CorrectionTask;
        case Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.ReplenishFiscalStorage:
          return OperationKind.ReplenishFiscalStorage;
        case Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.ChangeOperationModeTask:
          return OperationKind.ChangeOperationModeTask;
        case Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.BuyBillTask:
          return OperationKind.BuyBillTask;
        case Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.None:
          return OperationKind.None;
        case Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.GetAutonomousOfflineMode:
          return OperationKind.GetAutonomousOfflineMode;
        case Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.ActivateServiceMode:
          return OperationKind.ActivateServiceMode;
        case Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.CUSTOMER_DISPLAY_TEXT:
          return OperationKind.CustomerDisplayText;
        case Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.GET_FISCAL_TAGS:
          return OperationKind.GetFiscalTags;
        case Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.SEND_PLU:
          return OperationKind.UploadPlu;
        case Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.GET_PLU_SEND_STATUS:
          return OperationKind.CheckPluStatus;
        case Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.CHECK_FISCAL_MARKING:
          return OperationKind.CheckFfd12Marking;
        case Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.GetCashDriverInfo:
          return OperationKind.GetCashDriverInfo;
        default:
          return OperationKind.None;
      }
    }

    /// <summary>
    /// Inverse of the mapping above, pair for pair, so each listed kind converts back to the type
    /// it came from; an unlisted kind becomes None. A new operation must be added to both switches
    /// to survive a round trip.
    /// </summary>
    public static Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType ConvertToBrarovo(this OperationKind operationKind)
    {
      switch (operationKind)
      {
        case OperationKind.GetOfdDocumentsCount:
          return Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.GetOfdDocumentsCount;
        case OperationKind.BillTask:
          return Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.BILL;
        case OperationKind.ConfigureDeviceSettings:
          return Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.CONFIGURE_DEVICE_SETTINGS;
        case OperationKind.XReport:
          return Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.X_REPORT;
        case OperationKind.ZReport:
          return Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.ZReport;
        case OperationKind.DirectIo:
          return Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.DIRECT_IO_COMMAND;
        case OperationKind.GetCashRegisterStatus:
          return Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.GET_REGISTER_STATUS;
        case OperationKind.PrintText:
          return Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.PRINT_TEXT;
        case OperationKind.PayIn:
          return Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.PayIn;
        case OperationKind.PayOut:
          return Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.PayOut;
        case OperationKind.OpenSession:
          return Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.OpenSession;
        case OperationKind.AutoSearchDeviceSettings:
          return Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.AUTOSEARCH_SETTINGS;
        case OperationKind.Ffd10CorrectionTask:
          return Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.Correction;
        case OperationKind.ReplenishFiscalStorage:
          return Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.ReplenishFiscalStorage;
        case OperationKind.ChangeOperationModeTask:
          return Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.ChangeOperationModeTask;
        case OperationKind.BuyBillTask:
          return Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.BuyBillTask;
        case OperationKind.None:
          return Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.None;
        case OperationKind.GetAutonomousOfflineMode:
          return Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.GetAutonomousOfflineMode;
        case OperationKind.ActivateServiceMode:
          return Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.ActivateServiceMode;
        case OperationKind.CustomerDisplayText:
          return Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.CUSTOMER_DISPLAY_TEXT;
        case OperationKind.GetFiscalTags:
          return Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.GET_FISCAL_TAGS;
        case OperationKind.UploadPlu:
          return Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.SEND_PLU;
        case OperationKind.CheckPluStatus:
          return Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.GET_PLU_SEND_STATUS;
        case OperationKind.CheckFfd12Marking:
          return Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.CHECK_FISCAL_MARKING;
        case OperationKind.GetCashDriverInfo:
          return Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.GetCashDriverInfo;
        default:
          return Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.None;
      }
    }

    /// <summary>
    /// Returns null both for a null sale and for a comment line, and the list overload below drops
    /// these nulls. Core values go through the constructor and the optional fields are set
    /// afterwards. Nested objects use null-conditional calls, so an absent contractor, country data
    /// or measuring unit stays null.
    /// </summary>
    public static ChequeSale ConvertToApi(this Brarovo.Data.ChequeSale sale)
    {
      if (sale == null || sale.IsComment)
        return null;
      // The transfer-type converter throws ArgumentOutOfRangeException for an unknown value, so
      // such a sale fails the whole conversion instead of being skipped.
      ChequeSale chequeSale = new ChequeSale(sale.Name, sale.Code, sale.Price, sale.Amount, sale.GuestName, sale.Section, sale.Nds, sale.DiscountSum, sale.IncreaseSum, sale.Sum, sale.TaxId, sale.TransferType.ConvertToApi());
      chequeSale.IsTaxable = sale.IsTaxable;
      chequeSale.Comment = sale.Comment;
      chequeSale.CommodityCode = sale.CommodityCode;
      chequeSale.CommodityMark = sale.CommodityMark;
      chequeSale.Discount = sale.Discount;
      chequeSale.Increase = sale.Increase;
      chequeSale.ItemCategory = sale.ItemCategory;
      chequeSale.Contractor = sale.Contractor?.ConvertToApi();
      chequeSale.GtinCode = sale.GtinCode;
      chequeSale.ProductId = sale.ProductId;
      chequeSale.TaricCode = sale.TaricCode;
      chequeSale.Ffd12 = sale.Ffd12?.ConvertToApi();
      chequeSale.KzChequeSaleData = sale.KzChequeSaleData?.ConvertToApi();
      chequeSale.UkraineChequeSaleData = sale.UkraineChequeSaleData?.ConvertToApi();
      chequeSale.UzChequeSaleData = sale.UzChequeSaleData?.ConvertToApi();
      chequeSale.IsCalculated = sale.IsCalculated;
      chequeSale.IsSplitVat = sale.IsSplitVat;
      chequeSale.MeasuringUnit = sale.MeasuringUnit?.ConvertToApi();
      // The list converter already returns null for null fiscal tags, so no null-conditional is
      // needed here. A null entry inside the list throws in the single-tag converter.
      chequeSale.FiscalTags = sale.FiscalTags.ConvertToApi();
      // Stays null when absent, unlike the reverse conversion, which substitutes an empty list.
      chequeSale.OrderItemIds = sale.OrderItemIds?.ToList<Guid>();
      return chequeSale;
    }

    /// <summary>
    /// Converts in order, and Where then removes the nulls produced by comment lines and null
    /// entries. Example: a product, a comment and another product give a two-element list. sales
    /// itself must not be null.
    /// </summary>
    public static List<ChequeSale> ConvertToApi(this List<Brarovo.Data.ChequeSale> sales)
    {
      return sales.Select<Brarovo.Data.ChequeSale, ChequeSale>(ConvertToApi).Where<ChequeSale>(sale => sale != null).ToList<ChequeSale>();
    }

    public static List<Brarovo.Data.ChequeSale> ConvertToBrarovo(this List<ChequeSale> sales)
    {
      // A null input list gives an empty list, never null. Unlike the reverse direction, entries
      // are not filtered, so a null entry reaches ConvertToBrarovo for a single sale and throws
      // ArgumentNullException.
      List<Brarovo.Data.ChequeSale> brarovoSales = sales?.Select<ChequeSale, Brarovo.Data.ChequeSale>(ConvertToBrarovo).ToList<Brarovo.Data.ChequeSale>();
      return brarovoSales ?? new List<Brarovo.Data.ChequeSale>();
    }

    /// <summary>
    /// Null in, null out. Otherwise each tag converts recursively through the single-tag overload,
    /// which throws on a null entry.
    /// </summary>
    public static List<FiscalTag> ConvertToApi(this List<Brarovo.Data.FiscalTag> fiscalTags)
    {
      return fiscalTags == null ? null : (fiscalTags.Select<Brarovo.Data.FiscalTag, FiscalTag>(new Func<Brarovo.Data.FiscalTag, FiscalTag>(AgentTasksExtensions.ConvertToApi))).ToList<FiscalTag>();
    }

    /// <summary>
    /// Same contract in the server direction: a null list gives null, and a null entry throws.
    /// </summary>
    public static List<Brarovo.Data.FiscalTag> ConvertToBrarovo(this List<FiscalTag> fiscalTags)
    {
      return fiscalTags == null ? null : (fiscalTags.Select<FiscalTag, Brarovo.Data.FiscalTag>(new Func<FiscalTag, Brarovo.Data.FiscalTag>(AgentTasksExtensions.ConvertToBrarovo))).ToList<Brarovo.Data.FiscalTag>();
    }

    /// <summary>
    /// Builds the server cheque task from the plugin one for the given device. Scalar fields go
    /// through the constructor and initializer, then the sales, payment and prepayment lists are
    /// appended to the collections the new task exposes. A missing id gets a fresh Guid, so two
    /// conversions of the same id-less task produce different ids.
    /// </summary>
    public static Brarovo.Data.ChequeTask ConvertToBrarovo(this IxteMexApiV10::IxteMex.Api.Data.Device.Tasks.ChequeTask task, Guid deviceId)
    {
      if (task == null)
        throw new ArgumentNullException(nameof (task));
      // Cash payments are converted to the same ChequeCardPayment type as card payments; only the
      // list they go into keeps them apart. A null payment list leaves that list empty.
      List<Brarovo.Data.ChequeCardPayment> cashPayments = new List<Brarovo.Data.ChequeCardPayment>();
      if (task.CashPayments != null)
        cashPayments.AddRange(task.CashPayments.Select<ChequePayment, Brarovo.Data.ChequeCardPayment>(el => new Brarovo.Data.ChequeCardPayment(el.Name, el.Sum, el.Comment)
        {
          PaymentRegisterId = el.PaymentRegisterId,
          IsDefaultNonCash = el.IsDefaultNonCash
        }));
      List<Brarovo.Data.ChequeCardPayment> cardPayments = new List<Brarovo.Data.ChequeCardPayment>();
      if (task.CardPayments != null)
        cardPayments.AddRange(task.CardPayments.Select<ChequePayment, Brarovo.Data.ChequeCardPayment>(el => new Brarovo.Data.ChequeCardPayment(el.Name, el.Sum, el.Comment)
        {
          PaymentRegisterId = el.PaymentRegisterId,
          IsDefaultNonCash = el.IsDefaultNonCash
        }));
      // Sales are converted before the task is built. A null Sales list gives no sales, but a null
      // entry inside it throws.
      List<Brarovo.Data.ChequeSale> brarovoData1 = task.Sales.ConvertToBrarovo();
      // The third constructor argument is null. Refund, cancellation and cash payment go to the
      // constructor and again through the initializer, and Storno also takes IsRefund. A missing
      // cashier id becomes Guid.Empty, IsPrepay is true when at least one prepayment id exists,
      // and the text before and after the cheque is stored through ToString. DocumentType passes
      // the plugin task so its flags can decide a missing type. OperationKind is stored as the
      // integer value of the server operation type.
      Brarovo.Data.ChequeTask chequeTask = new Brarovo.Data.ChequeTask(task.Id ?? Guid.NewGuid(), deviceId, null, task.IsRefund, task.IsCancellation, task.CashPayment, task.OrderId)
      {
        CashPayment = task.CashPayment,
        SettlementAddress = task.SettlementAddress,
        SettlementPlace = task.SettlementPlace,
        Storno = task.IsRefund,
        IsCancellation = task.IsCancellation,
        CancellingSaleNumber = task.CancellingSaleNumber,
        Discount = task.DiscountPercent,
        Increase = task.IncreasePercent,
        ResultSum = task.ResultSum,
        DiscountSum = task.DiscountSum,
        IncreaseSum = task.IncreaseSum,
        OrderNum = task.OrderNum,
        TableNum = task.TableNum,
        PrintNds = task.PrintVat,
        PrintArticle = task.PrintArticle,
        TextAfterChequeString = task.TextAfterCheque.ToString(),
        TextBeforeChequeString = task.TextBeforeCheque.ToString(),
        CashierName = task.CashierName,
        CashierId = task.CashierId ?? Guid.Empty,
        CashierTaxpayerId = task.CashierTaxpayerId,
        IsPrepay = (task.PrepaymentIds.Count > 0),
        PrepaymentSum = task.PrepaymentSum,
        RoundSum = task.RoundSum,
        BillNumber = task.BillNumber,
        OperationTime = task.OperationTime,
        IsOfdElectronicChequeOnly = task.IsOfdElectronicChequeOnly,
        OfdPhoneNumber = task.OfdPhoneNumber,
        OfdEmail = task.OfdEmail,
        IsInternetPayment = task.IsInternetPayment,
        TaxationSystem = task.TaxationSystem.ConvertToBrarovo(),
        AdditionalChequeAttribute = task.AdditionalChequeAttribute,
        DocumentType = task.DocumentType.ConvertToBrarovo(task),
        OperationKind = (int) task.OperationKind.ConvertToBrarovo()
      };
      // Each converted list goes into its own collection. PrepaymentIds must be non-null, because
      // it was counted above and is appended here.
      chequeTask.Sales.AddRange(brarovoData1);
      chequeTask.CashPayments.AddRange(cashPayments);
      chequeTask.CardPayments.AddRange(cardPayments);
      chequeTask.PrepaymentIds.AddRange(task.PrepaymentIds);
      return chequeTask;
    }

    /// <summary>
    /// Reverse of the contractor conversion. AgentType is cast to the nullable plugin enum so the
    /// nullable overload applies. A null or unmapped type becomes COMMISSIONER. The method is
    /// private, so it is reached only through the sale conversion.
    /// </summary>
    private static Brarovo.Common.Contractor ConvertToBrarovo(
      this IxteMexApiV10::IxteMex.Api.Data.Device.Tasks.Contractor task)
    {
      if (task == null)
        throw new ArgumentNullException(nameof (task));
      return new Brarovo.Common.Contractor(task.Name, task.TaxpayerId, task.PhoneNumber, ((FfdAgentType?) task.AgentType).ConvertToBrarovo() ?? Brarovo.Data.FfdAgentType.COMMISSIONER);
    }

    /// <summary>
    /// Positional copy in the same order as the forward conversion, so a round trip keeps every
    /// field in place.
    /// </summary>
    internal static Brarovo.Data.Ffd12ChequeSaleData ConvertToBrarovo(
      this IxteMexApiV10::IxteMex.Api.Data.Device.Tasks.Ffd12ChequeSaleData ffd12)
    {
      if (ffd12 == null)
        throw new ArgumentNullException(nameof (ffd12));
      return new Brarovo.Data.Ffd12ChequeSaleData(ffd12.MarkingCode, ffd12.Status, ffd12.IsFractionalAmount, ffd12.AmountNumerator, ffd12.AmountDenominator, ffd12.Unit);
    }

    /// <summary>
    /// Only Unit is carried back.
    /// </summary>
    internal static Brarovo.Data.KzChequeSaleData ConvertToBrarovo(
      this IxteMexApiV10::IxteMex.Api.Data.Device.Tasks.KzChequeSaleData source)
    {
      if (source == null)
        throw new ArgumentNullException(nameof (source));
      return new Brarovo.Data.KzChequeSaleData(source.Unit);
    }

    /// <summary>
    /// As in the forward direction, null marking codes become an empty list and the list is always
    /// copied.
    /// </summary>
    internal static Brarovo.Data.UkraineChequeSaleData ConvertToBrarovo(
      this IxteMexApiV10::IxteMex.Api.Data.Device.Tasks.UkraineChequeSaleData source)
    {
      if (source == null)
        throw new ArgumentNullException(nameof (source));
      return new Brarovo.Data.UkraineChequeSaleData((source.MarkingCodes ?? new List<string>()).ToList<string>(), source.ContainerBarcode);
    }

    /// <summary>
    /// Only FiscalCode is carried back.
    /// </summary>
    internal static Brarovo.Common.UzChequeSaleData ConvertToBrarovo(
      this IxteMexApiV10::IxteMex.Api.Data.Device.Tasks.UzChequeSaleData source)
    {
      if (source == null)
        throw new ArgumentNullException(nameof (source));
      return new Brarovo.Common.UzChequeSaleData(source.FiscalCode);
    }

    /// <summary>
    /// Copies the task id and cashier identity into the constructor. The requested status fields go
    /// through the collection converter, which throws when StatusFields is null and turns unknown
    /// field names into ErrorCode.
    /// </summary>
    internal static GetCashRegisterStatusTask ConvertToApi(
      this Brarovo.CashServer.Services.Data.AgentTasks.GetCashRegisterStatusTask task)
    {
      if (task == null)
        throw new ArgumentNullException(nameof (task));
      return new GetCashRegisterStatusTask(task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId)
      {
        StatusFields = task.StatusFields.ConvertToApi()
      };
    }

    /// <summary>
    /// Each setting goes through the setting converter, so a setting of an unrecognised subclass
    /// becomes a null entry in the plugin list. The task id and cashier identity are copied.
    /// </summary>
    internal static ConfigureDeviceSettingsTask ConvertToApi(
      this Brarovo.CashServer.Services.Data.AgentTasks.ConfigureDeviceSettingsTask task)
    {
      if (task == null)
        throw new ArgumentNullException(nameof (task));
      return new ConfigureDeviceSettingsTask(task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId)
      {
        Settings = task.Settings.Select<Brarovo.Data.ExternalDeviceSetting, DeviceSetting>(s => s.ConvertToApi()).ToList<DeviceSetting>()
      };
    }

    /// <summary>
    /// Turns the name/value parameter list into a dictionary keyed by name. Two parameters with the
    /// same name make ToDictionary throw ArgumentException. A null parameter list gives a null
    /// dictionary rather than an empty one.
    /// </summary>
    public static DirectIoTask ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.DirectIoTask task)
    {
      if (task == null)
        throw new ArgumentNullException(nameof (task));
      string commandCode = task.CommandCode;
      Dictionary<string, string> commandParameters = task.Parameters?.ToDictionary(item => item.Name, item => item.Value);
      return new DirectIoTask(commandCode, commandParameters, task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId);
    }

    /// <summary>
    /// Dictionary entries become parameter objects in the dictionary's enumeration order. A null
    /// dictionary leaves Parameters null, and a missing cashier id is stored as Guid.Empty.
    /// </summary>
    public static Brarovo.CashServer.Services.Data.FrontAgentMessages.DirectIoTask ConvertToBrarovo(
      this DirectIoTask task,
      Guid deviceId)
    {
      if (task == null)
        throw new ArgumentNullException(nameof (task));
      // The server task gets no user object. Only the cashier fields identify who ran it. The
      // command carries the code and its parameters as name/value pairs.
      return new Brarovo.CashServer.Services.Data.FrontAgentMessages.DirectIoTask(deviceId, null,
        new Brarovo.Data.CommandExecute(task.CommandCode) { Parameters = task.Parameters?.Select(item => new Brarovo.Data.ParameterExecute(item.Key, item.Value)).ToList() })
      {
        CashierName = task.CashierName,
        CashierId = task.CashierId ?? Guid.Empty,
        CashierTaxpayerId = task.CashierTaxpayerId
      };
    }

    /// <summary>
    /// The plugin sale goes through the same sale converter that cheque tasks use, so the same
    /// rules for fiscal tags, codes and nested data apply. A missing cashier id becomes Guid.Empty.
    /// </summary>
    public static Brarovo.CashServer.Services.Data.FrontAgentMessages.CheckFfd12MarkingTask ConvertToBrarovo(
      this IxteMexApiV10::IxteMex.Api.Data.Device.Tasks.CheckFfd12MarkingTask task,
      Guid deviceId)
    {
      if (task == null)
        throw new ArgumentNullException(nameof (task));
      // The sale must be present, because ConvertToBrarovo for a sale throws on null.
      return new Brarovo.CashServer.Services.Data.FrontAgentMessages.CheckFfd12MarkingTask(deviceId, null, task.ChequeSale.ConvertToBrarovo())
      {
        CashierName = task.CashierName,
        CashierId = task.CashierId ?? Guid.Empty,
        CashierTaxpayerId = task.CashierTaxpayerId
      };
    }

    /// <summary>
    /// Chooses the plugin parameter class from the runtime interface. Cash-register driver
    /// parameters also carry the capability flags; plain printer parameters do not. Page, font,
    /// margin and print-capability fields are then copied onto whichever object was created.
    /// </summary>
    public static PrinterDriverParameters ConvertToApi(
      this Brarovo.CashServer.Services.Data.Device.IPrinterDriverParameters parameters)
    {
      PrinterDriverParameters printerDriverParameters;
      // The negated pattern binds registerDriverParameters only for the else branch, where the
      // cash-register interface matched.
      if (!(parameters is Brarovo.CashServer.Services.Data.Device.ICashRegisterDriverParameters registerDriverParameters))
      {
        printerDriverParameters = new PrinterDriverParameters();
      }
      else
      {
        printerDriverParameters = new CashRegisterDriverParameters()
        {
            CanPrintText = registerDriverParameters.CanPrintText,
            ZeroCashOnClose = registerDriverParameters.ZeroCashOnClose,
            IsCancellationSupported = registerDriverParameters.IsCancellationSupported,
            IsBillTaskSupported = registerDriverParameters.IsBillTaskSupported,
            NeedToCheckBillNumber = registerDriverParameters.NeedToCheckBillNumber,
            IsRegisterStatusSupported = registerDriverParameters.IsRegisterStatusSupported,
            PrintNonFiscalPrepayCheque = registerDriverParameters.PrintNonFiscalPrepayCheque,
            PrintDetailedChequeWithPrepay = registerDriverParameters.PrintDetailedChequeWithPrepay,
            IsCustomDuplicateCheckSupported = registerDriverParameters.IsCustomDuplicateCheckSupported,
            IsBuyChequeSupported = registerDriverParameters.IsBuyChequeSupported,
            IsMultipleMarkingCodesPerUnitSupported = registerDriverParameters.IsMultipleMarkingCodesPerUnitSupported
        };
      }
      // These fields are set after the branch so both result types receive them.
      printerDriverParameters.Font0Width = parameters.Font0Width;
      printerDriverParameters.Font1Width = parameters.Font1Width;
      printerDriverParameters.Font2Width = parameters.Font2Width;
      printerDriverParameters.PageWidth = parameters.PageWidth;
      printerDriverParameters.PageHeight = parameters.PageHeight;
      printerDriverParameters.Dpi = parameters.Dpi;
      printerDriverParameters.MarginLeft = parameters.MarginLeft;
      printerDriverParameters.MarginRight = parameters.MarginRight;
      printerDriverParameters.MarginTop = parameters.MarginTop;
      printerDriverParameters.MarginBottom = parameters.MarginBottom;
      printerDriverParameters.CanUseFontSizes = parameters.CanUseFontSizes;
      printerDriverParameters.CanPrintBarcode = parameters.CanPrintBarCode;
      printerDriverParameters.CanPrintLogo = parameters.CanPrintLogo;
      printerDriverParameters.CanPrintQRCode = parameters.CanPrintQRCode;
      printerDriverParameters.CanPrintImage = parameters.CanPrintImage;
      return printerDriverParameters;
    }

    /// <summary>
    /// Has no null check; both sale converters call it through a null-conditional, so a missing
    /// unit never reaches it from them. Full name, short name and code are passed positionally.
    /// </summary>
    internal static Brarovo.Data.MeasuringUnitInfo ConvertToBrarovo(this MeasuringUnitInfo source)
    {
      return new Brarovo.Data.MeasuringUnitInfo(source.FullName, source.Name, source.Code);
    }

    /// <summary>
    /// Same positional copy in the plugin direction, and it is also reached only through a
    /// null-conditional in the sale converter.
    /// </summary>
    internal static MeasuringUnitInfo ConvertToApi(this Brarovo.Data.MeasuringUnitInfo source)
    {
      return new MeasuringUnitInfo(source.FullName, source.Name, source.Code);
    }

    /// <summary>
    /// Items go through the private list helper. A null item list becomes an empty one, while a
    /// null entry inside it throws. ResetBuffer and StartUpload are copied unchanged.
    /// </summary>
    public static SendPluTask ConvertToApi(this Brarovo.Data.SendPluTask task)
    {
      if (task == null)
        throw new ArgumentNullException(nameof (task));
      List<SendPluItem> items = task.Items?.ConvertToApi() ?? new List<SendPluItem>();
      return new SendPluTask(items, task.ResetBuffer, task.StartUpload);
    }

    /// <summary>
    /// Copies one PLU item; a missing PLU item id becomes Guid.Empty. The nutrition block is kept
    /// only when at least one of its four values is present. Example: calories 250 with the other
    /// three null keeps the block with just calories, while all four null gives NutritionValue
    /// null, the same as having no block at all.
    /// </summary>
    private static SendPluItem ConvertToApi(this Brarovo.Data.SendPluItem item)
    {
      if (item == null)
        throw new ArgumentNullException(nameof (item));
      Brarovo.Data.SendPluItemNutritionValue nutritionValue = item.NutritionValue;
      // Short-circuit evaluation keeps the HasValue checks from running when the block is null.
      bool hasNutritionValue = nutritionValue != null
        && (nutritionValue.Calories.HasValue || nutritionValue.Protein.HasValue || nutritionValue.Fat.HasValue || nutritionValue.Carbohydrate.HasValue);
      return new SendPluItem()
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
        NutritionValue = hasNutritionValue
          ? new SendPluItemNutritionValue()
          {
            Calories = nutritionValue.Calories,
            Protein = nutritionValue.Protein,
            Fat = nutritionValue.Fat,
            Carbohydrate = nutritionValue.Carbohydrate
          }
          : null
      };
    }

    /// <summary>
    /// Private list helper that converts items in order and throws on a null list or a null entry.
    /// The SendPluTask converter guards the null list before calling it.
    /// </summary>
    private static List<SendPluItem> ConvertToApi(this List<Brarovo.Data.SendPluItem> items)
    {
      if (items == null)
        throw new ArgumentNullException(nameof (items));
      return items.Select<Brarovo.Data.SendPluItem, SendPluItem>(ConvertToApi).ToList<SendPluItem>();
    }

    /// <summary>
    /// Builds the correction task. VAT rows are copied with their tax-amount and taxable-sum values
    /// and flags, and a null NdsSum becomes an empty list. The document type must be one of the
    /// four mapped cheque types, because an unmapped one makes Value throw
    /// InvalidOperationException. An unknown correction reason throws ArgumentOutOfRangeException.
    /// </summary>
    public static Ffd10CorrectionTask ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.Ffd10CorrectionTask task)
    {
      if (task == null)
        throw new ArgumentNullException(nameof (task));
      List<CashRegisterVatData> vatSum = new List<CashRegisterVatData>();
      if (task.NdsSum != null)
        vatSum.AddRange(task.NdsSum.Select<Brarovo.Data.CashRegisterVatData, CashRegisterVatData>(el => new CashRegisterVatData(el.TaxId, el.IsTaxable, el.IsCalculated, el.TaxPercent, el.TaxName)
        {
          HaveTaxAmount = el.HaveTaxAmount,
          TaxAmount = el.TaxAmount,
          HaveTaxableSum = el.HaveTaxableSum,
          TaxableSum = el.TaxableSum
        }));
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
        VatSum = vatSum
      };
    }

    /// <summary>
    /// Builds the server sale. On the result, fiscal tags, codes and order item ids are never null,
    /// because missing ones become empty lists. Nested optional objects stay null when absent.
    /// Unlike the forward direction, comment lines get no special handling, so every non-null sale
    /// converts.
    /// </summary>
    public static Brarovo.Data.ChequeSale ConvertToBrarovo(this ChequeSale task)
    {
      if (task == null)
        throw new ArgumentNullException(nameof (task));
      // Null entries in the tag list are kept as null entries rather than dropped or rejected.
      List<Brarovo.Data.FiscalTag> fiscalTags = task.FiscalTags?.Select(i => i?.ConvertToBrarovo()).ToList() ?? new List<Brarovo.Data.FiscalTag>();
      // Codes are a list of lists. A null inner list becomes an empty inner list, so outer
      // positions stay aligned. Example: [[a, b], null] becomes [[a', b'], []]. A null code inside
      // an inner list reaches the code converter and throws.
      List<List<Brarovo.Data.ChequeSaleIdentifierCode>> codes = task.Codes?.Select(i => i?.Select(j => j.ConvertToBrarovo()).ToList() ?? new List<Brarovo.Data.ChequeSaleIdentifierCode>()).ToList()
        ?? new List<List<Brarovo.Data.ChequeSaleIdentifierCode>>();
      List<Guid> orderItemIds = task.OrderItemIds?.ToList() ?? new List<Guid>();
      // Name, price, amount, section, VAT and the three sums are constructor arguments; everything
      // else is set in the initializer.
      return new Brarovo.Data.ChequeSale(task.Name, task.Price, task.Amount, task.Section, task.Vat, task.DiscountSum, task.IncreaseSum, task.Sum)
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
        Contractor = task.Contractor?.ConvertToBrarovo(),
        GtinCode = task.GtinCode,
        ProductId = task.ProductId,
        TaricCode = task.TaricCode,
        Ffd12 = task.Ffd12?.ConvertToBrarovo(),
        KzChequeSaleData = task.KzChequeSaleData?.ConvertToBrarovo(),
        UkraineChequeSaleData = task.UkraineChequeSaleData?.ConvertToBrarovo(),
        UzChequeSaleData = task.UzChequeSaleData?.ConvertToBrarovo(),
        IsCalculated = task.IsCalculated,
        IsSplitVat = task.IsSplitVat,
        MeasuringUnit = task.MeasuringUnit?.ConvertToBrarovo(),
        FiscalTags = fiscalTags,
        Codes = codes,
        OrderItemIds = orderItemIds
      };
    }

    /// <summary>
    /// Copies Id and Code into a new server code object.
    /// </summary>
    public static Brarovo.Data.ChequeSaleIdentifierCode ConvertToBrarovo(this ChequeSaleIdentifierCode task)
    {
      if (task == null)
        throw new ArgumentNullException(nameof (task));
      return new Brarovo.Data.ChequeSaleIdentifierCode()
      {
        Id = task.Id,
        Code = task.Code
      };
    }

    /// <summary>
    /// Recursive: each child tag converts through this same method, to any depth. A null ChildTags
    /// becomes an empty list, and null children are kept as null. Example: a tag with two children,
    /// one of which has its own child, takes four calls.
    /// </summary>
    public static FiscalTag ConvertToApi(this Brarovo.Data.FiscalTag task)
    {
      if (task == null)
        throw new ArgumentNullException(nameof (task));
      List<FiscalTag> childTags = task.ChildTags?.Select(i => i?.ConvertToApi()).ToList() ?? new List<FiscalTag>();
      return new FiscalTag()
      {
        Code = task.Code,
        Value = task.Value,
        ChildTags = childTags
      };
    }

    /// <summary>
    /// Mirror of the method above, with the same handling of null child lists and null children.
    /// </summary>
    public static Brarovo.Data.FiscalTag ConvertToBrarovo(this FiscalTag task)
    {
      if (task == null)
        throw new ArgumentNullException(nameof (task));
      List<Brarovo.Data.FiscalTag> childTags = task.ChildTags?.Select(i => i?.ConvertToBrarovo()).ToList() ?? new List<Brarovo.Data.FiscalTag>();
      return new Brarovo.Data.FiscalTag()
      {
        Code = task.Code,
        Value = task.Value,
        ChildTags = childTags
      };
    }

    /// <summary>
    /// Passes the display time and the four corner texts positionally; no task id or cashier
    /// identity is carried.
    /// </summary>
    public static CustomerDisplayTextTask ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.CustomerDisplayTextTask task)
    {
      if (task == null)
        throw new ArgumentNullException(nameof (task));
      return new CustomerDisplayTextTask(task.MaxShowTimeMillis, task.TopLeft, task.TopRight, task.BottomLeft, task.BottomRight);
    }

    /// <summary>
    /// Carries the cash-register tape flag along with the task id and cashier identity.
    /// </summary>
    public static ZReportTask ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.ZReportTask task)
    {
      if (task == null)
        throw new ArgumentNullException(nameof (task));
      return new ZReportTask(task.PrintCashRegisterTape, task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId);
    }

    /// <summary>
    /// Carries only the task id and cashier identity.
    /// </summary>
    public static XReportTask ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.XReportTask task)
    {
      if (task == null)
        throw new ArgumentNullException(nameof (task));
      return new XReportTask(task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId);
    }

    /// <summary>
    /// Carries only the task id and cashier identity.
    /// </summary>
    public static OpenSessionTask ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.OpenSessionTask task)
    {
      if (task == null)
        throw new ArgumentNullException(nameof (task));
      return new OpenSessionTask(task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId);
    }

    /// <summary>
    /// The server document reaches the plugin constructor through an explicit cast to the plugin
    /// document type.
    /// </summary>
    public static PrintTextTask ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.PrintTextTask task)
    {
      if (task == null)
        throw new ArgumentNullException(nameof (task));
      return new PrintTextTask((ApiDocument) task.Document, task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId);
    }

    /// <summary>
    /// Carries the sum along with the task id and cashier identity; PayOut below has the same
    /// shape.
    /// </summary>
    public static PayInTask ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.PayInTask task)
    {
      if (task == null)
        throw new ArgumentNullException(nameof (task));
      return new PayInTask(task.Sum, task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId);
    }

    public static PayOutTask ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.PayOutTask task)
    {
      if (task == null)
        throw new ArgumentNullException(nameof (task));
      return new PayOutTask(task.Sum, task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId);
    }

    /// <summary>
    /// Carries only the task id and cashier identity.
    /// </summary>
    public static AutosearchDeviceSettingsTask ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.AutosearchDeviceSettingsTask task)
    {
      if (task == null)
        throw new ArgumentNullException(nameof (task));
      return new AutosearchDeviceSettingsTask(task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId);
    }

    /// <summary>
    /// The sale converter returns null for a null or comment sale, so ChequeSale can end up null
    /// here without an exception.
    /// </summary>
    public static IxteMexApiV10::IxteMex.Api.Data.Device.Tasks.CheckFfd12MarkingTask ConvertToApi(
      this Brarovo.CashServer.Services.Data.AgentTasks.CheckFfd12MarkingTask task)
    {
      if (task == null)
        throw new ArgumentNullException(nameof (task));
      return new IxteMexApiV10::IxteMex.Api.Data.Device.Tasks.CheckFfd12MarkingTask(task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId)
      {
        ChequeSale = task.ChequeSale.ConvertToApi()
      };
    }

    /// <summary>
    /// Carries FdNumber along with the task id and cashier identity.
    /// </summary>
    public static GetFiscalTagsTask ConvertToApi(
      this Brarovo.CashServer.Services.Data.AgentTasks.GetFiscalTagsTask task)
    {
      if (task == null)
        throw new ArgumentNullException(nameof (task));
      return new GetFiscalTagsTask(task.FdNumber, task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId);
    }

    /// <summary>
    /// Enabled flag, idle text, Chars and Rows are passed positionally.
    /// </summary>
    public static InternalCustomerDisplaySettings ConvertToApi(
      this Brarovo.Data.InternalCustomerDisplaySettings task)
    {
      if (task == null)
        throw new ArgumentNullException(nameof (task));
      return new InternalCustomerDisplaySettings(task.IsEnabled, task.IdleText, task.Chars, task.Rows);
    }

    /// <summary>
    /// Only Value is carried over.
    /// </summary>
    public static IdentifierCode ConvertToApi(this Brarovo.CashServer.Services.Data.Orders.IdentifierCode task)
    {
      if (task == null)
        throw new ArgumentNullException(nameof (task));
      return new IdentifierCode()
      {
        Value = task.Value
      };
    }

    /// <summary>
    /// Copies the allowed flag, the parameters and the user message.
    /// </summary>
    public static CodeVerificationResult ConvertToApi(this Brarovo.CashServer.Services.Data.Orders.CodeVerificationResult task)
    {
      if (task == null)
        throw new ArgumentNullException(nameof (task));
      return new CodeVerificationResult()
      {
        IsAllowed = task.IsAllowed,
        Parameters = task.Parameters,
        UserMessage = task.UserMessage
      };
    }

    /// <summary>
    /// The handler flags pass through a ConvertToApi overload for their type; the support flag and
    /// message are copied.
    /// </summary>
    public static IdentifierCodeSupportResult ConvertToApi(
      this Brarovo.CashServer.Services.Data.Orders.IdentifierCodeSupportResult task)
    {
      if (task == null)
        throw new ArgumentNullException(nameof (task));
      return new IdentifierCodeSupportResult()
      {
        IsSupported = task.IsSupported,
        CodeHandlerFlags = task.CodeHandlerFlags.ConvertToApi(),
        Message = task.Message
      };
    }

    /// <summary>
    /// Both validation results are copied as they are.
    /// </summary>
    public static Ffd12FiscalVerificationResult ConvertToApi(
      this Brarovo.CashServer.Services.Data.Orders.Ffd12FiscalVerificationResult task)
    {
      if (task == null)
        throw new ArgumentNullException(nameof (task));
      return new Ffd12FiscalVerificationResult()
      {
        LocalValidationResult = task.LocalValidationResult,
        OnlineValidationResult = task.OnlineValidationResult
      };
    }

    /// <summary>
    /// Only two reasons are known: OwnInitiative maps to Common and Warrant to Instructed. Any
    /// other value throws ArgumentOutOfRangeException, which fails the whole correction task
    /// conversion.
    /// </summary>
    public static CorrectionReason ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.CorrectionReason type)
    {
      switch (type)
      {
        case Brarovo.CashServer.Services.Data.AgentTasks.CorrectionReason.OwnInitiative:
          return CorrectionReason.Common;
        case Brarovo.CashServer.Services.Data.AgentTasks.CorrectionReason.Warrant:
          return CorrectionReason.Instructed;
        default:
          throw new ArgumentOutOfRangeException(nameof (type), type, null);
      }
    }

    /// <summary>
    /// Inverse of the mapping above, with the same throw for any other value.
    /// </summary>
    public static Brarovo.CashServer.Services.Data.AgentTasks.CorrectionReason ConvertToBrarovo(this CorrectionReason type)
    {
      switch (type)
      {
        case CorrectionReason.Common:
          return Brarovo.CashServer.Services.Data.AgentTasks.CorrectionReason.OwnInitiative;
        case CorrectionReason.Instructed:
          return Brarovo.CashServer.Services.Data.AgentTasks.CorrectionReason.Warrant;
        default:
          throw new ArgumentOutOfRangeException(nameof (type), type, null);
      }
    }

    /// <summary>
    /// The transfer types map one to one by name. An unknown value throws, which fails the sale
    /// conversion that called this.
    /// </summary>
    public static ChequeTransferType ConvertToApi(this Brarovo.Data.ChequeSale.ChequeTransferType type)
    {
      switch (type)
      {
        case Brarovo.Data.ChequeSale.ChequeTransferType.None:
          return ChequeTransferType.None;
        case Brarovo.Data.ChequeSale.ChequeTransferType.Sale:
          return ChequeTransferType.Sale;
        case Brarovo.Data.ChequeSale.ChequeTransferType.Rent:
          return ChequeTransferType.Rent;
        case Brarovo.Data.ChequeSale.ChequeTransferType.Credit:
          return ChequeTransferType.Credit;
        case Brarovo.Data.ChequeSale.ChequeTransferType.Exchange:
          return ChequeTransferType.Exchange;
        case Brarovo.Data.ChequeSale.ChequeTransferType.FeesPayment:
          return ChequeTransferType.FeesPayment;
        case Brarovo.Data.ChequeSale.ChequeTransferType.HealthService:
          return ChequeTransferType.HealthService;
        default:
          throw new ArgumentOutOfRangeException(nameof (type), type, null);
      }
    }

    /// <summary>
    /// Inverse of the mapping above; an unknown value also throws.
    /// </summary>
    public static Brarovo.Data.ChequeSale.ChequeTransferType ConvertToBrarovo(this ChequeTransferType type)
    {
      switch (type)
      {
        case ChequeTransferType.None:
          return Brarovo.Data.ChequeSale.ChequeTransferType.None;
        case ChequeTransferType.Sale:
          return Brarovo.Data.ChequeSale.ChequeTransferType.Sale;
        case ChequeTransferType.Rent:
          return Brarovo.Data.ChequeSale.ChequeTransferType.Rent;
        case ChequeTransferType.Credit:
          return Brarovo.Data.ChequeSale.ChequeTransferType.Credit;
        case ChequeTransferType.Exchange:
          return Brarovo.Data.ChequeSale.ChequeTransferType.Exchange;
        case ChequeTransferType.FeesPayment:
          return Brarovo.Data.ChequeSale.ChequeTransferType.FeesPayment;
        case ChequeTransferType.HealthService:
          return Brarovo.Data.ChequeSale.ChequeTransferType.HealthService;
        default:
          throw new ArgumentOutOfRangeException(nameof (type), type, null);
      }
    }

    /// <summary>
    /// The server agent type is matched on its _Value string. A null type or an unknown string
    /// gives null, which the contractor converter replaces with COMMISSIONER.
    /// </summary>
    public static FfdAgentType? ConvertToApi(this Brarovo.Data.FfdAgentType type)
    {
      // type?._Value is null for a null type, and null matches no case label, so it reaches
      // default.
      switch (type?._Value)
      {
        case "BANK_PAYMENT_AGENT":
          return new FfdAgentType?(FfdAgentType.BANK_PAYMENT_AGENT);
        case "BANK_PAYMENT_SUBAGENT":
          return new FfdAgentType?(FfdAgentType.BANK_PAYMENT_SUBAGENT);
        case "PAYMENT_AGENT":
          return new FfdAgentType?(FfdAgentType.PAYMENT_AGENT);
        case "PAYMENT_SUBAGENT":
          return new FfdAgentType?(FfdAgentType.PAYMENT_SUBAGENT);
        case "ATTORNEY":
          return new FfdAgentType?(FfdAgentType.ATTORNEY);
        case "COMMISSIONER":
          return new FfdAgentType?(FfdAgentType.COMMISSIONER);
        case "AGENT":
          return new FfdAgentType?(FfdAgentType.AGENT);
        default:
          return new FfdAgentType?();
      }
    }

    /// <summary>
    /// Switching on the nullable means null matches no case. Null and any unlisted value both
    /// return null, and the contractor converter then falls back to COMMISSIONER.
    /// </summary>
    public static Brarovo.Data.FfdAgentType ConvertToBrarovo(this FfdAgentType? type)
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
        default:
          return null;
      }
    }

    /// <summary>
    /// Matched on the _Value string, as with agent types. Some server strings have no underscores
    /// where the plugin names have them; for example "SINGLETAXONIMPUTEDINCOME" maps to
    /// SINGLE_TAX_ON_IMPUTED_INCOME. A null or unknown value gives null.
    /// </summary>
    public static TaxationSystem? ConvertToApi(this Brarovo.Data.TaxationSystem type)
    {
      switch (type?._Value)
      {
        case "COMMON":
          return new TaxationSystem?(TaxationSystem.COMMON);
        case "SIMPLIFIED1":
          return new TaxationSystem?(TaxationSystem.SIMPLIFIED1);
        case "SIMPLIFIED2":
          return new TaxationSystem?(TaxationSystem.SIMPLIFIED2);
        case "SINGLETAXONIMPUTEDINCOME":
          return new TaxationSystem?(TaxationSystem.SINGLE_TAX_ON_IMPUTED_INCOME);
        case "SINGLEAGRICULTURALTAX":
          return new TaxationSystem?(TaxationSystem.SINGLE_AGRICULTURAL_TAX);
        case "PATENT":
          return new TaxationSystem?(TaxationSystem.PATENT);
        default:
          return new TaxationSystem?();
      }
    }

    /// <summary>
    /// Reverse mapping. Null or any unlisted value gives null, and the cheque task then receives
    /// null as its taxation system.
    /// </summary>
    public static Brarovo.Data.TaxationSystem ConvertToBrarovo(this TaxationSystem? type)
    {
      switch (type)
      {
        case TaxationSystem.COMMON:
          return Brarovo.Data.TaxationSystem.COMMON;
        case TaxationSystem.SIMPLIFIED1:
          return Brarovo.Data.TaxationSystem.SIMPLIFIED1;
        case TaxationSystem.SIMPLIFIED2:
          return Brarovo.Data.TaxationSystem.SIMPLIFIED2;
        case TaxationSystem.SINGLE_TAX_ON_IMPUTED_INCOME:
          return Brarovo.Data.TaxationSystem.SINGLETAXONIMPUTEDINCOME;
        case TaxationSystem.SINGLE_AGRICULTURAL_TAX:
          return Brarovo.Data.TaxationSystem.SINGLEAGRICULTURALTAX;
        case TaxationSystem.PATENT:
          return Brarovo.Data.TaxationSystem.PATENT;
        default:
          return null;
      }
    }

    /// <summary>
    /// Matched on the server field's ToString() name rather than on its value. A name not in this
    /// list falls back to ErrorCode instead of throwing, so an unmatched field cannot be told apart
    /// from a request for ErrorCode.
    /// </summary>
    public static CashRegisterStatusField ConvertToApi(this Brarovo.Data.CashRegisterStatusField type)
    {
      switch (type.ToString())
      {
        case "ErrorCode":
          return CashRegisterStatusField.ErrorCode;
        case "RegisterDateTime":
          return CashRegisterStatusField.RegisterDateTime;
        case "IsOfdConnected":
          return CashRegisterStatusField.IsOfdConnected;
        case "SessionStatus":
          return CashRegisterStatusField.SessionStatus;
        case "RestaurantMode":
          return CashRegisterStatusField.RestaurantMode;
        case "OfflineMode":
          return CashRegisterStatusField.OfflineMode;
        case "FiscalStorage":
          return CashRegisterStatusField.FiscalStorage;
        case "ExtendedStatus":
          return CashRegisterStatusField.ExtendedStatus;
        case "OfdResponseCode":
          return CashRegisterStatusField.OfdResponseCode;
        case "FnResponseCode":
          return CashRegisterStatusField.FnResponseCode;
        case "OfdBufferedDocuments":
          return CashRegisterStatusField.OfdBufferedDocuments;
        case "OfdDocumentNumber":
          return CashRegisterStatusField.OfdDocumentNumber;
        case "OfdFirstUnsentDocumentNumber":
          return CashRegisterStatusField.OfdFirstUnsentDocumentNumber;
        case "OfdUrl":
          return CashRegisterStatusField.OfdUrl;
        case "OfdOrgName":
          return CashRegisterStatusField.OfdOrgName;
        case "OfdSalesAddress":
          return CashRegisterStatusField.OfdSalesAddress;
        case "OfdChequeDateTime":
          return CashRegisterStatusField.OfdChequeDateTime;
        case "OfdChequeSum":
          return CashRegisterStatusField.OfdChequeSum;
        case "OfdTaxpayerIdNumber":
          return CashRegisterStatusField.OfdTaxpayerIdNumber;
        case "StatusBarInfo":
          return CashRegisterStatusField.StatusBarInfo;
        case "SerialNumber":
          return CashRegisterStatusField.SerialNumber;
        case "SessionNumber":
          return CashRegisterStatusField.SessionNumber;
        case "SalesSumTotal":
          return CashRegisterStatusField.SalesSumTotal;
        case "SalesSum":
          return CashRegisterStatusField.SalesSum;
        case "RefundsCount":
          return CashRegisterStatusField.RefundsCount;
        case "RefundsSum":
          return CashRegisterStatusField.RefundsSum;
        case "CancelCount":
          return CashRegisterStatusField.CancelCount;
        case "CancelSum":
          return CashRegisterStatusField.CancelSum;
        case "CashPaymentSum":
          return CashRegisterStatusField.CashPaymentSum;
        case "NonCashPaymentsSum":
          return CashRegisterStatusField.NonCashPaymentsSum;
        case "RegistrationNumber":
          return CashRegisterStatusField.RegistrationNumber;
        case "SalesCount":
          return CashRegisterStatusField.SalesCount;
        case "NearPaperEnd":
          return CashRegisterStatusField.NearPaperEnd;
        case "FiscalModuleSerialNumber":
          return CashRegisterStatusField.FiscalModuleSerialNumber;
        case "FiscalModuleActivationDate":
          return CashRegisterStatusField.FiscalModuleActivationDate;
        case "FiscalModuleExpirationDate":
          return CashRegisterStatusField.FiscalModuleExpirationDate;
        case "FiscalModuleHealth":
          return CashRegisterStatusField.FiscalModuleHealth;
        default:
          return CashRegisterStatusField.ErrorCode;
      }
    }

    /// <summary>
    /// Reverse direction, matched on the enum value. Unlike the forward direction, an unlisted
    /// value throws ArgumentOutOfRangeException.
    /// </summary>
    public static Brarovo.Data.CashRegisterStatusField ConvertToBrarovo(this CashRegisterStatusField type)
    {
      switch (type)
      {
        case CashRegisterStatusField.ErrorCode:
          return Brarovo.Data.CashRegisterStatusField.ErrorCode;
        case CashRegisterStatusField.RegisterDateTime:
          return Brarovo.Data.CashRegisterStatusField.RegisterDateTime;
        case CashRegisterStatusField.IsOfdConnected:
          return Brarovo.Data.CashRegisterStatusField.IsOfdConnected;
        case CashRegisterStatusField.SessionStatus:
          return Brarovo.Data.CashRegisterStatusField.SessionStatus;
        case CashRegisterStatusField.RestaurantMode:
          return Brarovo.Data.CashRegisterStatusField.RestaurantMode;
        case CashRegisterStatusField.OfflineMode:
          return Brarovo.Data.CashRegisterStatusField.OfflineMode;
        case CashRegisterStatusField.FiscalStorage:
          return Brarovo.Data.CashRegisterStatusField.FiscalStorage;
        case CashRegisterStatusField.ExtendedStatus:
          return Brarovo.Data.CashRegisterStatusField.ExtendedStatus;
        case CashRegisterStatusField.OfdResponseCode:
          return Brarovo.Data.CashRegisterStatusField.OfdResponseCode;
        case CashRegisterStatusField.FnResponseCode:
          return Brarovo.Data.CashRegisterStatusField.FnResponseCode;
        case CashRegisterStatusField.OfdBufferedDocuments:
          return Brarovo.Data.CashRegisterStatusField.OfdBufferedDocuments;
        case CashRegisterStatusField.OfdDocumentNumber:
          return Brarovo.Data.CashRegisterStatusField.OfdDocumentNumber;
        case CashRegisterStatusField.OfdFirstUnsentDocumentNumber:
          return Brarovo.Data.CashRegisterStatusField.OfdFirstUnsentDocumentNumber;
        case CashRegisterStatusField.OfdUrl:
          return Brarovo.Data.CashRegisterStatusField.OfdUrl;
        case CashRegisterStatusField.OfdOrgName:
          return Brarovo.Data.CashRegisterStatusField.OfdOrgName;
        case CashRegisterStatusField.OfdSalesAddress:
          return Brarovo.Data.CashRegisterStatusField.OfdSalesAddress;
        case CashRegisterStatusField.OfdChequeDateTime:
          return Brarovo.Data.CashRegisterStatusField.OfdChequeDateTime;
        case CashRegisterStatusField.OfdChequeSum:
          return Brarovo.Data.CashRegisterStatusField.OfdChequeSum;
        case CashRegisterStatusField.OfdTaxpayerIdNumber:
          return Brarovo.Data.CashRegisterStatusField.OfdTaxpayerIdNumber;
        case CashRegisterStatusField.StatusBarInfo:
          return Brarovo.Data.CashRegisterStatusField.StatusBarInfo;
        case CashRegisterStatusField.SerialNumber:
          return Brarovo.Data.CashRegisterStatusField.SerialNumber;
        case CashRegisterStatusField.SessionNumber:
          return Brarovo.Data.CashRegisterStatusField.SessionNumber;
        case CashRegisterStatusField.SalesSumTotal:
          return Brarovo.Data.CashRegisterStatusField.SalesSumTotal;
        case CashRegisterStatusField.SalesSum:
          return Brarovo.Data.CashRegisterStatusField.SalesSum;
        case CashRegisterStatusField.RefundsCount:
          return Brarovo.Data.CashRegisterStatusField.RefundsCount;
        case CashRegisterStatusField.RefundsSum:
          return Brarovo.Data.CashRegisterStatusField.RefundsSum;
        case CashRegisterStatusField.CancelCount:
          return Brarovo.Data.CashRegisterStatusField.CancelCount;
        case CashRegisterStatusField.CancelSum:
          return Brarovo.Data.CashRegisterStatusField.CancelSum;
        case CashRegisterStatusField.CashPaymentSum:
          return Brarovo.Data.CashRegisterStatusField.CashPaymentSum;
        case CashRegisterStatusField.NonCashPaymentsSum:
          return Brarovo.Data.CashRegisterStatusField.NonCashPaymentsSum;
        case CashRegisterStatusField.RegistrationNumber:
          return Brarovo.Data.CashRegisterStatusField.RegistrationNumber;
        case CashRegisterStatusField.SalesCount:
          return Brarovo.Data.CashRegisterStatusField.SalesCount;
        case CashRegisterStatusField.NearPaperEnd:
          return Brarovo.Data.CashRegisterStatusField.NearPaperEnd;
        case CashRegisterStatusField.FiscalModuleSerialNumber:
          return Brarovo.Data.CashRegisterStatusField.FiscalModuleSerialNumber;
        case CashRegisterStatusField.FiscalModuleActivationDate:
          return Brarovo.Data.CashRegisterStatusField.FiscalModuleActivationDate;
        case CashRegisterStatusField.FiscalModuleExpirationDate:
          return Brarovo.Data.CashRegisterStatusField.FiscalModuleExpirationDate;
        case CashRegisterStatusField.FiscalModuleHealth:
          return Brarovo.Data.CashRegisterStatusField.FiscalModuleHealth;
        default:
          throw new ArgumentOutOfRangeException(nameof (type), type, null);
      }
    }

    /// <summary>
    /// The server's None maps to CashlessOrCredit, and the other two map by name; anything else
    /// throws. The reverse below maps CashlessOrCredit back to None, so all three values survive a
    /// round trip.
    /// </summary>
    public static EInvoiceType ConvertToApi(this Brarovo.CashServer.Services.Data.EInvoiceType type)
    {
      switch (type)
      {
        case Brarovo.CashServer.Services.Data.EInvoiceType.None:
          return EInvoiceType.CashlessOrCredit;
        case Brarovo.CashServer.Services.Data.EInvoiceType.BothCashAndCashless:
          return EInvoiceType.BothCashAndCashless;
        case Brarovo.CashServer.Services.Data.EInvoiceType.Cash:
          return EInvoiceType.Cash;
        default:
          throw new ArgumentOutOfRangeException(nameof (type), type, null);
      }
    }

    /// <summary>
    /// Inverse of the mapping above; an unlisted value throws ArgumentOutOfRangeException.
    /// </summary>
    public static Brarovo.CashServer.Services.Data.EInvoiceType ConvertToBrarovo(this EInvoiceType type)
    {
      switch (type)
      {
        case EInvoiceType.CashlessOrCredit:
          return Brarovo.CashServer.Services.Data.EInvoiceType.None;
        case EInvoiceType.BothCashAndCashless:
          return Brarovo.CashServer.Services.Data.EInvoiceType.BothCashAndCashless;
        case EInvoiceType.Cash:
          return Brarovo.CashServer.Services.Data.EInvoiceType.Cash;
        default:
          throw new ArgumentOutOfRangeException(nameof (type), type, null);
      }
    }

    /// <summary>
    /// The four warning codes map by name, and any other value throws ArgumentOutOfRangeException;
    /// the reverse below behaves the same way.
    /// </summary>
    public static FiscalModuleWarningCode ConvertToApi(this Brarovo.Data.FiscalModuleWarningCode type)
    {
      switch (type)
      {
        case Brarovo.Data.FiscalModuleWarningCode.SetupWarning:
          return FiscalModuleWarningCode.SetupWarning;
        case Brarovo.Data.FiscalModuleWarningCode.VersionStopping:
          return FiscalModuleWarningCode.VersionStopping;
        case Brarovo.Data.FiscalModuleWarningCode.DueReplacement:
          return FiscalModuleWarningCode.DueReplacement;
        case Brarovo.Data.FiscalModuleWarningCode.MemoryOverflow:
          return FiscalModuleWarningCode.MemoryOverflow;
        default:
          throw new ArgumentOutOfRangeException(nameof (type), type, null);
      }
    }

    public static Brarovo.Data.FiscalModuleWarningCode ConvertToBrarovo(this FiscalModuleWarningCode type)
    {
      switch (type)
      {
        case FiscalModuleWarningCode.SetupWarning:
          return Brarovo.Data.FiscalModuleWarningCode.SetupWarning;
        case FiscalModuleWarningCode.VersionStopping:
          return Brarovo.Data.FiscalModuleWarningCode.VersionStopping;
        case FiscalModuleWarningCode.DueReplacement:
          return Brarovo.Data.FiscalModuleWarningCode.DueReplacement;
        case FiscalModuleWarningCode.MemoryOverflow:
          return Brarovo.Data.FiscalModuleWarningCode.MemoryOverflow;
        default:
          throw new ArgumentOutOfRangeException(nameof (type), type, null);
      }
    }

    /// <summary>
    /// The three error codes map by name, and any other value throws ArgumentOutOfRangeException;
    /// the reverse below behaves the same way.
    /// </summary>
    public static FiscalModuleErrorCode ConvertToApi(this Brarovo.Data.FiscalModuleErrorCode type)
    {
      switch (type)
      {
        case Brarovo.Data.FiscalModuleErrorCode.SetupError:
          return FiscalModuleErrorCode.SetupError;
        case Brarovo.Data.FiscalModuleErrorCode.AccessToFnIsStopped:
          return FiscalModuleErrorCode.AccessToFnIsStopped;
        case Brarovo.Data.FiscalModuleErrorCode.FnDecommissioned:
          return FiscalModuleErrorCode.FnDecommissioned;
        default:
          throw new ArgumentOutOfRangeException(nameof (type), type, null);
      }
    }

    public static Brarovo.Data.FiscalModuleErrorCode ConvertToBrarovo(this FiscalModuleErrorCode type)
    {
      switch (type)
      {
        case FiscalModuleErrorCode.SetupError:
          return Brarovo.Data.FiscalModuleErrorCode.SetupError;
        case FiscalModuleErrorCode.AccessToFnIsStopped:
          return Brarovo.Data.FiscalModuleErrorCode.AccessToFnIsStopped;
        case FiscalModuleErrorCode.FnDecommissioned:
          return Brarovo.Data.FiscalModuleErrorCode.FnDecommissioned;
        default:
          throw new ArgumentOutOfRangeException(nameof (type), type, null);
      }
    }
  }
}
