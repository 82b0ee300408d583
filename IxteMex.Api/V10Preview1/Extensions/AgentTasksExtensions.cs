/*
 * Translates data between the cash-server model in the Brarovo namespaces and the api model loaded
 * through the IxteMexApiV10Preview1 alias, in both directions. ConvertToApi overloads go from
 * server to api, and ConvertToBrarovo overloads go from api to server; C# overload resolution
 * picks the one that matches the receiver's type. Composite converters for cheque tasks, cheque
 * sales, device settings and fiscal tags call the smaller converters for nested parts and for the
 * enum mappings at the end. The class holds no fields, and each call builds new objects. Null and
 * unknown input is handled per method: many throw, some return null or an empty list, and some
 * callers replace a null mapping with a default.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Results;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Settings;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Print;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    using Data = Brarovo.Data;
    using AgentTasks = Brarovo.CashServer.Services.Data.AgentTasks;

    /// <summary>
    /// Методы расширения для интеграции модулей с api
    /// </summary>
    static class AgentTasksExtensions
    {
        #region Методы расширения для получения данных моделей api

        #region Задания

        /// <summary>
        /// Конвертирует данные полей статуса из pos-сервера в api-представление
        /// </summary>
        public static List<IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField> ConvertToApi(this IReadOnlyCollection<Data.CashRegisterStatusField> statusFields)
        {
            // A null collection throws at once. Otherwise each status field is mapped by name
            // through the status-field converter near the end, so the result has the same count
            // and order as the input.
            if (statusFields == null)
                throw new ArgumentNullException(nameof(statusFields));

            return statusFields.Select(ConvertToApi).ToList();
        }

        /// <summary>
        /// Конвертирует данные настроек устройства из pos-сервера в api-представление
        /// </summary>
        public static IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Settings.DeviceSettings ConvertToApi(this Data.DeviceSettings settings, Guid deviceId)
        {
            // Null settings throw. The concrete api type of the result follows the runtime server
            // type: cash-register settings get the richer CashRegisterSettings, and anything else
            // gets the plain DeviceSettings.
            if (settings == null) throw new ArgumentNullException(nameof(settings));

            // This cash-register check comes before the generic path below, because that path
            // fills only the fields shared by every settings kind.
            if (settings is Data.ExternalCashRegisterSettings crSettings)
            {
                var externalSettings = new IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Settings.CashRegisterSettings();
                // The shared fields are filled first: device id, autorun and name, plus factory
                // code, description and the setting list when the object is also an
                // ExternalDeviceSettings. The cash-register-specific fields follow.
                FillApiExternalDeviceSettings(externalSettings, crSettings, deviceId);

                // The per-kind setting converter returns the base DeviceSetting, so its result is
                // cast back to the specific kind. A null source stays null through ?. and through
                // the cast. A setting of a different kind would make the cast throw
                // InvalidCastException.
                externalSettings.Font0Width = (DeviceNumberSetting) crSettings.Font0Width?.ConvertToApi();
                externalSettings.OfdProtocolVersion = (DeviceCustomEnumSetting) crSettings.OfdProtocolVersion?.ConvertToApi();
                // Payment and tax items are projected one to one into new api objects. Both server
                // lists must be non-null, because Select throws ArgumentNullException on a null
                // source.
                externalSettings.FiscalRegisterPaymentTypes = crSettings.FiscalRegisterPaymentItems.Select(paymentItem => new FiscalRegisterPaymentType {Id = paymentItem.PaymentId, Name = paymentItem.PaymentName}).ToList();
                externalSettings.FiscalRegisterTaxItems = crSettings.FiscalRegisterTaxItems.Select(taxItem => new FiscalRegisterTaxItem(taxItem.TaxId, taxItem.IsTaxable, taxItem.IsCalculated, taxItem.TaxPercent, taxItem.TaxName)).ToList();

                // The cash-register result is returned through the base return type, so callers
                // that need the extra fields must test its runtime type.
                return externalSettings;
            }

            // Every settings type other than ExternalCashRegisterSettings takes this path,
            // including plain external device settings.
            var result = new IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Settings.DeviceSettings();
            FillApiExternalDeviceSettings(result, settings, deviceId);
            return result;
        }

        /// <summary>
        /// Fills the fields common to every device settings object. The external part is filled
        /// only when settings is an ExternalDeviceSettings. Both arguments are required, and a null
        /// one throws before anything is written to apiSettings.
        /// </summary>
        private static void FillApiExternalDeviceSettings(
            IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Settings.DeviceSettings apiSettings,
            Data.DeviceSettings settings,
            Guid deviceId)
        {
            if (apiSettings == null) throw new ArgumentNullException(nameof(apiSettings));
            if (settings == null) throw new ArgumentNullException(nameof(settings));

            // The device id comes from the caller, not from the server settings object, which
            // carries none here.
            apiSettings.DeviceId = deviceId;
            apiSettings.Autorun = settings.Autorun;
            apiSettings.FriendlyName = settings.FriendlyName;

            // The as-cast gives null for settings that are not external, and those keep only the
            // three fields set above.
            var externalSettings = settings as Data.ExternalDeviceSettings;
            if (externalSettings != null)
            {
                // A null factory code or description becomes an empty string, so objects filled
                // here never carry null in these two fields.
                apiSettings.FactoryCode = externalSettings.FactoryCode ?? string.Empty;
                apiSettings.Description = externalSettings.Description ?? string.Empty;
                // Each setting goes through the per-kind converter below. A setting of an
                // unrecognized kind becomes a null entry in the list, not a skipped one, so the
                // list keeps the source count.
                apiSettings.Settings = externalSettings.Settings.Select(ConvertToApi).ToList();
            }
        }

        /// <summary>
        /// Конвертирует данные настройки устройства из pos-сервера в api-представление
        /// </summary>
        internal static IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Settings.DeviceSetting ConvertToApi(this Data.ExternalDeviceSetting setting)
        {
            // The switch chooses the api class by the runtime type of the server setting. Patterns
            // are tested in the order written, so a type deriving from more than one listed type
            // would match the earliest case.
            if (setting == null) throw new ArgumentNullException(nameof(setting));

            switch (setting)
            {
                case Data.ExternalDeviceBooleanSetting bSetting:
                    return new IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Settings.DeviceBooleanSetting
                    {
                        Name = bSetting.Name,
                        Value = bSetting.Value,
                        Label = bSetting.Label,
                    };
                // Each enum choice is copied into a new api value object with its name, label and
                // default flag. The Values list of the source must be non-null.
                case Data.ExternalDeviceCustomEnumSetting cSetting:
                    return new IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Settings.DeviceCustomEnumSetting
                    {
                        Name = cSetting.Name,
                        Label = cSetting.Label,
                        IsList = cSetting.IsList,
                        Values = cSetting.Values.Select(s => new IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Settings.DeviceCustomEnumSettingValue
                        {
                            Name = s.Name,
                            Label = s.Label,
                            IsDefault = s.IsDefault
                        }).ToList()
                    };
                // Value, minimum and maximum are copied without any check that the value lies
                // between them.
                case Data.ExternalDeviceNumberSetting nSetting:
                    return new IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Settings.DeviceNumberSetting
                    {
                        Name = nSetting.Name,
                        Label = nSetting.Label,
                        Value = nSetting.Value,
                        MaxValue = nSetting.MaxValue,
                        MinValue = nSetting.MinValue,
                        SettingKind = nSetting.SettingKind.ConvertToApi(),
                    };
                // AllowedValues is always a fresh empty list here, whatever the server setting
                // holds.
                case Data.ExternalDeviceStringSetting sSetting:
                    return new IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Settings.DeviceStringSetting
                    {
                        Name = sSetting.Name,
                        Label = sSetting.Label,
                        Value = sSetting.Value,
                        MaxLength = sSetting.MaxLength,
                        AllowedValues = new List<string>(),
                    };
                // An unrecognized setting kind yields null instead of an exception, and the list
                // projections that call this method keep that null.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Конвертирует данные задания на проверку чека в api-представление
        /// </summary>
        internal static IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks.Contractor ConvertToApi(this Brarovo.Common.Contractor task)
        {
            // A null contractor throws. The agent type is matched by name, and when it has no api
            // counterpart the mapping returns null and Commissioner is used. For example, a server
            // value named AGENT becomes Agent, while an unmatched name becomes Commissioner.
            if (task == null) throw new ArgumentNullException(nameof(task));

            return new IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks.Contractor(
                task.Name,
                task.TaxpayerId,
                task.PhoneNumber,
                task.FfdAgentType.ConvertToApi() ?? FfdAgentType.Commissioner);
        }

        /// <summary>
        /// Конвертирует данные задания на проверку чека в api-представление
        /// </summary>
        internal static IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks.Ffd12ChequeSaleData ConvertToApi(this Data.Ffd12ChequeSaleData task)
        {
            // Passes the six marking fields to the api constructor by position. The reverse
            // converter passes the same six values in the same order.
            if (task == null) throw new ArgumentNullException(nameof(task));

            return new IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks.Ffd12ChequeSaleData(
                task.MarkingCode,
                task.Status,
                task.IsFractionalAmount,
                task.AmountNumerator,
                task.AmountDenominator,
                task.Unit);
        }

        /// <summary>
        /// Конвертирует данные задания на проверку чека в api-представление
        /// </summary>
        internal static IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks.KzChequeSaleData ConvertToApi(this Data.KzChequeSaleData source)
        {
            // Only the unit is carried over for this data.
            if (source == null) throw new ArgumentNullException(nameof(source));

            return new IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks.KzChequeSaleData(source.Unit);
        }

        /// <summary>
        /// Конвертирует данные задания на проверку чека в api-представление
        /// </summary>
        internal static IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks.UkraineChequeSaleData ConvertToApi(this Data.UkraineChequeSaleData source)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));

            // A null MarkingCodes becomes an empty list. Otherwise ToList builds a new list, so
            // adding to the source collection afterwards does not change the api object.
            return new IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks.UkraineChequeSaleData(source.MarkingCodes?.ToList() ?? new List<string>(), source.ContainerBarcode);
        }

        /// <summary>
        /// Конвертирует данные задания на проверку чека в api-представление
        /// </summary>
        internal static IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks.UzChequeSaleData ConvertToApi(this Brarovo.Common.UzChequeSaleData source)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));

            // Only the fiscal code is carried over.
            return new IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks.UzChequeSaleData(source.FiscalCode);
        }

        /// <summary>
        /// Конвертирует данные задания cashserver api в api-представление
        /// </summary>
        public static CashRegisterChequeExtensions ConvertToApi(this Brarovo.CashServer.Services.Data.CashRegisterChequeExtensions extensions)
        {
            // A null argument throws. BeforeCheque and AfterCheque must be non-null sequences for
            // the Select calls.
            if (extensions == null) throw new ArgumentNullException(nameof(extensions));
            // Each before- and after-cheque element becomes the markup of a document; the past
            // order reference is passed through as it is.
            return new CashRegisterChequeExtensions(extensions.BeforeCheque.Select(markup => new Document { Markup = markup }).ToList(), extensions.AfterCheque.Select(markup => new Document { Markup = markup }).ToList(), extensions.PastOrderId, extensions.PastOrderNumber);
        }

        /// <summary>
        /// Конвертирует данные задания api в cashserver api-представление
        /// </summary>
        public static Brarovo.CashServer.Services.Data.CashRegisterChequeExtensions ConvertToBrarovo(this CashRegisterChequeExtensions chequeExtensions)
        {
            // This method has no null check, so a null argument fails with NullReferenceException
            // on BeforeCheque. The markup projections are passed as unevaluated Select sequences
            // rather than as lists.
            return new Brarovo.CashServer.Services.Data.CashRegisterChequeExtensions(
                chequeExtensions.BeforeCheque.Select(d => d.Markup), 
                chequeExtensions.AfterCheque.Select(d => d.Markup), 
                chequeExtensions.PastOrderId, 
                chequeExtensions.PastOrderNumber);
        }

        /// <summary>
        /// Конвертирует данные задания cashserver api в api-представление
        /// </summary>
        public static FfdDocumentType? ConvertToApi(this AgentTasks.FfdDocumentType type)
        {
            // Maps the four server document kinds one to one. Any other value gives null, which
            // the caller must handle. The correction-task converter reads .Value, so there it
            // throws InvalidOperationException.
            switch (type)
            {
                case AgentTasks.FfdDocumentType.Sale:
                    return FfdDocumentType.SellReceipt;
                case AgentTasks.FfdDocumentType.SaleRefund:
                    return FfdDocumentType.RefundSellReceipt;
                case AgentTasks.FfdDocumentType.Buy:
                    return FfdDocumentType.BuyReceipt;
                case AgentTasks.FfdDocumentType.BuyRefund:
                    return FfdDocumentType.RefundBuyReceipt;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Конвертирует данные задания api в cashserver api-представление
        /// </summary>
        public static AgentTasks.FfdDocumentType ConvertToBrarovo(this FfdDocumentType? type, ChequeTask task)
        {
            // An explicit api document type takes priority. A null or unlisted value falls through
            // to the derivation from the task's refund and buy flags.
            if (type != null)
            {
                switch (type.Value)
                {
                    case FfdDocumentType.SellReceipt:
                        return AgentTasks.FfdDocumentType.Sale;
                    case FfdDocumentType.RefundSellReceipt:
                        return AgentTasks.FfdDocumentType.SaleRefund;
                    case FfdDocumentType.BuyReceipt:
                        return AgentTasks.FfdDocumentType.Buy;
                    case FfdDocumentType.RefundBuyReceipt:
                        return AgentTasks.FfdDocumentType.BuyRefund;
                }
            }

            // The two flags choose one of four kinds. Examples: IsRefund true and IsBuy false
            // gives SaleRefund; IsRefund true and IsBuy true gives BuyRefund; IsRefund false and
            // IsBuy true gives Buy; both false gives Sale.
            return task.IsRefund
                ? !task.IsBuy
                    ? AgentTasks.FfdDocumentType.SaleRefund
                    : AgentTasks.FfdDocumentType.BuyRefund
                : task.IsBuy
                    ? AgentTasks.FfdDocumentType.Buy
                    : AgentTasks.FfdDocumentType.Sale;
        }

        /// <summary>
        /// Конвертирует данные задания cashserver api в api-представление
        /// </summary>
        public static ChequeSale ConvertToApi(this Data.ChequeSale sale)
        {
            // Comment lines are not sent to the api. A null sale or a comment sale returns null,
            // and the list overload then filters out those nulls.
            if (sale == null || sale.IsComment) return null;
            // Twelve values go through the constructor and the rest through the initializer. The
            // transfer type mapping throws ArgumentOutOfRangeException for a value outside its
            // seven cases, which aborts the whole sale. Contractor, country data and measuring
            // unit are converted only when present, through ?. A null FiscalTags list stays null,
            // and OrderItemIds is copied into a new list or stays null.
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
                OrderItemIds = sale.OrderItemIds?.ToList(),
            };
        }

        /// <summary>
        /// Конвертирует данные заданий cashserver api в api-представление
        /// </summary>
        public static List<ChequeSale> ConvertToApi(this List<Data.ChequeSale> sales)
        {
            // Nulls from comment sales are removed after conversion. For example, three sales of
            // which one is a comment give a two-element list. A null list throws
            // ArgumentNullException from Select.
            return sales.Select(ConvertToApi).Where(sale => sale != null).ToList();
        }

        /// <summary>
        /// Конвертирует данные заданий api в cashserver api-представление
        /// </summary>
        public static List<Data.ChequeSale> ConvertToBrarovo(this List<ChequeSale> sales)
        {
            // A null api list gives an empty server list rather than null. Each element goes
            // through the ChequeSale converter in the order-details region, which throws on a null
            // element.
            return sales?.Select(ConvertToBrarovo).ToList() ?? new List<Data.ChequeSale>();
        }

        /// <summary>
        /// Конвертирует данные фискальных тегов из cashserver api в api-представление
        /// </summary>
        /// <param name="fiscalTags">данные фискальных тегов из cashserver api</param>
        public static List<FiscalTag> ConvertToApi(this List<Data.FiscalTag> fiscalTags)
        {
            // Null stays null here, so the api sale's FiscalTags is null when the server sale had
            // none. Each tag is converted recursively together with its children.
            if (fiscalTags == null) return null;

            return fiscalTags.Select(ConvertToApi).ToList();
        }

        /// <summary>
        /// Конвертирует данные фискальных тегов из api в cashserver api-представление
        /// </summary>
        /// <param name="fiscalTags">данные фискальных тегов из api</param>
        public static List<Data.FiscalTag> ConvertToBrarovo(this List<FiscalTag> fiscalTags)
        {
            // Same null rule in the api-to-server direction. The ChequeSale converter below does
            // not call this overload: it maps a null tag list to an empty one instead.
            if (fiscalTags == null) return null;

            return fiscalTags.Select(ConvertToBrarovo).ToList();
        }


        /// <summary>
        /// Конвертирует данные задания api в cashserver api-представление
        /// </summary>
        public static Data.ChequeTask ConvertToBrarovo(this ChequeTask task, Guid deviceId)
        {
            // Builds the server cheque task for the given device. Payments and sales are converted
            // first, then the task object is created, and only after that are its collections
            // filled.
            if (task == null) throw new ArgumentNullException(nameof(task));

            // Cash payments are built as the same ChequeCardPayment type as card payments, with
            // the same fields. A null api list simply leaves the server list empty.
            var cashPayments = new List<Data.ChequeCardPayment>();
            if (task.CashPayments != null) cashPayments.AddRange(task.CashPayments.Select(el => new Data.ChequeCardPayment(el.Name, el.Sum, el.Comment) { PaymentRegisterId = el.PaymentRegisterId, IsDefaultNonCash = el.IsDefaultNonCash}));

            var cardPayments = new List<Data.ChequeCardPayment>();
            // Card payments follow the same rule: a null list gives no entries, and each entry
            // keeps its register id and its default non-cash flag.
            if (task.CardPayments != null) cardPayments.AddRange(task.CardPayments.Select(el => new Data.ChequeCardPayment(el.Name, el.Sum, el.Comment)  { PaymentRegisterId = el.PaymentRegisterId, IsDefaultNonCash = el.IsDefaultNonCash }));
            
            // A null Sales list gives an empty server list, while a null element inside it throws.
            // Comment filtering happens only in the server-to-api direction, so nothing is dropped
            // here.
            var chequeSales = task.Sales.ConvertToBrarovo();

            // The same cash payment value goes to the constructor and again to the CashPayment
            // initializer below.
            var cashPayment = task.CashPayment;

            // A missing api id is replaced by a fresh Guid. Refund, cancellation and cash payment
            // are given both to the constructor and in the initializer, and the initializer runs
            // second. Both cheque texts are stored through ToString and must be non-null. A null
            // CashierId becomes Guid.Empty. IsPrepay is true when PrepaymentIds has at least one
            // id, for example two ids give true and none give false. DocumentType uses the
            // explicit api type or falls back to the flags.
            var chequeTask = new Data.ChequeTask(
                task.Id ?? Guid.NewGuid(), 
                deviceId,
                null,
                task.IsRefund,
                task.IsCancellation,
                cashPayment,
                task.OrderId)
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
                IsPrepay = task.PrepaymentIds.Count > 0,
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
            };
            // The Sales, CashPayments, CardPayments and PrepaymentIds collections of the new task
            // are appended to rather than replaced, so they must already exist on the object.
            // PrepaymentIds of the api task must be non-null here too, as IsPrepay already
            // required.
            chequeTask.Sales.AddRange(chequeSales);
            chequeTask.CashPayments.AddRange(cashPayments);
            chequeTask.CardPayments.AddRange(cardPayments);
            chequeTask.PrepaymentIds.AddRange(task.PrepaymentIds);

            return chequeTask;
        }

        /// <summary>
        /// Api-to-server contractor conversion. A null contractor throws. The agent type is cast to
        /// a nullable so that the nullable overload is chosen.
        /// </summary>
        private static Brarovo.Common.Contractor ConvertToBrarovo(this IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks.Contractor task)
        {
            if (task == null) throw new ArgumentNullException(nameof(task));

            // An agent type with no server counterpart maps to null and is replaced by
            // COMMISSIONER, which mirrors the Commissioner default of the api-direction converter.
            return new Brarovo.Common.Contractor(
                task.Name,
                task.TaxpayerId,
                task.PhoneNumber,
                ((FfdAgentType?)task.AgentType).ConvertToBrarovo() ?? Data.FfdAgentType.COMMISSIONER);
        }

        /// <summary>
        /// Конвертирует данные задания на проверку чека в cashserver api-представление
        /// </summary>
        internal static Brarovo.Data.Ffd12ChequeSaleData ConvertToBrarovo(this IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks.Ffd12ChequeSaleData ffd12)
        {
            // Mirror of the api-direction marking converter: the same six values are passed in the
            // same order.
            if (ffd12 == null) throw new ArgumentNullException(nameof(ffd12));

            return new Brarovo.Data.Ffd12ChequeSaleData(
                ffd12.MarkingCode,
                ffd12.Status,
                ffd12.IsFractionalAmount,
                ffd12.AmountNumerator,
                ffd12.AmountDenominator,
                ffd12.Unit);
        }

        /// <summary>
        /// Конвертирует данные задания на проверку чека в cashserver api-представление
        /// </summary>
        internal static Brarovo.Data.KzChequeSaleData ConvertToBrarovo(this IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks.KzChequeSaleData source)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));

            return new Brarovo.Data.KzChequeSaleData(source.Unit);
        }

        /// <summary>
        /// Конвертирует данные задания на проверку чека в cashserver api-представление
        /// </summary>
        internal static Brarovo.Data.UkraineChequeSaleData ConvertToBrarovo(this IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks.UkraineChequeSaleData source)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));

            // A null MarkingCodes becomes an empty list, and otherwise the codes are copied into a
            // new list.
            return new Brarovo.Data.UkraineChequeSaleData(source.MarkingCodes?.ToList() ?? new List<string>(), source.ContainerBarcode);
        }

        /// <summary>
        /// Конвертирует данные задания на проверку чека в cashserver api-представление
        /// </summary>
        internal static Brarovo.Common.UzChequeSaleData ConvertToBrarovo(this IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks.UzChequeSaleData source)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));

            return new Brarovo.Common.UzChequeSaleData(source.FiscalCode);
        }

        /// <summary>
        /// Конвертирует данные задания cashserver api в api-представление
        /// </summary>
        internal static GetCashRegisterStatusTask ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.GetCashRegisterStatusTask task)
        {
            // A null task throws. Status fields are converted by the collection overload at the
            // top, so a null StatusFields also throws there.
            if (task == null) throw new ArgumentNullException(nameof(task));

            return new GetCashRegisterStatusTask(task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId)
            {
                StatusFields = task.StatusFields.ConvertToApi()
            };
        }

        /// <summary>
        /// Конвертирует данные задания cashserver api в api-представление
        /// </summary>
        internal static ConfigureDeviceSettingsTask ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.ConfigureDeviceSettingsTask task)
        {
            // A null task throws. Each server setting goes through the per-kind converter, so an
            // unknown kind becomes a null entry. Settings itself must be non-null.
            if (task == null) throw new ArgumentNullException(nameof(task));

            return new ConfigureDeviceSettingsTask(task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId)
            {
                Settings = task.Settings.Select(ConvertToApi).ToList()
            };
        }

        /// <summary>
        /// Конвертирует данные задания cashserver api в api-представление
        /// </summary>
        public static DirectIoTask ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.DirectIoTask task)
        {
            if (task == null) throw new ArgumentNullException(nameof(task));

            var commandCode = task.CommandCode;
            // Parameters become a dictionary keyed by name. A null parameter list gives a null
            // dictionary, and two parameters with the same name make ToDictionary throw
            // ArgumentException.
            var paramDict = task.Parameters?.ToDictionary(
                item => item.Name,
                item => item.Value);

            // The command code and the dictionary go first, followed by the id and the cashier
            // fields that every task constructor here takes.
            var apiTask = new DirectIoTask(
                commandCode, 
                paramDict, 
                task.Id, 
                task.CashierName, 
                task.CashierId, 
                task.CashierTaxpayerId);

            return apiTask;
        }

        /// <summary>
        /// Конвертирует данные задания api в cashserver api-представление
        /// </summary>
        public static Brarovo.CashServer.Services.Data.FrontAgentMessages.DirectIoTask ConvertToBrarovo(this IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks.DirectIoTask task, Guid deviceId)
        {
            if (task == null) throw new ArgumentNullException(nameof(task));

            // The second constructor argument is null, and the api task id is not passed on. The
            // command carries the code and its parameters as name/value pairs.
            return new Brarovo.CashServer.Services.Data.FrontAgentMessages.DirectIoTask(deviceId, null,
                new Data.CommandExecute(task.CommandCode) { Parameters = task.Parameters?.Select(item => new Data.ParameterExecute(item.Key, item.Value)).ToList() })
            {
                // A missing api cashier id becomes Guid.Empty on the server side.
                CashierName = task.CashierName,
                CashierId = task.CashierId ?? Guid.Empty,
                CashierTaxpayerId = task.CashierTaxpayerId
            };
        }

        /// <summary>
        /// Конвертирует данные задания api в cashserver api-представление
        /// </summary>
        public static Brarovo.CashServer.Services.Data.FrontAgentMessages.CheckFfd12MarkingTask ConvertToBrarovo(this IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks.CheckFfd12MarkingTask task, Guid deviceId)
        {
            // A null task throws. The sale is converted by the same ChequeSale converter used for
            // full cheques, so it must be non-null and follows the same defaults for empty lists.
            if (task == null) throw new ArgumentNullException(nameof(task));

            return new Brarovo.CashServer.Services.Data.FrontAgentMessages.CheckFfd12MarkingTask(deviceId, null, task.ChequeSale.ConvertToBrarovo())
            {
                CashierName = task.CashierName,
                CashierId = task.CashierId ?? Guid.Empty,
                CashierTaxpayerId = task.CashierTaxpayerId
            };
        }

        /// <summary>
        /// Конвертирует данные задания cashserver api в api-представление
        /// </summary>
        public static PrinterDriverParameters ConvertToApi(this Brarovo.CashServer.Services.Data.Device.IPrinterDriverParameters parameters)
        {
            // Needs a non-null parameters object. A null one skips the cash-register branch and
            // then fails on the first shared property read.
            PrinterDriverParameters result;

            // Cash-register driver parameters get the richer api type with their capability flags,
            // and other printers get the base type. The font, page, margin and print-capability
            // values below are copied in both cases.
            if (parameters is Brarovo.CashServer.Services.Data.Device.ICashRegisterDriverParameters crParams)
            {
                result = new CashRegisterDriverParameters
                {
                    CanPrintText = crParams.CanPrintText,
                    ZeroCashOnClose = crParams.ZeroCashOnClose,
                    IsCancellationSupported = crParams.IsCancellationSupported,
                    IsBillTaskSupported = crParams.IsBillTaskSupported,
                    NeedToCheckBillNumber = crParams.NeedToCheckBillNumber,
                    IsRegisterStatusSupported = crParams.IsRegisterStatusSupported,
                    PrintNonFiscalPrepayCheque = crParams.PrintNonFiscalPrepayCheque,
                    PrintDetailedChequeWithPrepay = crParams.PrintDetailedChequeWithPrepay,
                    IsCustomDuplicateCheckSupported = crParams.IsCustomDuplicateCheckSupported,
                    IsBuyChequeSupported = crParams.IsBuyChequeSupported,
                    IsMultipleMarkingCodesPerUnitSupported = crParams.IsMultipleMarkingCodesPerUnitSupported,
                };
            }
            else
                result = new PrinterDriverParameters();

            // These shared values are assigned through the base type, so they land on whichever
            // concrete object was created above.
            result.Font0Width = parameters.Font0Width;
            result.Font1Width = parameters.Font1Width;
            result.Font2Width = parameters.Font2Width;
            result.PageWidth = parameters.PageWidth;
            result.PageHeight = parameters.PageHeight;
            result.Dpi = parameters.Dpi;
            result.MarginLeft = parameters.MarginLeft;
            result.MarginRight = parameters.MarginRight;
            result.MarginTop = parameters.MarginTop;
            result.MarginBottom = parameters.MarginBottom;
            result.CanUseFontSizes = parameters.CanUseFontSizes;
            result.CanPrintBarcode = parameters.CanPrintBarCode;
            result.CanPrintLogo = parameters.CanPrintLogo;
            result.CanPrintQRCode = parameters.CanPrintQRCode;
            result.CanPrintImage = parameters.CanPrintImage;

            return result;
        }

        /// <summary>
        /// This method has no null check. The cheque-sale converters call it only when the
        /// measuring unit is non-null. FullName, Name and Code are passed in the same order in both
        /// directions.
        /// </summary>
        internal static Data.MeasuringUnitInfo ConvertToBrarovo(this IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks.MeasuringUnitInfo source) => new Data.MeasuringUnitInfo(source.FullName, source.Name, source.Code);

        /// <summary>
        /// Reverse of the line above with the same argument order. It is reached only through ?. on
        /// a unit that may be null.
        /// </summary>
        internal static IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks.MeasuringUnitInfo ConvertToApi(this Data.MeasuringUnitInfo source) => new IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks.MeasuringUnitInfo(source.FullName, source.Name, source.Code);

        /// <summary>
        /// Конвертирует данные задания cashserver api в api-представление
        /// </summary>
        public static SendPluTask ConvertToApi(this Data.SendPluTask task)
        {
            // A null task throws. A null Items list becomes an empty api list; the private list
            // overload itself throws on null, so this guard is what lets a task without items
            // through.
            if (task == null) throw new ArgumentNullException(nameof(task));

            var items = task.Items?.ConvertToApi() ?? new List<SendPluItem>();

            return new SendPluTask(
                items,
                task.ResetBuffer,
                task.StartUpload);
        }

        /// <summary>
        /// A null item throws. A missing PluItemId becomes Guid.Empty, and the remaining fields are
        /// copied unchanged.
        /// </summary>
        private static SendPluItem ConvertToApi(this Data.SendPluItem item)
        {
            if (item == null) throw new ArgumentNullException(nameof(item));

            var nutrition = item.NutritionValue;
            // Nutrition is sent only when at least one of its four values is set. Example:
            // Calories 120 with the rest null gives a nutrition object with Calories 120 and three
            // nulls. A nutrition object whose four values are all null, or no nutrition object at
            // all, gives NutritionValue null.
            var hasNutritionValue = nutrition?.Calories != null || nutrition?.Protein != null || nutrition?.Fat != null || nutrition?.Carbohydrate != null;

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
                NutritionValue = hasNutritionValue
                    ? new SendPluItemNutritionValue
                        {
                            Calories = nutrition.Calories,
                            Protein = nutrition.Protein,
                            Fat = nutrition.Fat,
                            Carbohydrate = nutrition.Carbohydrate
                        }
                    : null
            };
        }

        /// <summary>
        /// Keeps order and count. A null element throws through the item converter.
        /// </summary>
        private static List<SendPluItem> ConvertToApi(this List<Data.SendPluItem> items)
        {
            if (items == null) throw new ArgumentNullException(nameof(items));

            return items.Select(ConvertToApi).ToList();
        }

        /// <summary>
        /// Конвертирует данные задания cashserver api в api-представление
        /// </summary>
        public static Ffd10CorrectionTask ConvertToApi(this AgentTasks.Ffd10CorrectionTask task)
        {
            // A null task throws. A null NdsSum gives an empty VatSum list rather than null.
            if (task == null) throw new ArgumentNullException(nameof(task));

            var ndsSums = new List<CashRegisterVatData>();
            // Each VAT entry passes its tax identity and rate through the constructor, and its
            // amount and taxable-sum values with their presence flags through the initializer.
            if (task.NdsSum != null) ndsSums.AddRange(task.NdsSum.Select(el => new CashRegisterVatData(el.TaxId, el.IsTaxable, el.IsCalculated, el.TaxPercent, el.TaxName)
                {
                    HaveTaxAmount = el.HaveTaxAmount,
                    TaxAmount = el.TaxAmount,
                    HaveTaxableSum = el.HaveTaxableSum,
                    TaxableSum = el.TaxableSum
            }));

            // DocumentType reads .Value from the nullable mapping, so a server document type other
            // than Sale, SaleRefund, Buy or BuyRefund throws InvalidOperationException. A
            // correction reason other than Warrant or OwnInitiative throws
            // ArgumentOutOfRangeException. A taxation system with an unmatched name gives null.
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
                VatSum = ndsSums
            };
        }
        #endregion Задания

        #region Детали заказа

        /// <summary>
        /// Конвертирует данные задания api в cashserver api-представление
        /// </summary>
        public static Data.ChequeSale ConvertToBrarovo(this ChequeSale task)
        {
            // A null sale throws. Eight values go through the constructor; Code and GuestName,
            // which the api-direction constructor takes, are set here in the initializer. Nested
            // optional data is converted only when it is non-null.
            if (task == null) throw new ArgumentNullException(nameof(task));

            // FiscalTags, Codes and OrderItemIds each fall back to an empty list, so none of them
            // stays null on the server sale. Null fiscal tag entries stay null in place. Codes is
            // a list of lists, and a null inner list becomes an empty one; for example [[a, b],
            // null] becomes [[a', b'], []]. TransferType throws for a value outside its seven
            // cases.
            return new Data.ChequeSale(task.Name, task.Price, task.Amount, task.Section, task.Vat, task.DiscountSum, task.IncreaseSum, task.Sum)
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
                Contractor = task.Contractor != null ? (task.Contractor).ConvertToBrarovo() : null,
                GtinCode = task.GtinCode,
                ProductId = task.ProductId,
                TaricCode = task.TaricCode,
                Ffd12 = task.Ffd12 != null ? (task.Ffd12).ConvertToBrarovo() : null,
                KzChequeSaleData = task.KzChequeSaleData != null ? (task.KzChequeSaleData).ConvertToBrarovo() : null,
                UkraineChequeSaleData = task.UkraineChequeSaleData != null ? (task.UkraineChequeSaleData).ConvertToBrarovo() : null,
                UzChequeSaleData = task.UzChequeSaleData != null ? (task.UzChequeSaleData).ConvertToBrarovo() : null,
                IsCalculated = task.IsCalculated,
                IsSplitVat = task.IsSplitVat,
                MeasuringUnit = task.MeasuringUnit != null ? task.MeasuringUnit.ConvertToBrarovo() : null,
                FiscalTags = task.FiscalTags?.Select(i => i != null ? i.ConvertToBrarovo() : null).ToList() ?? new List<Data.FiscalTag>(),
                Codes = task.Codes?.Select(i => i?.Select(j => j.ConvertToBrarovo()).ToList() ?? new List<Brarovo.Data.ChequeSaleIdentifierCode>()).ToList() ?? new List<List<Brarovo.Data.ChequeSaleIdentifierCode>>(),
                OrderItemIds = task.OrderItemIds?.ToList() ?? new List<Guid>(),
            };
        }

        /// <summary>
        /// Конвертирует данные задания api в cashserver api-представление
        /// </summary>
        public static Data.ChequeSaleIdentifierCode ConvertToBrarovo(this IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks.ChequeSaleIdentifierCode task)
        {
            // A null code throws, so a null entry inside an inner Codes list makes the whole sale
            // conversion fail.
            if (task == null) throw new ArgumentNullException(nameof(task));
            // Only Id and Code are copied.
            return new Data.ChequeSaleIdentifierCode {Id = task.Id, Code = task.Code};
        }

        /// <summary>
        /// Конвертирует данные задания cashserver api в api-представление
        /// </summary>
        public static IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks.FiscalTag ConvertToApi(this Data.FiscalTag task)
        {
            // A null tag throws. Children are converted by calling this same method, so nesting
            // depth equals recursion depth.
            if (task == null) throw new ArgumentNullException(nameof(task));

            // Null children stay null in their position, and a null ChildTags becomes an empty
            // list, so the api tag's ChildTags is never null.
            var childTags = task.ChildTags?.Select(i => i != null ? i.ConvertToApi() : null).ToList() ?? new List<IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks.FiscalTag>();

            var result = new IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks.FiscalTag
            {
                Code = task.Code,
                Value = task.Value,
                ChildTags = childTags
            };
            return result;
        }

        /// <summary>
        /// Конвертирует данные задания api в cashserver api-представление
        /// </summary>
        public static Data.FiscalTag ConvertToBrarovo(this IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks.FiscalTag task)
        {
            // Same recursion in the api-to-server direction, with the same rules for null children
            // and for a missing child list.
            if (task == null) throw new ArgumentNullException(nameof(task));

            var childTags = task.ChildTags?.Select(i => i != null ? i.ConvertToBrarovo() : null).ToList() ?? new List<Brarovo.Data.FiscalTag>();

            var result = new Brarovo.Data.FiscalTag
            {
                Code = task.Code,
                Value = task.Value,
                ChildTags = childTags
            };
            return result;
        }

        #endregion Детали заказа

        #region Customer Display Control

        /// <summary>
        /// Конвертирует данные задания cashserver api в api-представление
        /// </summary>
        public static CustomerDisplayTextTask ConvertToApi(this AgentTasks.CustomerDisplayTextTask task)
        {
            // A null task throws. The display timeout and the four corner texts are passed
            // straight through; no id or cashier fields are given to this task's constructor.
            if (task == null) throw new ArgumentNullException(nameof(task));

            return new CustomerDisplayTextTask(task.MaxShowTimeMillis, task.TopLeft, task.TopRight, task.BottomLeft, task.BottomRight);
        }
        #endregion Customer Display Control

        #region Общие операции

        /// <summary>
        /// Конвертирует данные задания cashserver api в api-представление
        /// </summary>
        public static ZReportTask ConvertToApi(this AgentTasks.ZReportTask task)
        {
            // Only the tape-printing flag is added to the id and cashier fields shared by the
            // report and session tasks.
            if (task == null) throw new ArgumentNullException(nameof(task));

            return new ZReportTask(task.PrintCashRegisterTape, task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId);
        }

        /// <summary>
        /// Конвертирует данные задания cashserver api в api-представление
        /// </summary>
        public static XReportTask ConvertToApi(this AgentTasks.XReportTask task)
        {
            if (task == null) throw new ArgumentNullException(nameof(task));

            // Carries only the id and cashier fields.
            return new XReportTask(task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId);
        }

        /// <summary>
        /// Конвертирует данные задания cashserver api в api-представление
        /// </summary>
        public static OpenSessionTask ConvertToApi(this AgentTasks.OpenSessionTask task)
        {
            if (task == null) throw new ArgumentNullException(nameof(task));


            // Carries only the id and cashier fields, like the X report.
            return new OpenSessionTask(task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId);
        }

        /// <summary>
        /// Конвертирует данные задания cashserver api в api-представление
        /// </summary>
        public static PrintTextTask ConvertToApi(this AgentTasks.PrintTextTask task)
        {
            if (task == null) throw new ArgumentNullException(nameof(task));

            // The document is passed to the api task without conversion.
            return new PrintTextTask(task.Document, task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId);
        }

        /// <summary>
        /// Конвертирует данные задания cashserver api в api-представление
        /// </summary>
        public static PayInTask ConvertToApi(this AgentTasks.PayInTask task)
        {
            if (task == null) throw new ArgumentNullException(nameof(task));

            // The sum is passed unchanged. Neither this method nor the pay-out converter checks
            // its sign or range.
            return new PayInTask(task.Sum, task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId);
        }

        /// <summary>
        /// Конвертирует данные задания cashserver api в api-представление
        /// </summary>
        public static PayOutTask ConvertToApi(this AgentTasks.PayOutTask task)
        {
            if (task == null) throw new ArgumentNullException(nameof(task));
            return new PayOutTask(task.Sum, task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId);
        }

        /// <summary>
        /// Конвертирует данные задания cashserver api в api-представление
        /// </summary>
        public static AutosearchDeviceSettingsTask ConvertToApi(this AgentTasks.AutosearchDeviceSettingsTask task)
        {
            if (task == null) throw new ArgumentNullException(nameof(task));

            // Carries only the id and cashier fields.
            return new AutosearchDeviceSettingsTask(task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId);
        }

        /// <summary>
        /// Конвертирует данные задания cashserver api в api-представление
        /// </summary>
        public static CheckFfd12MarkingTask ConvertToApi(this AgentTasks.CheckFfd12MarkingTask task)
        {
            if (task == null) throw new ArgumentNullException(nameof(task));
            // The sale goes through the api-direction sale converter, which returns null for a
            // comment sale, so ChequeSale can end up null here.
            return new CheckFfd12MarkingTask(task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId)
            {
                ChequeSale = task.ChequeSale.ConvertToApi()
            };
        }

        /// <summary>
        /// Конвертировать в задание api
        /// </summary>
        public static GetFiscalTagsTask ConvertToApi(this AgentTasks.GetFiscalTagsTask task)
        {
            if (task == null) throw new ArgumentNullException(nameof(task));
            // The fiscal document number is passed through unchanged.
            return new GetFiscalTagsTask(task.FdNumber, task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId);
        }

        #endregion Общие операции

        #region Конфигурация устройств

        /// <summary>
        /// Конвертировать в настройки api
        /// </summary>
        public static InternalCustomerDisplaySettings ConvertToApi(this Data.InternalCustomerDisplaySettings task)
        {
            if (task == null) throw new ArgumentNullException(nameof(task));
            // Passed by position: enabled flag, idle text, then character and row counts.
            return new InternalCustomerDisplaySettings(task.IsEnabled, task.IdleText, task.Chars, task.Rows);
        }

        #endregion Конфигурация устройств

        #region Коды идентификации товаров

        /// <summary>
        /// Конвертировать в задание api
        /// </summary>
        public static IdentifierCode ConvertToApi(this Brarovo.CashServer.Services.Data.Orders.IdentifierCode task)
        {
            if (task == null) throw new ArgumentNullException(nameof(task));
            // Only Value is copied.
            return new IdentifierCode {Value = task.Value};
        }

        /// <summary>
        /// Конвертировать в задание api
        /// </summary>
        public static CodeVerificationResult ConvertToApi(this Brarovo.CashServer.Services.Data.Orders.CodeVerificationResult task)
        {
            if (task == null) throw new ArgumentNullException(nameof(task));
            // Parameters is assigned as is, not converted, so both objects refer to the same
            // parameter value.
            return new CodeVerificationResult
            {
                IsAllowed = task.IsAllowed,
                Parameters = task.Parameters,
                UserMessage = task.UserMessage
            };
        }

        /// <summary>
        /// Конвертировать в задание api
        /// </summary>
        public static IdentifierCodeSupportResult ConvertToApi(this Brarovo.CashServer.Services.Data.Orders.IdentifierCodeSupportResult task)
        {
            if (task == null) throw new ArgumentNullException(nameof(task));
            // The support flag and the message are copied, and the handler flags go through a
            // ConvertToApi call of their own.
            return new IdentifierCodeSupportResult
            {
                IsSupported = task.IsSupported,
                CodeHandlerFlags = task.CodeHandlerFlags.ConvertToApi(),
                Message = task.Message
            };
        }

        /// <summary>
        /// Конвертировать в задание api
        /// </summary>
        public static Ffd12FiscalVerificationResult ConvertToApi(this Brarovo.CashServer.Services.Data.Orders.Ffd12FiscalVerificationResult task)
        {
            if (task == null) throw new ArgumentNullException(nameof(task));
            // Both validation results are assigned without conversion.
            return new Ffd12FiscalVerificationResult
            {
                LocalValidationResult = task.LocalValidationResult,
                OnlineValidationResult = task.OnlineValidationResult
            };
        }

        #endregion Коды идентификации товаров

        /// <summary>
        /// Warrant maps to ByOrder and OwnInitiative maps to ByProvider. Any other value throws
        /// ArgumentOutOfRangeException, so a new server reason needs a case here and in the reverse
        /// method.
        /// </summary>
        public static CorrectionReason ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.CorrectionReason type)
        {
            switch (type)
            {
                case Brarovo.CashServer.Services.Data.AgentTasks.CorrectionReason.Warrant:
                    return CorrectionReason.ByOrder;

                case Brarovo.CashServer.Services.Data.AgentTasks.CorrectionReason.OwnInitiative:
                    return CorrectionReason.ByProvider;

                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        /// <summary>
        /// Exact reverse of the mapping above, with the same throwing default.
        /// </summary>
        public static Brarovo.CashServer.Services.Data.AgentTasks.CorrectionReason ConvertToBrarovo(this CorrectionReason type)
        {
            switch (type)
            {
                case CorrectionReason.ByOrder:
                    return Brarovo.CashServer.Services.Data.AgentTasks.CorrectionReason.Warrant;

                case CorrectionReason.ByProvider:
                    return Brarovo.CashServer.Services.Data.AgentTasks.CorrectionReason.OwnInitiative;

                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        /// <summary>
        /// Seven transfer kinds map one to one. The api names use Payment and SubAgent where the
        /// server uses Paying and Subagent. Unknown values throw, which aborts the sale that is
        /// being converted.
        /// </summary>
        public static ChequeTransferType ConvertToApi(this Data.ChequeSale.ChequeTransferType type)
        {
            switch (type)
            {
                case Data.ChequeSale.ChequeTransferType.BankPayingAgent:
                    return ChequeTransferType.BankPaymentAgent;

                case Data.ChequeSale.ChequeTransferType.BankPayingSubagent:
                    return ChequeTransferType.BankPaymentSubAgent;

                case Data.ChequeSale.ChequeTransferType.PayingAgent:
                    return ChequeTransferType.PaymentAgent;

                case Data.ChequeSale.ChequeTransferType.PayingSubagent:
                    return ChequeTransferType.PaymentSubAgent;

                case Data.ChequeSale.ChequeTransferType.Attorney:
                    return ChequeTransferType.Attorney;

                case Data.ChequeSale.ChequeTransferType.Commissioner:
                    return ChequeTransferType.Commissioner;

                case Data.ChequeSale.ChequeTransferType.Agent:
                    return ChequeTransferType.Agent;

                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        /// <summary>
        /// Reverse of the transfer mapping. A value outside the seven cases throws and aborts the
        /// enclosing sale conversion.
        /// </summary>
        public static Data.ChequeSale.ChequeTransferType ConvertToBrarovo(this ChequeTransferType type)
        {
            switch (type)
            {
                case ChequeTransferType.BankPaymentAgent:
                    return Data.ChequeSale.ChequeTransferType.BankPayingAgent;

                case ChequeTransferType.BankPaymentSubAgent:
                    return Data.ChequeSale.ChequeTransferType.BankPayingSubagent;

                case ChequeTransferType.PaymentAgent:
                    return Data.ChequeSale.ChequeTransferType.PayingAgent;

                case ChequeTransferType.PaymentSubAgent:
                    return Data.ChequeSale.ChequeTransferType.PayingSubagent;

                case ChequeTransferType.Attorney:
                    return Data.ChequeSale.ChequeTransferType.Attorney;

                case ChequeTransferType.Commissioner:
                    return Data.ChequeSale.ChequeTransferType.Commissioner;

                case ChequeTransferType.Agent:
                    return Data.ChequeSale.ChequeTransferType.Agent;

                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        public static FfdAgentType? ConvertToApi(this Data.FfdAgentType type)
        {
            // Matches on the server value's ToString name rather than on the value itself.
            // Example: a value named PAYMENT_SUBAGENT becomes PaymentSubAgent. A name not in the
            // list gives null, which the contractor converter replaces with Commissioner.
            switch (type.ToString())
            {
                case "BANK_PAYMENT_AGENT":
                    return FfdAgentType.BankPaymentAgent;

                case "BANK_PAYMENT_SUBAGENT":
                    return FfdAgentType.BankPaymentSubAgent;

                case "PAYMENT_AGENT":
                    return FfdAgentType.PaymentAgent;

                case "PAYMENT_SUBAGENT":
                    return FfdAgentType.PaymentSubAgent;

                case "ATTORNEY":
                    return FfdAgentType.Attorney;

                case "COMMISSIONER":
                    return FfdAgentType.Commissioner;

                case "AGENT":
                    return FfdAgentType.Agent;

                default:
                    return null;
            }
        }

        public static Data.FfdAgentType ConvertToBrarovo(this FfdAgentType? type)
        {
            // A null api value, or one outside the seven cases, reaches the default and gives
            // null. The private contractor converter turns that null into COMMISSIONER.
            switch (type)
            {
                case FfdAgentType.BankPaymentAgent:
                    return Data.FfdAgentType.BANK_PAYMENT_AGENT;

                case FfdAgentType.BankPaymentSubAgent:
                    return Data.FfdAgentType.BANK_PAYMENT_SUBAGENT;

                case FfdAgentType.PaymentAgent:
                    return Data.FfdAgentType.PAYMENT_AGENT;

                case FfdAgentType.PaymentSubAgent:
                    return Data.FfdAgentType.PAYMENT_SUBAGENT;

                case FfdAgentType.Attorney:
                    return Data.FfdAgentType.ATTORNEY;

                case FfdAgentType.Commissioner:
                    return Data.FfdAgentType.COMMISSIONER;

                case FfdAgentType.Agent:
                    return Data.FfdAgentType.AGENT;

                default:
                    return null;
            }
        }
        
        public static TaxationSystem? ConvertToApi(this Brarovo.Data.TaxationSystem type)
        {
            // Matches the taxation system by name, like the agent type. Example: a server value
            // named PATENT becomes Patent, and an unlisted name gives null.
            switch (type.ToString())
            {
                case "COMMON":
                    return TaxationSystem.Common;

                case "SIMPLIFIED1":
                    return TaxationSystem.Simplified1;

                case "SIMPLIFIED2":
                    return TaxationSystem.Simplified2;

                case "SINGLETAXONIMPUTEDINCOME":
                    return TaxationSystem.SingleTaxOnImputedIncome;

                case "SINGLEAGRICULTURALTAX":
                    return TaxationSystem.SingleAgriculturalTax;

                case "PATENT":
                    return TaxationSystem.Patent;

                default:
                    return null;
            }
        }

        public static Brarovo.Data.TaxationSystem ConvertToBrarovo(this TaxationSystem? type)
        {
            // A null or unlisted api value gives null. The cheque-task converter assigns this
            // result to TaxationSystem as it is.
            switch (type)
            {
                case TaxationSystem.Common:
                    return Brarovo.Data.TaxationSystem.COMMON;
                
                case TaxationSystem.Simplified1:
                    return Brarovo.Data.TaxationSystem.SIMPLIFIED1;

                case TaxationSystem.Simplified2:
                    return Brarovo.Data.TaxationSystem.SIMPLIFIED2;

                case TaxationSystem.SingleTaxOnImputedIncome:
                    return Brarovo.Data.TaxationSystem.SINGLETAXONIMPUTEDINCOME;

                case TaxationSystem.SingleAgriculturalTax:
                    return Brarovo.Data.TaxationSystem.SINGLEAGRICULTURALTAX;

                case TaxationSystem.Patent:
                    return Brarovo.Data.TaxationSystem.PATENT;

                default:
                    return null;
            }
        }

        /// <summary>
        /// Конвертируем из <see cref="Brarovo.Data.CashRegisterStatusField"/> в соответствующее значение из api
        /// </summary>
        public static CashRegisterStatusField ConvertToApi(this Brarovo.Data.CashRegisterStatusField type)
        {
            // An unknown server field maps to ErrorCode instead of throwing. A new server
            // field is therefore silently reported as ErrorCode until a case is added here.
            switch (type.ToString())
            {
                // Each case compares the server value's name with the api member of the same name.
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
        /// Конвертируем из <see cref="CashRegisterStatusField"/> в соответствующее значение из серверного api
        /// </summary>
        public static Brarovo.Data.CashRegisterStatusField ConvertToBrarovo(this CashRegisterStatusField type)
        {
            // Unlike the server-to-api direction, an api value without a case throws
            // ArgumentOutOfRangeException instead of falling back to ErrorCode.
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
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        /// <summary>
        /// Three invoice kinds map by identical names. Any other value throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks.EInvoiceType ConvertToApi(this Brarovo.CashServer.Services.Data.EInvoiceType type)
        {
            switch (type)
            {
                case Brarovo.CashServer.Services.Data.EInvoiceType.CashlessOrCredit:
                    return IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks.EInvoiceType.CashlessOrCredit;

                case Brarovo.CashServer.Services.Data.EInvoiceType.BothCashAndCashless:
                    return IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks.EInvoiceType.BothCashAndCashless;

                case Brarovo.CashServer.Services.Data.EInvoiceType.Cash:
                    return IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks.EInvoiceType.Cash;

                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        /// <summary>
        /// Reverse of the invoice mapping, with the same three cases and the same throwing default.
        /// </summary>
        public static Brarovo.CashServer.Services.Data.EInvoiceType ConvertToBrarovo(this IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks.EInvoiceType type)
        {
            switch (type)
            {
                case IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks.EInvoiceType.CashlessOrCredit:
                    return Brarovo.CashServer.Services.Data.EInvoiceType.CashlessOrCredit;

                case IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks.EInvoiceType.BothCashAndCashless:
                    return Brarovo.CashServer.Services.Data.EInvoiceType.BothCashAndCashless;

                case IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks.EInvoiceType.Cash:
                    return Brarovo.CashServer.Services.Data.EInvoiceType.Cash;

                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        /// <summary>
        /// Warning codes map by identical names. None has a case of its own, so a no-warning value
        /// converts without throwing, while an unlisted code throws.
        /// </summary>
        public static FiscalModuleWarningCode ConvertToApi(this Data.FiscalModuleWarningCode type)
        {
            switch (type)
            {
                case Data.FiscalModuleWarningCode.None:
                    return IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Results.FiscalModuleWarningCode.None;

                case Data.FiscalModuleWarningCode.FiscalDocumentHasBeenFormattedWithWarnings:
                    return IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Results.FiscalModuleWarningCode.FiscalDocumentHasBeenFormattedWithWarnings;

                case Data.FiscalModuleWarningCode.TransactionIsDisrupted:
                    return IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Results.FiscalModuleWarningCode.TransactionIsDisrupted;
                                                                            
                case Data.FiscalModuleWarningCode.TaxationSystemIsReadOnly:
                    return IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Results.FiscalModuleWarningCode.TaxationSystemIsReadOnly;

                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        /// <summary>
        /// Reverse of the warning mapping, with the same four cases.
        /// </summary>
        public static Data.FiscalModuleWarningCode ConvertToBrarovo(this FiscalModuleWarningCode type)
        {
            switch (type)
            {
                case FiscalModuleWarningCode.None:
                    return Data.FiscalModuleWarningCode.None;

                case FiscalModuleWarningCode.FiscalDocumentHasBeenFormattedWithWarnings:
                    return Data.FiscalModuleWarningCode.FiscalDocumentHasBeenFormattedWithWarnings;

                case FiscalModuleWarningCode.TransactionIsDisrupted:
                    return Data.FiscalModuleWarningCode.TransactionIsDisrupted;

                case FiscalModuleWarningCode.TaxationSystemIsReadOnly:
                    return Data.FiscalModuleWarningCode.TaxationSystemIsReadOnly;

                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        /// <summary>
        /// Error codes cover None and two taxation-system errors. Anything else throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static FiscalModuleErrorCode ConvertToApi(this Data.FiscalModuleErrorCode type)
        {
            switch (type)
            {
                case Data.FiscalModuleErrorCode.None:
                    return IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Results.FiscalModuleErrorCode.None;

                case Data.FiscalModuleErrorCode.TaxationSystemIsIncorrectlySpecified:
                    return IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Results.FiscalModuleErrorCode.TaxationSystemIsIncorrectlySpecified;

                case Data.FiscalModuleErrorCode.TaxationSystemIsUnknown:
                    return IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Results.FiscalModuleErrorCode.TaxationSystemIsUnknown;

                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        /// <summary>
        /// Reverse of the error mapping, with the same three cases and the same throwing default.
        /// </summary>
        public static Data.FiscalModuleErrorCode ConvertToBrarovo(this FiscalModuleErrorCode type)
        {
            switch (type)
            {
                case FiscalModuleErrorCode.None:
                    return Data.FiscalModuleErrorCode.None;

                case FiscalModuleErrorCode.TaxationSystemIsIncorrectlySpecified:
                    return Data.FiscalModuleErrorCode.TaxationSystemIsIncorrectlySpecified;

                case FiscalModuleErrorCode.TaxationSystemIsUnknown:
                    return Data.FiscalModuleErrorCode.TaxationSystemIsUnknown;

                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        #endregion
    }
}
