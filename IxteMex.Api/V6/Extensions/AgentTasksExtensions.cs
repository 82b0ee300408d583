/*
 * Converts between the cash-server domain objects in the Brarovo namespaces and the V6 API DTOs,
 * in both directions, through static extension methods. The outbound ConvertToApi overloads build
 * DTOs from correction tasks, command executions, customer display texts, display and device
 * settings, status fields and cheque extensions, calling private helpers for nested parts such as
 * single device settings, document types and correction reasons. The inbound ConvertToBrarovo
 * overloads rebuild a cheque task, its sales, contractors and cheque extensions from DTOs. Enum
 * mappings use explicit switches: most throw ArgumentOutOfRangeException on an unmapped value, but
 * the outbound taxation system and status field conversions fall back to a default. The class has
 * no fields, so calls share no state.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Framework;
using Brarovo.Framework.Attributes.JetBrains;
using IxteMexApiV6::IxteMex.Api.Data.Device;
using IxteMexApiV6::IxteMex.Api.Data.Device.Results;
using IxteMexApiV6::IxteMex.Api.Data.Device.Settings;
using IxteMexApiV6::IxteMex.Api.Data.Device.Tasks;
using CommandExecute = IxteMexApiV6::IxteMex.Api.Data.Device.Tasks.CommandExecute;
using ParameterExecute = IxteMexApiV6::IxteMex.Api.Data.Device.Tasks.ParameterExecute;
using CorrectionReason = Brarovo.CashServer.Services.Data.AgentTasks.CorrectionReason;
using CorrectionReasonEnum = IxteMexApiV6::IxteMex.Api.Data.Device.Tasks.CorrectionReasonEnum;
using CorrectionDocumentType = IxteMexApiV6::IxteMex.Api.Data.Device.Tasks.CorrectionDocumentType;
using Res = IxteMexApiV6::IxteMex.Api.Data.Device.Tasks;

using Document = IxteMexApiV6::IxteMex.Api.Data.Print.Document;

// ReSharper disable once CheckNamespace

namespace IxteMex.Api.V6.Extensions
{
  using Data = Brarovo.Data;

  /// <summary>
  /// The overload is chosen by the receiver's static type, so a settings object typed as the base
  /// Data.DeviceSettings always reaches the base overload, which then tells subtypes apart with
  /// as-casts.
  /// </summary>
  static class AgentTasksExtensions
  {
    /// <summary>
    /// Конвертирует задачу в DTO
    /// </summary>
    /// <param name="task">Конвертируемая задача</param>
    public static CorrectionTask ConvertToApi([NotNull] this Brarovo.CashServer.Services.Data.AgentTasks.Ffd10CorrectionTask task)
    {
      // Fails fast, before any part of the DTO is built.
      if (task == null)
        throw new ArgumentNullException(nameof(task));

      // A null NdsSum gives an empty VatSum list rather than null, so consumers of the DTO can
      // enumerate it without a check.
      var vatSums = new List<CashRegisterVatData>();
      if (task.NdsSum != null)
      {
        // Each VAT entry is copied field by field, in source order; the Have flags travel with
        // their amounts so the receiver can tell an absent amount from a zero one.
        foreach (var ndsSum in task.NdsSum)
          vatSums.Add(new CashRegisterVatData(ndsSum.TaxId, ndsSum.IsTaxable, ndsSum.IsCalculated, ndsSum.TaxPercent, ndsSum.TaxName)
          {
            HaveTaxAmount = ndsSum.HaveTaxAmount,
            TaxAmount = ndsSum.TaxAmount,
            HaveTaxableSum = ndsSum.HaveTaxableSum,
            TaxableSum = ndsSum.TaxableSum,
          });
      }

      // Document type and correction reason conversions throw ArgumentOutOfRangeException for
      // anything but Sale/Buy and the two supported reasons, which aborts the whole conversion,
      // whereas the taxation system falls back to COMMON.
      var apiTask = new CorrectionTask(task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId)
      {
        DocumentType = ConvertToApi(task.DocumentType),
        CorrectionReason = ConvertToApi(task.CorrectionReason),
        CashSum = task.CashSum,
        NonCashSum = task.NonCashSum,
        PrepaymentSum = task.PrepaymentSum,
        CreditSum = task.CreditSum,
        ConsiderationSum = task.ConsiderationSum,
        DocumentDateTime = task.DocumentDateTime,
        DocumentNumber = task.DocumentNumber,
        DocumentName = task.DocumentName,
        TaxationSystem = ConvertToApi(task.TaxationSystem),
        VatSum = vatSums
      };

      return apiTask;
    }

    /// <summary>
    /// Конвертирует задачу в DTO
    /// </summary>
    /// <param name="task">Конвертируемая задача</param>
    public static CommandExecute ConvertToApi(this Data.CommandExecute task)
    {
      if (task == null)
        throw new ArgumentNullException(nameof(task));

      // As with VAT sums, null Parameters become an empty list; name and value pairs keep their
      // order.
      var apiParameters = new List<ParameterExecute>();
      if (task.Parameters != null)
      {
        foreach (var parameter in task.Parameters)
          apiParameters.Add(new ParameterExecute(parameter.Name, parameter.Value));
      }

      var apiTask = new CommandExecute(task.Name)
      {
        Parameters = apiParameters
      };

      return apiTask;
    }

    /// <summary>
    /// Конвертирует задачу вывода текста на дисплей покупателя в DTO
    /// </summary>
    /// <param name="task">Конвертируемая задача</param>
    public static CustomerDisplayTextTask ConvertToApi([NotNull]this Brarovo.CashServer.Services.Data.AgentTasks.CustomerDisplayTextTask task)
    {
      // Only the display timeout and the four corner texts are carried over to the DTO.
      if (task == null)
        throw new ArgumentNullException(nameof(task));

      return new CustomerDisplayTextTask(task.MaxShowTimeMillis, task.TopLeft, task.TopRight, task.BottomLeft, task.BottomRight);
    }

    /// <summary>
    /// Конвертирует настройки внутреннего дисплея 
    /// </summary>
    /// <param name="task">Конвертируемая задача</param>
    public static InternalCustomerDisplaySettings ConvertToApi([NotNull]this Data.InternalCustomerDisplaySettings task)
    {
      if (task == null)
        throw new ArgumentNullException(nameof(task));

      // Arguments are passed by position, so their order must match the DTO constructor: enabled
      // flag, idle text, characters, rows.
      return new InternalCustomerDisplaySettings(task.IsEnabled,
                                                 task.IdleText,
                                                 task.Chars,
                                                 task.Rows);
    }

    /// <summary>
    /// Конвертирует признак агента позиции чека в DTO
    /// </summary>
    public static ChequeTransferType ConvertToApi(this Brarovo.Data.ChequeSale.ChequeTransferType type)
    {
      // Mirrors ConvertToBrarovo below member by member; a member added to either enum needs a
      // case in both switches or it throws here.
      switch (type)
      {
        case Brarovo.Data.ChequeSale.ChequeTransferType.AgentOfPaymentOperations:
          return ChequeTransferType.AgentOfPaymentOperations;
        case Brarovo.Data.ChequeSale.ChequeTransferType.ProviderOfPaymentOperations:
          return ChequeTransferType.ProviderOfPaymentOperations;
        case Brarovo.Data.ChequeSale.ChequeTransferType.OperatorOfEbankService:
          return ChequeTransferType.OperatorOfEbankService;
        case Brarovo.Data.ChequeSale.ChequeTransferType.MoneyTransferOperator:
          return ChequeTransferType.MoneyTransferOperator;
        case Brarovo.Data.ChequeSale.ChequeTransferType.CashSubAgent:
          return ChequeTransferType.CashSubAgent;
        case Brarovo.Data.ChequeSale.ChequeTransferType.SalePoint:
          return ChequeTransferType.SalePoint;
        case Brarovo.Data.ChequeSale.ChequeTransferType.ProviderOfPaymentOperationsPayment:
          return ChequeTransferType.ProviderOfPaymentOperationsPayment;
        // Reached by any value outside the named members, for example an integer cast to the enum.
        default:
          throw new ArgumentOutOfRangeException(nameof(type), type, null);
      }
    }

    /// <summary>
    /// Конвертирует признак агента позиции чека из DTO
    /// </summary>
    private static Brarovo.Data.ChequeSale.ChequeTransferType ConvertToBrarovo(this ChequeTransferType type)
    {
      // Used for each sale's TransferType when a cheque task comes in, so one unmapped value makes
      // the whole cheque conversion throw.
      switch (type)
      {
        case ChequeTransferType.AgentOfPaymentOperations:
          return Brarovo.Data.ChequeSale.ChequeTransferType.AgentOfPaymentOperations;
        case ChequeTransferType.ProviderOfPaymentOperations:
          return Brarovo.Data.ChequeSale.ChequeTransferType.ProviderOfPaymentOperations;
        case ChequeTransferType.OperatorOfEbankService:
          return Brarovo.Data.ChequeSale.ChequeTransferType.OperatorOfEbankService;
        case ChequeTransferType.MoneyTransferOperator:
          return Brarovo.Data.ChequeSale.ChequeTransferType.MoneyTransferOperator;
        case ChequeTransferType.CashSubAgent:
          return Brarovo.Data.ChequeSale.ChequeTransferType.CashSubAgent;
        case ChequeTransferType.SalePoint:
          return Brarovo.Data.ChequeSale.ChequeTransferType.SalePoint;
        case ChequeTransferType.ProviderOfPaymentOperationsPayment:
          return Brarovo.Data.ChequeSale.ChequeTransferType.ProviderOfPaymentOperationsPayment;
        default:
          throw new ArgumentOutOfRangeException(nameof(type), type, null);
      }
    }

    /// <summary>
    /// Конвертирует систему налогообложения в DTO
    /// </summary>
    public static TaxationSystem ConvertToApi(this Data.TaxationSystem type)
    {
      // Data.TaxationSystem is matched by its string _Value; a null object gives a null key, which
      // matches no case and falls through to COMMON.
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
      // Both a null input and an unknown text land here; for example a _Value of "OTHER" yields
      // COMMON. The inbound direction below throws instead.
      return TaxationSystem.COMMON;
    }

    /// <summary>
    /// Конвертирует систему налогообложения из DTO
    /// </summary>
    private static Data.TaxationSystem ConvertToBrarovo(this TaxationSystem type)
    {
      // Unlike the outbound conversion, this one has no fallback: an undefined DTO value throws
      // and stops the cheque task conversion at the TaxationSystem assignment.
      switch (type)
      {
        case TaxationSystem.COMMON:
          return Data.TaxationSystem.COMMON;
        case TaxationSystem.SIMPLIFIED1:
          return Data.TaxationSystem.SIMPLIFIED1;
        case TaxationSystem.SIMPLIFIED2:
          return Data.TaxationSystem.SIMPLIFIED2;
        case TaxationSystem.SINGLETAXONIMPUTEDINCOME:
          return Data.TaxationSystem.SINGLETAXONIMPUTEDINCOME;
        case TaxationSystem.SINGLEAGRICULTURALTAX:
          return Data.TaxationSystem.SINGLEAGRICULTURALTAX;
        case TaxationSystem.PATENT:
          return Data.TaxationSystem.PATENT;
        default:
          throw new ArgumentOutOfRangeException(nameof(type), type, null);
      }
    }

    /// <summary>
    /// Конвертирует поле статуса ККМ в DTO
    /// </summary>
    public static CashRegisterStatusField ConvertToApi(this Data.CashRegisterStatusField type)
    {
      // An unrecognised string silently maps to ErrorCode, so a caller cannot tell
      // an unknown field from a real ErrorCode request.
      switch (type.ToString())
      {
        // Matching uses the source member's name text, so Data.CashRegisterStatusField.OfdUrl
        // becomes "OfdUrl" and then CashRegisterStatusField.OfdUrl; renaming a source member
        // without updating its literal here changes the result.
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
        case "OfdUrl":
          return CashRegisterStatusField.OfdUrl;
        case "OfdOrgName":
          return CashRegisterStatusField.OfdOrgName;
        case "OfdSalesAddress":
          return CashRegisterStatusField.OfdSalesAddress;
        case "OfdKkmRegistrationNumber":
          return CashRegisterStatusField.OfdKkmRegistrationNumber;
        case "OfdChequeDateTime":
          return CashRegisterStatusField.OfdChequeDateTime;
        case "OfdChequeSum":
          return CashRegisterStatusField.OfdChequeSum;
        case "OfdTaxpayerIdNumber":
          return CashRegisterStatusField.OfdTaxpayerIdNumber;
      }
      return CashRegisterStatusField.ErrorCode;
    }

    /// <summary>
    /// Конвертирует набор полей статуса ККМ в DTO
    /// </summary>
    public static IReadOnlyList<CashRegisterStatusField> ConvertToApi(
      this IReadOnlyCollection<Data.CashRegisterStatusField> statusFields)
    {
      if (statusFields == null)
        throw new ArgumentNullException(nameof(statusFields));

      // ToList builds the result at once in the source's order; an empty collection gives an empty
      // list.
      return statusFields.Select(statusField => ConvertToApi(statusField)).ToList();
    }

    /// <summary>
    /// Конвертирует настройки устройства в DTO
    /// </summary>
    /// <param name="settings">Конвертируемые настройки</param>
    public static DeviceSettings ConvertToApi(this Data.DeviceSettings settings, Guid deviceId)
    {
      if (settings == null)
        throw new ArgumentNullException(nameof(settings));

      // The cash register subtype is checked first because it needs the richer
      // CashRegisterSettings DTO; every other settings object takes the plain DeviceSettings path
      // at the end.
      var externalCashRegisterSettings = settings as Data.ExternalCashRegisterSettings;
      if (externalCashRegisterSettings != null)
      {
        var cashRegisterApiSettings = new CashRegisterSettings();
        // The common fields go through the same helper as the base path, so both results carry
        // DeviceId, Autorun and FriendlyName.
        FillApiExternalDeviceSettings(cashRegisterApiSettings, externalCashRegisterSettings, deviceId);
        // The null-conditional leaves the field null when the source setting is absent; otherwise
        // the cast needs the single-setting conversion to return the matching DTO subtype.
        cashRegisterApiSettings.Font0Width = (DeviceNumberSetting)externalCashRegisterSettings.Font0Width?.ConvertToApi();
        cashRegisterApiSettings.OfdProtocolVersion = (DeviceCustomEnumSetting)externalCashRegisterSettings.OfdProtocolVersion?.ConvertToApi();

        // The lists are created before the loops, so a register with no payment or tax items still
        // gets empty lists, not null.
        cashRegisterApiSettings.FiscalRegisterPaymentTypes = new List<FiscalRegisterPaymentType>();
        cashRegisterApiSettings.FiscalRegisterTaxItems = new List<FiscalRegisterTaxItem>();

        foreach (var paymentItem in externalCashRegisterSettings.FiscalRegisterPaymentItems)
          cashRegisterApiSettings.FiscalRegisterPaymentTypes.Add(new FiscalRegisterPaymentType
          {
            Id = paymentItem.PaymentId,
            Name = paymentItem.PaymentName
          });

        foreach (var taxItem in externalCashRegisterSettings.FiscalRegisterTaxItems)
        {
          cashRegisterApiSettings.FiscalRegisterTaxItems.Add(
            new FiscalRegisterTaxItem(taxItem.TaxId, taxItem.IsTaxable, taxItem.IsCalculated, taxItem.TaxPercent, taxItem.TaxName)
          );
        }

        return cashRegisterApiSettings;
      }

      var apiSettings = new DeviceSettings();
      // The base path fills only the common fields; the device code and settings list are added
      // only when the object is an ExternalDeviceSettings.
      FillApiExternalDeviceSettings(apiSettings, settings, deviceId);

      return apiSettings;
    }

    private static void FillApiExternalDeviceSettings(DeviceSettings apiSettings, Data.DeviceSettings settings, Guid deviceId)
    {
      if (apiSettings == null)
        throw new ArgumentNullException(nameof(apiSettings));

      if (settings == null)
        throw new ArgumentNullException(nameof(settings));

      // The device id comes from the caller, not from the settings object.
      apiSettings.DeviceId = deviceId;
      apiSettings.Autorun = settings.Autorun;
      apiSettings.FriendlyName = settings.FriendlyName;

      var externalDeviceSettings = settings as Data.ExternalDeviceSettings;
      if (externalDeviceSettings != null)
      {
        // A null Description becomes an empty Code.
        apiSettings.Code = externalDeviceSettings.Description ?? string.Empty;
        // Each setting goes through the single-setting conversion, so a setting of a kind not
        // handled there appears as a null entry in the list.
        apiSettings.Settings = externalDeviceSettings.Settings.Select(settingWithName => settingWithName.ConvertToApi()).ToList();
      }
    }

    private static DeviceSetting ConvertToApi(this Data.ExternalDeviceSetting setting)
    {
      if (setting == null)
        throw new ArgumentNullException(nameof(setting));

      // Type checks run in order and the first match wins; a setting that matches none of the four
      // kinds gives null at the end.
      var booleanSetting = setting as Data.ExternalDeviceBooleanSetting;
      if (booleanSetting != null)
      {
        return new DeviceBooleanSetting
        {
          Name = booleanSetting.Name,
          Value = booleanSetting.Value,
          Label = booleanSetting.Label,
        };
      }

      var customEnumSetting = setting as Data.ExternalDeviceCustomEnumSetting;
      if (customEnumSetting != null)
      {
        var apiSetting = new DeviceCustomEnumSetting
        {
          Name = customEnumSetting.Name,
          Label = customEnumSetting.Label,
          IsList = customEnumSetting.IsList,
          Values = new List<DeviceCustomEnumSettingValue>()
        };

        // Enum choices are copied in order, each keeping its IsDefault flag, so the default choice
        // survives the conversion.
        foreach (var extValue in customEnumSetting.Values)
          apiSetting.Values.Add(new DeviceCustomEnumSettingValue
          {
            Name = extValue.Name,
            Label = extValue.Label,
            IsDefault = extValue.IsDefault
          });

        return apiSetting;
      }

      var numberSetting = setting as Data.ExternalDeviceNumberSetting;
      if (numberSetting != null)
      {
        // The number kind is converted by a separate helper, while value and bounds are copied
        // unchanged.
        return new DeviceNumberSetting
        {
          Name = numberSetting.Name,
          Label = numberSetting.Label,
          Value = numberSetting.Value,
          MaxValue = numberSetting.MaxValue,
          MinValue = numberSetting.MinValue,
          SettingKind = DeviceNumberSettingKindExtensions.ConvertToApi(numberSetting.SettingKind),
        };
      }

      var stringSetting = setting as Data.ExternalDeviceStringSetting;
      if (stringSetting != null)
      {
        // AllowedValues always starts empty; nothing from the source setting feeds it.
        return new DeviceStringSetting
        {
          Name = stringSetting.Name,
          Label = stringSetting.Label,
          Value = stringSetting.Value,
          MaxLength = stringSetting.MaxLength,
          AllowedValues = new List<string>(),
        };
      }

      return null;
    }

    private static CorrectionDocumentType ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.FfdDocumentType type)
    {
      // Only Sale and Buy have API counterparts, as SELL and BUY; any other document type throws.
      if (type == Brarovo.CashServer.Services.Data.AgentTasks.FfdDocumentType.Sale)
        return CorrectionDocumentType.SELL;
      if (type == Brarovo.CashServer.Services.Data.AgentTasks.FfdDocumentType.Buy)
        return CorrectionDocumentType.BUY;

      throw new ArgumentOutOfRangeException(nameof(type), type, null);
    }

    /// <summary>
    /// Only OwnInitiative (SELF) and Warrant (PRESCRIPTION) are supported; any other correction reason throws.
    /// </summary>
    private static CorrectionReasonEnum ConvertToApi(this CorrectionReason type)
    {
      if (type == CorrectionReason.OwnInitiative)
        return CorrectionReasonEnum.SELF;
      if (type == CorrectionReason.Warrant)
        return CorrectionReasonEnum.PRESCRIPTION;

      throw new ArgumentOutOfRangeException(nameof(type), type, null);
    }

    /// <summary>
    /// Copies name, taxpayer id and phone number into the API contractor.
    /// </summary>
    internal static Res.Contractor ConvertToApi(this Brarovo.Common.Contractor task)
    {
      if (task == null)
        throw new ArgumentNullException(nameof(task));

      return new Res.Contractor(task.Name, task.TaxpayerId, task.PhoneNumber);
    }

    /// <summary>
    /// Конвертация расширений чека в объект для передачи через Api
    /// </summary>
    /// <param name="extensions">Расширения чека</param>
    /// <returns>Расширения чека для передачи через Api</returns>
    public static CashRegisterChequeExtensions ConvertToApi(this Brarovo.CashServer.Services.Data.CashRegisterChequeExtensions extensions)
    {
      if (extensions == null)
        throw new ArgumentNullException(nameof(extensions));

      // Both before and after cheque content are passed through along with the past order id and
      // number.
      return new CashRegisterChequeExtensions(extensions.BeforeCheque, extensions.AfterCheque, extensions.PastOrderId, extensions.PastOrderNumber);
    }

    /// <summary>
    /// Конвертация расширений чека из объектов api в объекты, передаваемые через taskkiller
    /// </summary>
    /// <param name="chequeExtensions"></param>
    public static Brarovo.CashServer.Services.Data.CashRegisterChequeExtensions ConvertToBrarovo(this CashRegisterChequeExtensions chequeExtensions)
    {
      // Only the Markup of each document is kept; Select is deferred, so the markup is read when
      // the sequences are enumerated, not at this point.
      return new Brarovo.CashServer.Services.Data.CashRegisterChequeExtensions(
        chequeExtensions.BeforeCheque.Select(d => d.Markup),
        chequeExtensions.AfterCheque.Select(d => d.Markup),
        chequeExtensions.PastOrderId,
        chequeExtensions.PastOrderNumber);
    }

    /// <summary>
    /// Конвертирует DTO в задачу
    /// </summary>
    /// <param name="task">Задача в api</param>
    /// <param name="deviceId">Идентификатор устройства, для которого предназначена задача</param>
    public static Data.ChequeTask ConvertToBrarovo(this Res.ChequeTask task, Guid deviceId)
    {
      if (task == null) throw new ArgumentNullException(nameof(task));

      // Card payments and sales are collected into local lists first and attached to the task only
      // after all scalar fields are set; null source lists give no entries.
      var chequeCardPayments = new List<Data.ChequeCardPayment>();

      if (task.CardPayments != null)
      {
        foreach (var cardPayment in task.CardPayments)
        {
          // The register id and the default non-cash flag are set after construction, as they are
          // not constructor arguments.
          chequeCardPayments.Add(new Data.ChequeCardPayment(cardPayment.Name, cardPayment.Sum, cardPayment.Comment)
          {
            PaymentRegisterId = cardPayment.PaymentRegisterId,
            IsDefaultNonCash = cardPayment.IsDefaultNonCash
          });
        }
      }

      var chequeSales = new List<Data.ChequeSale>();

      if (task.Sales != null)
      {
        foreach (var sale in task.Sales)
        {
          // Contractor stays null when the sale has none; TransferType is converted for every sale
          // and throws on an unmapped value.
          chequeSales.Add(new Data.ChequeSale(sale.Name, sale.Price, sale.Amount, sale.Section, sale.Vat, sale.DiscountSum, sale.IncreaseSum, sale.Sum)
          {
            TaxId = sale.TaxId,
            GuestName = sale.GuestName,
            Code = sale.Code,
            IsTaxable = sale.IsTaxable,
            Discount = sale.Discount,
            Increase = sale.Increase,
            Contractor = sale.Contractor?.ConvertToBrarovo(),
            TransferType = sale.TransferType.ConvertToBrarovo(),
            ItemCategory = sale.ItemCategory,
            ProductId = sale.ProductId,
            Comment = sale.Comment,
            CommodityCode = sale.CommodityCode,
            GtinCode = sale.GtinCode
          });
        }
      }

      // A task with no id gets a new one. The third constructor argument is always null.
      var chequeTask = new Data.ChequeTask(task.Id ?? Guid.NewGuid(), deviceId, null, task.IsRefund, task.IsCancellation, task.CashPayment, task.OrderId)
      {
        CashPayment = task.CashPayment,
        SettlementAddress = task.SettlementAddress,
        SettlementPlace = task.SettlementPlace
      };

      // The refund flag of the DTO is stored as Storno on the domain task, next to the
      // cancellation data.
      chequeTask.Storno = task.IsRefund;
      chequeTask.IsCancellation = task.IsCancellation;
      chequeTask.CancellingSaleNumber = task.CancellingSaleNumber;
      // The DTO's percent fields feed Discount and Increase, while the absolute amounts go to
      // DiscountSum and IncreaseSum.
      chequeTask.Discount = task.DiscountPercent;
      chequeTask.Increase = task.IncreasePercent;
      chequeTask.ResultSum = task.ResultSum;
      chequeTask.DiscountSum = task.DiscountSum;
      chequeTask.IncreaseSum = task.IncreaseSum;
      chequeTask.OrderNum = task.OrderNumber;
      chequeTask.TableNum = task.TableNum;
      chequeTask.PrintNds = task.PrintVat;
      chequeTask.PrintArticle = task.PrintArticle;
      // Text before and after the cheque is copied as plain strings here, separate from the
      // markup-based cheque extensions.
      chequeTask.TextAfterChequeString = task.TextAfterCheque;
      chequeTask.TextBeforeChequeString = task.TextBeforeCheque;
      chequeTask.CashierName = task.CashierName;
      chequeTask.CashierId = task.CashierId;
      chequeTask.CashierTaxpayerId = task.CashierTaxpayerId;
      chequeTask.IsPrepay = task.IsPrepay;
      chequeTask.PrepaymentSum = task.PrepaymentSum;
      chequeTask.RoundSum = task.RoundSum;
      chequeTask.BillNumber = task.BillNumber;
      chequeTask.OperationTime = task.OperationTime;
      chequeTask.IsOfdElectronicChequeOnly = task.IsOfdElectronicChequeOnly;
      chequeTask.OfdPhoneNumber = task.OfdPhoneNumber;
      chequeTask.OfdEmail = task.OfdEmail;
      // Throws ArgumentOutOfRangeException for an undefined taxation value, so a cheque with a bad
      // value is not converted at all.
      chequeTask.TaxationSystem = task.TaxationSystem.ConvertToBrarovo();
      // Sales and card payments are appended in the order they arrived in the DTO.
      chequeTask.Sales.AddRange(chequeSales);
      chequeTask.CardPayments.AddRange(chequeCardPayments);

      return chequeTask;
    }

    private static Brarovo.Common.Contractor ConvertToBrarovo(this Res.Contractor task)
    {
      if (task == null) throw new ArgumentNullException(nameof(task));

      // The API contractor carries no agent type, so every contractor built here is marked as
      // COMMISSIONER.
      return new Brarovo.Common.Contractor(task.Name, task.TaxpayerId, task.PhoneNumber, Data.FfdAgentType.COMMISSIONER);
    }
  }
}
