/*
 * Translates device and agent-task data between the Brarovo types and the API types, in both
 * directions. ConvertToApi builds API objects from Brarovo ones, and ConvertToBrarovo builds
 * Brarovo objects from API input. Composite converters hand off to smaller ones: a cheque task
 * converts its payments and sales, each sale converts its contractor, regional data blocks,
 * measuring unit and fiscal tags, and fiscal tags recurse into their children. No state is kept,
 * so calls can come in any order, and the caller passes the device id wherever the target object
 * needs one. Null handling differs by method: most throw ArgumentNullException, some return null
 * or an empty list, and the string-backed enums fall back to a default value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMex.Api.Data.Device.Results;
using IxteMex.Api.Data.Device.Settings;
using IxteMex.Api.Data.Device.Tasks;
using OpenSessionTask = IxteMex.Api.Data.Device.Tasks.OpenSessionTask;

namespace IxteMex.Api.V9Preview5.Extensions
{
    #region Agent tasks (ConvertToBrarovo and ConvertToApi)

    /// <summary>
    /// Holds only static extension methods and no fields. The compiler picks each overload from the
    /// static type of the receiver, so one name, ConvertToApi or ConvertToBrarovo, serves many
    /// source types. A new overload whose receiver type overlaps an existing one can change which
    /// method an existing call binds to.
    /// </summary>
    internal static class AgentTasksExtensions
    {
        #region Device Driver Settings Statuses Tasks

        /// <summary>
        /// Maps each status field, keeping its order, through the single-field converter further
        /// down. A null element or an unrecognised name therefore becomes ErrorCode instead of
        /// failing, and only a null collection throws. Example: [SerialNumber, null, "Foo"] gives
        /// [SerialNumber, ErrorCode, ErrorCode].
        /// </summary>
        public static List<CashRegisterStatusField> ConvertToApi(this IReadOnlyCollection<Brarovo.Data.CashRegisterStatusField> statusFields)
        {
            if (statusFields == null)
                throw new ArgumentNullException("statusFields");

            // The method group binds to the CashRegisterStatusField overload because of the
            // element type. ToList runs the mapping now, so later changes to the source collection
            // do not affect the returned list.
            return statusFields.Select(ConvertToApi).ToList();
        }

        #endregion

        #region Device Driver Settings Domain

        /// <summary>
        /// Picks the API result type from the runtime type of the source. External cash-register
        /// settings produce CashRegisterSettings, with font, protocol, payment and tax data added.
        /// Any other settings produce a plain DeviceSettings. Both paths fill the shared fields
        /// through FillApiExternalDeviceSettings, which stamps the caller's deviceId on the result.
        /// </summary>
        public static Data.Device.Settings.DeviceSettings ConvertToApi(this Brarovo.Data.DeviceSettings settings, Guid deviceId)
        {
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }
            // The most specific type is tested first. If a cash register fell through to the plain
            // branch, its font, protocol, payment and tax data would not appear in the result.
            var cashRegisterSettings = settings as Brarovo.Data.ExternalCashRegisterSettings;
            if (cashRegisterSettings != null)
            {
                var result = new Data.Device.Settings.CashRegisterSettings();
                // The shared fields are filled before the cash-register fields, and none of the
                // lines below overwrite them.
                FillApiExternalDeviceSettings(result, cashRegisterSettings, deviceId);
                // The null-conditional leaves the property null when the source setting is absent,
                // and casting null succeeds. When the setting is present, the generic setting
                // converter must return a DeviceNumberSetting, or the explicit cast throws
                // InvalidCastException. If it returns null for an unrecognised subtype, the cast
                // passes and the property is null.
                result.Font0Width = (DeviceNumberSetting) cashRegisterSettings.Font0Width?.ConvertToApi();
                // Follows the same pattern as Font0Width: an absent setting stays null, and a
                // converted setting of another kind fails the cast to DeviceCustomEnumSetting.
                result.OfdProtocolVersion = (DeviceCustomEnumSetting) cashRegisterSettings.OfdProtocolVersion?.ConvertToApi();
                // Each payment item becomes a FiscalRegisterPaymentType carrying only its id and
                // name, in source order. The source list must be non-null, because Select throws
                // ArgumentNullException on a null source.
                result.FiscalRegisterPaymentTypes =
                    cashRegisterSettings.FiscalRegisterPaymentItems.Select(paymentItem => new FiscalRegisterPaymentType
                    {
                        Id = paymentItem.PaymentId, Name = paymentItem.PaymentName
                    }).ToList();
                // Tax items are rebuilt positionally: id, taxable flag, calculated flag, percent,
                // name. The two bool arguments sit next to each other, so swapping them still
                // compiles but inverts their meaning.
                result.FiscalRegisterTaxItems =
                    cashRegisterSettings.FiscalRegisterTaxItems.Select(
                        taxItem => new Data.Device.Results.FiscalRegisterTaxItem(taxItem.TaxId, taxItem.IsTaxable,
                                                                                 taxItem.IsCalculated, taxItem.TaxPercent,
                                                                                 taxItem.TaxName)).ToList();
                return result;
            }
            else
            {
                // Plain settings keep the defaults of a new object for FactoryCode, Description
                // and Settings, unless the source is an ExternalDeviceSettings.
                // FillApiExternalDeviceSettings checks that and copies those fields.
                var result = new Data.Device.Settings.DeviceSettings();
                FillApiExternalDeviceSettings(result, settings, deviceId);
                return result;
            }
        }

        /// <summary>
        /// Writes the fields that every settings kind shares into an API object the caller has
        /// already created, so both branches of the caller get the same id, autorun flag and
        /// friendly name. Factory code, description and the setting list are copied only when the
        /// source is an ExternalDeviceSettings; otherwise those properties keep their initial
        /// values.
        /// </summary>
        private static void FillApiExternalDeviceSettings(Data.Device.Settings.DeviceSettings apiSettings,
                                                          Brarovo.Data.DeviceSettings settings, Guid deviceId)
        {
            if (apiSettings == null)
            {
                throw new ArgumentNullException("apiSettings");
            }
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }

            // The id comes from the caller and not from the source settings, so the same settings
            // object can be stamped with any device id.
            apiSettings.DeviceId = deviceId;
            apiSettings.Autorun = settings.Autorun;
            apiSettings.FriendlyName = settings.FriendlyName;

            var externalDeviceSettings = settings as Brarovo.Data.ExternalDeviceSettings;
            if (externalDeviceSettings != null)
            {
                // A null factory code or description becomes an empty string, so these two
                // properties are not null on this path. A source value that is already empty is
                // kept as is.
                apiSettings.FactoryCode = externalDeviceSettings.FactoryCode ?? string.Empty;
                apiSettings.Description = externalDeviceSettings.Description ?? string.Empty;
                // Each setting goes through the per-setting converter. A subtype it does not
                // recognise adds a null entry rather than being skipped, so [bool, unknown,
                // string] yields three entries with null in the middle. A null element throws
                // ArgumentNullException, and a null Settings list throws from Select.
                apiSettings.Settings =
                    externalDeviceSettings.Settings.Select(ConvertToApi).ToList();
            }
        }

        /// <summary>
        /// Turns one device setting into the matching API subclass by testing the runtime type in
        /// order: boolean, custom enum, number, string. The first match wins, so a type that
        /// derives from two of these takes the earlier branch. Name and Label are copied in every
        /// branch, and anything that matches none of them returns null.
        /// </summary>
        internal static DeviceSetting ConvertToApi(this Brarovo.Data.ExternalDeviceSetting setting)
        {
            if (setting == null)
            {
                throw new ArgumentNullException("setting");
            }
            var boolSetting = setting as Brarovo.Data.ExternalDeviceBooleanSetting;
            if (boolSetting != null)
            {
                return new DeviceBooleanSetting
                {
                    Name = setting.Name,
                    Value = boolSetting.Value,
                    Label = setting.Label,
                };
            }
            // Copies IsList and, for each value in source order, its name, label and default flag.
            // The Values list must be non-null, or Select throws.
            var enumSetting = setting as Brarovo.Data.ExternalDeviceCustomEnumSetting;
            if (enumSetting != null)
            {
                return new DeviceCustomEnumSetting
                {
                    Name = setting.Name,
                    Label = setting.Label,
                    IsList = enumSetting.IsList,
                    Values = enumSetting.Values.Select(s => new DeviceCustomEnumSettingValue
                    {
                        Name = s.Name,
                        Label = s.Label,
                        IsDefault = s.IsDefault
                    }).ToList()
                };
            }
            // Copies the value and both bounds unchanged, with no range check in this method.
            // SettingKind is converted through its own ConvertToApi overload.
            var numberSetting = setting as Brarovo.Data.ExternalDeviceNumberSetting;
            if (numberSetting != null)
            {
                return new DeviceNumberSetting
                {
                    Name = setting.Name,
                    Label = setting.Label,
                    Value = numberSetting.Value,
                    MaxValue = numberSetting.MaxValue,
                    MinValue = numberSetting.MinValue,
                    SettingKind = numberSetting.SettingKind.ConvertToApi()
                };
            }
            var stringSetting = setting as Brarovo.Data.ExternalDeviceStringSetting;
            if (stringSetting != null)
            {
                // AllowedValues always starts as a new empty list. Only Value and MaxLength come
                // from the string setting itself.
                return new DeviceStringSetting
                {
                    Name = setting.Name,
                    Label = setting.Label,
                    Value = stringSetting.Value,
                    MaxLength = stringSetting.MaxLength,
                    AllowedValues = new List<String>(),
                };
            }
            // An unrecognised setting subtype returns null instead of throwing, so callers that
            // collect results into lists can end up with null entries.
            return null;
        }

        #endregion

        #region Agent tasks (ConverTo Api)

        /// <summary>
        /// Builds the API contractor from name, taxpayer id and phone. The agent type falls back to
        /// Commissioner only when the source agent type is null. An unrecognised agent type string
        /// has already become BankPaymentAgent in the FfdAgentType converter, so the fallback never
        /// applies to it.
        /// </summary>
        internal static Data.Device.Tasks.Contractor ConvertToApi(this Brarovo.Common.Contractor task)
        {
            if (task == null)
                throw new ArgumentNullException("task");

            return new Data.Device.Tasks.Contractor(task.Name, task.TaxpayerId, task.PhoneNumber, task.FfdAgentType.ConvertToApi() ?? FfdAgentType.Commissioner);
        }

        /// <summary>
        /// Copies the marking data field for field, in the same order as the constructor: marking
        /// code, status, fractional flag, numerator, denominator, unit. For a fractional amount,
        /// numerator 1 and denominator 3 pass through as given, with no reduction or validation.
        /// </summary>
        internal static Ffd12ChequeSaleData ConvertToApi(this Brarovo.Data.Ffd12ChequeSaleData task)
        {
            if (task == null)
                throw new ArgumentNullException("task");

            return new Ffd12ChequeSaleData(task.MarkingCode, task.Status, task.IsFractionalAmount, task.AmountNumerator,
                                                task.AmountDenominator, task.Unit);
        }

        /// <summary>
        /// Only the unit is carried over.
        /// </summary>
        internal static KzChequeSaleData ConvertToApi(this Brarovo.Data.KzChequeSaleData source)
        {
            if (source == null)
                throw new ArgumentNullException("source");

            return new KzChequeSaleData(source.Unit);
        }

        /// <summary>
        /// MarkingCodes is copied into a new list, so later changes to the source list do not show
        /// in the result. A null list becomes an empty one, and the container barcode is passed
        /// unchanged.
        /// </summary>
        internal static UkraineChequeSaleData ConvertToApi(this Brarovo.Data.UkraineChequeSaleData source)
        {
            if (source == null)
                throw new ArgumentNullException("source");

            return new UkraineChequeSaleData((source.MarkingCodes ?? new List<string>()).ToList(),
                                             source.ContainerBarcode);
        }

        /// <summary>
        /// Only the fiscal code is carried over.
        /// </summary>
        internal static UzChequeSaleData ConvertToApi(this Brarovo.Common.UzChequeSaleData source)
        {
            if (source == null)
                throw new ArgumentNullException("source");

            return new UzChequeSaleData(source.FiscalCode);
        }

        /// <summary>
        /// Passes the before-cheque content, after-cheque content, past order id and past order
        /// number straight into the API constructor, in that order.
        /// </summary>
        public static Api.Data.Device.CashRegisterChequeExtensions ConvertToApi(this Brarovo.CashServer.Services.Data.CashRegisterChequeExtensions extensions)
        {
            if (extensions == null)
            {
                throw new ArgumentNullException("extensions");
            }

            return new Api.Data.Device.CashRegisterChequeExtensions(extensions.BeforeCheque, extensions.AfterCheque, extensions.PastOrderId, extensions.PastOrderNumber);
        }

        /// <summary>
        /// Reverses the conversion above, but each before-cheque and after-cheque document is
        /// reduced to its Markup string. There is no null check: a null argument, or a null
        /// BeforeCheque or AfterCheque, throws from the member access or from Select. Select is
        /// deferred, so Markup is read when the receiving object enumerates the sequences.
        /// </summary>
        public static Brarovo.CashServer.Services.Data.CashRegisterChequeExtensions ConvertToBrarovo(this Api.Data.Device.CashRegisterChequeExtensions chequeExtensions)
        {
            return new Brarovo.CashServer.Services.Data.CashRegisterChequeExtensions(chequeExtensions.BeforeCheque.Select(d => d.Markup),
                                                                                   chequeExtensions.AfterCheque.Select(d => d.Markup),
                                                                                   chequeExtensions.PastOrderId,
                                                                                   chequeExtensions.PastOrderNumber);
        }

        /// <summary>
        /// Returns null instead of throwing, both for a null sale and for a comment row
        /// (IsComment), so comment lines do not become API sales. The list overload below removes
        /// these nulls.
        /// </summary>
        public static Data.Device.Tasks.ChequeSale ConvertToApi(this Brarovo.Data.ChequeSale sale)
        {
            if (sale == null || sale.IsComment)
                return null;

            // Core values go through the constructor, and TransferType goes through the enum
            // switch, which throws ArgumentOutOfRangeException for an undefined value. Each
            // optional nested object is null-tested before its converter runs, because those
            // converters throw on null. FiscalTags uses the list overload, which turns a null list
            // into null. OrderItemIds is copied into a new list or left null. Codes is not set in
            // this direction; the reverse converter is the only one that fills it.
            var result = new Data.Device.Tasks.ChequeSale(sale.Name, sale.Code, sale.Price, sale.Amount, sale.GuestName,
                                         sale.Section, sale.Nds, sale.DiscountSum, sale.IncreaseSum, sale.Sum, sale.TaxId, sale.TransferType.ConvertToApi())
            {
                IsTaxable = sale.IsTaxable,

                Comment = sale.Comment,
                CommodityCode = sale.CommodityCode,
                CommodityMark = sale.CommodityMark,
                Discount = sale.Discount,
                Increase = sale.Increase,
                ItemCategory = sale.ItemCategory,
                Contractor = sale.Contractor == null ? null : sale.Contractor.ConvertToApi(),
                GtinCode = sale.GtinCode,
                ProductId = sale.ProductId,
                TaricCode = sale.TaricCode,
                Ffd12 = sale.Ffd12 == null ? null : sale.Ffd12.ConvertToApi(),
                KzChequeSaleData = sale.KzChequeSaleData == null ? null :  sale.KzChequeSaleData.ConvertToApi(),
                UkraineChequeSaleData = sale.UkraineChequeSaleData == null ? null : sale.UkraineChequeSaleData.ConvertToApi(),
                UzChequeSaleData = sale.UzChequeSaleData == null ? null : sale.UzChequeSaleData.ConvertToApi(),
                IsCalculated = sale.IsCalculated,
                IsSplitVat = sale.IsSplitVat,
                MeasuringUnit = sale.MeasuringUnit == null ? null : sale.MeasuringUnit.ConvertToApi(),
                FiscalTags = sale.FiscalTags.ConvertToApi(),
                OrderItemIds = sale.OrderItemIds?.ToList(),
            };

            return result;
        }

        /// <summary>
        /// Converts each sale and drops the nulls produced for comment rows, so the result can be
        /// shorter than the input: three sales, one of them a comment, give two. A null list throws
        /// ArgumentNullException from Select.
        /// </summary>
        public static List<ChequeSale> ConvertToApi(this List<Brarovo.Data.ChequeSale> sales)
        {
            return sales.Select(ConvertToApi).Where(sale => sale != null).ToList();
        }

        /// <summary>
        /// A null input yields an empty list. Each element goes through the single-sale converter,
        /// which throws ArgumentNullException on a null element.
        /// </summary>
        public static List<Brarovo.Data.ChequeSale> ConvertToBrarovo(this List<ChequeSale> sales)
        {
            return sales?.Select(ConvertToBrarovo).ToList() ?? new List<Brarovo.Data.ChequeSale>();
        }

        /// <summary>
        /// A null list stays null. A null tag inside the list throws, because the single-tag
        /// converter rejects null.
        /// </summary>
        public static List<FiscalTag> ConvertToApi(this List<Brarovo.Data.FiscalTag> fiscalTags)
        {
            return fiscalTags?.Select(ConvertToApi).ToList();
        }

        /// <summary>
        /// Mirrors the forward list converter: a null list gives null, and a null element throws
        /// ArgumentNullException.
        /// </summary>
        public static List<Brarovo.Data.FiscalTag> ConvertToBrarovo(this List<FiscalTag> fiscalTags)
        {
            return fiscalTags?.Select(ConvertToBrarovo).ToList();
        }

        /// <summary>
        /// Builds a Brarovo cheque task for the given device from an API cheque. Payments and sales
        /// are converted into local lists first, then the task object is created with its scalar
        /// fields, then the lists are appended. The new task's Sales, CashPayments, CardPayments
        /// and PrepaymentIds collections must be non-null after construction, since AddRange is
        /// called on them directly.
        /// </summary>
        public static Brarovo.Data.ChequeTask ConvertToBrarovo(this ChequeTask task, Guid deviceId)
        {
            if (task == null)
                throw new ArgumentNullException("task");

            // Cash payments are also built as ChequeCardPayment, so cash and card entries differ
            // only by the list they end up in. A null CashPayments yields an empty list.
            var cashPayments = new List<Brarovo.Data.ChequeCardPayment>();
            if (task.CashPayments != null)
            {
                cashPayments.AddRange(task.CashPayments.Select(
                    el =>
                    new Brarovo.Data.ChequeCardPayment(el.Name, el.Sum, el.Comment)
                    {
                        PaymentRegisterId = el.PaymentRegisterId,
                        IsDefaultNonCash = el.IsDefaultNonCash
                    }));
            }

            // Same shape as the cash payments. Each entry keeps its name, sum, comment, payment
            // register id and default non-cash flag, in source order.
            var cardPayments = new List<Brarovo.Data.ChequeCardPayment>();
            if (task.CardPayments != null)
            {
                cardPayments.AddRange(task.CardPayments.Select(
                    el =>
                    new Brarovo.Data.ChequeCardPayment(el.Name, el.Sum, el.Comment)
                        {
                            PaymentRegisterId = el.PaymentRegisterId,
                            IsDefaultNonCash = el.IsDefaultNonCash
                        }));
            }

            // A null Sales list becomes an empty list here, and each sale is converted through the
            // throwing single-sale converter.
            var sales = ConvertToBrarovo(task.Sales);

            // CashPayment, IsRefund and IsCancellation go to both the constructor and the
            // initializer, and IsRefund is also stored as Storno. IsPrepay is true whenever
            // PrepaymentIds has an entry (two ids give true, none give false), so PrepaymentIds
            // must be non-null or Count throws NullReferenceException. The cheque texts are stored
            // through ToString, so a null text throws. TaxationSystem uses the nullable converter,
            // which maps null to null.
            var tasks = new Brarovo.Data.ChequeTask(task.Id, deviceId, null, task.IsRefund, task.IsCancellation, task.CashPayment, task.OrderId)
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
                OrderNum = task.OrderNumber,
                TableNum = task.TableNumber,
                PrintNds = task.PrintVat,
                PrintArticle = task.PrintArticle,
                TextAfterChequeString = task.TextAfterCheque.ToString(),
                TextBeforeChequeString = task.TextBeforeCheque.ToString(),

                CashierName = task.CashierName,
                CashierId = task.CashierId,
                CashierTaxpayerId = task.CashierTaxpayerId,

                IsPrepay = task.PrepaymentIds.Count != 0,
                PrepaymentSum = task.PrepaymentSum,
                RoundSum = task.RoundSum,

                BillNumber = task.BillNumber,

                OperationTime = task.OperationTime,

                IsOfdElectronicChequeOnly = task.IsOfdElectronicChequeOnly,
                OfdPhoneNumber = task.OfdPhoneNumber,
                OfdEmail = task.OfdEmail,
                TaxationSystem = task.TaxationSystem.ConvertToBrarovo(),

                AdditionalChequeAttribute = task.AdditionalChequeAttribute
            };

            // Appended after construction, keeping the order of the converted lists.
            tasks.Sales.AddRange(sales);
            tasks.CashPayments.AddRange(cashPayments);
            tasks.CardPayments.AddRange(cardPayments);

            // Prepayment ids are copied from the same list that decided IsPrepay above, so the
            // flag and the ids stay consistent.
            tasks.PrepaymentIds.AddRange(task.PrepaymentIds);
            return tasks;
        }

        /// <summary>
        /// Private reverse of the contractor conversion. The agent type is cast to a nullable so
        /// the nullable-aware converter can be used. If that converter returns null, the contractor
        /// gets COMMISSIONER, the same default as the forward direction.
        /// </summary>
        private static Brarovo.Common.Contractor ConvertToBrarovo(this Data.Device.Tasks.Contractor task)
        {
            if (task == null)
                throw new ArgumentNullException("task");

            return new Brarovo.Common.Contractor(task.Name, task.TaxpayerId, task.PhoneNumber, ((FfdAgentType?)task.AgentType).ConvertToBrarovo() ?? Brarovo.Data.FfdAgentType.COMMISSIONER);
        }

        /// <summary>
        /// Field-for-field reverse of the forward marking converter, with constructor arguments in
        /// the same order.
        /// </summary>
        internal static Brarovo.Data.Ffd12ChequeSaleData ConvertToBrarovo(this Ffd12ChequeSaleData ffd12)
        {
            if (ffd12 == null)
                throw new ArgumentNullException("ffd12");

            return new Brarovo.Data.Ffd12ChequeSaleData(ffd12.MarkingCode, ffd12.Status, ffd12.IsFractionalAmount,
                                                ffd12.AmountNumerator, ffd12.AmountDenominator, ffd12.Unit);
        }

        /// <summary>
        /// Only the unit is carried back.
        /// </summary>
        internal static Brarovo.Data.KzChequeSaleData ConvertToBrarovo(this KzChequeSaleData source)
        {
            if (source == null)
                throw new ArgumentNullException("source");

            return new Brarovo.Data.KzChequeSaleData(source.Unit);
        }

        /// <summary>
        /// Copies the marking codes into a new list. A null list becomes an empty one, so a round
        /// trip through both converters turns null into an empty list.
        /// </summary>
        internal static Brarovo.Data.UkraineChequeSaleData ConvertToBrarovo(this UkraineChequeSaleData source)
        {
            if (source == null)
                throw new ArgumentNullException("source");

            return new Brarovo.Data.UkraineChequeSaleData((source.MarkingCodes ?? new List<string>()).ToList(),
                                             source.ContainerBarcode);
        }

        /// <summary>
        /// Only the fiscal code is carried back.
        /// </summary>
        internal static Brarovo.Common.UzChequeSaleData ConvertToBrarovo(this UzChequeSaleData source)
        {
            if (source == null)
                throw new ArgumentNullException("source");

            return new Brarovo.Common.UzChequeSaleData(source.FiscalCode);
        }

        /// <summary>
        /// Passes id and cashier details through the constructor and converts the requested status
        /// fields with the collection converter. That converter throws if StatusFields is null, and
        /// maps null entries and unknown names to ErrorCode.
        /// </summary>
        internal static GetCashRegisterStatusTask ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.GetCashRegisterStatusTask task)
        {
            if (task == null)
                throw new ArgumentNullException("task");

            var result = new GetCashRegisterStatusTask(task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId)
                {StatusFields = task.StatusFields.ConvertToApi()};
            return result;
        }

        /// <summary>
        /// Each setting uses the per-setting converter, so unknown subtypes appear as null entries
        /// in Settings. A null element throws ArgumentNullException.
        /// </summary>
        internal static ConfigureDeviceSettingsTask ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.ConfigureDeviceSettingsTask task)
        {
            if (task == null)
                throw new ArgumentNullException("task");

            var result = new ConfigureDeviceSettingsTask(task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId)
                {Settings = task.Settings.Select(ConvertToApi).ToList()};
            return result;
        }

        /// <summary>
        /// Parameters become a dictionary keyed by Name, and a null parameter list gives a null
        /// dictionary. ToDictionary throws ArgumentException when two parameters share a name and
        /// ArgumentNullException on a null name, so duplicate names are never merged.
        /// </summary>
        public static DirectIoTask ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.DirectIoTask task)
        {
            if (task == null)
                throw new ArgumentNullException("task");

            return new DirectIoTask(task.CommandCode, task.Parameters?.ToDictionary(item => item.Name, item => item.Value), task.Id, 
                                    task.CashierName, task.CashierId, task.CashierTaxpayerId);
        }

        /// <summary>
        /// Takes the device id from the caller and passes null as the second constructor argument.
        /// The Parameters object is handed over unchanged, and the cashier fields are set
        /// afterwards. The API task's Id is not used in this direction.
        /// </summary>
        public static Brarovo.CashServer.Services.Data.AgentTasks.DirectIoTask ConvertToBrarovo(this DirectIoTask task, Guid deviceId)
        {
            if (task == null)
                throw new ArgumentNullException("task");

            return new Brarovo.CashServer.Services.Data.AgentTasks.DirectIoTask(deviceId, null, task.CommandCode, task.Parameters)
            {
                CashierName = task.CashierName,
                CashierId = task.CashierId,
                CashierTaxpayerId = task.CashierTaxpayerId,
            };
        }

        /// <summary>
        /// Converts the contained sale with the throwing single-sale converter, so a task without a
        /// ChequeSale raises ArgumentNullException. As with the DirectIo task, the device id comes
        /// from the caller and the second constructor argument is null.
        /// </summary>
        public static Brarovo.CashServer.Services.Data.AgentTasks.CheckFfd12MarkingTask ConvertToBrarovo(this CheckFfd12MarkingTask task, Guid deviceId)
        {
            if (task == null)
                throw new ArgumentNullException("task");

            return new Brarovo.CashServer.Services.Data.AgentTasks.CheckFfd12MarkingTask(deviceId, null, task.ChequeSale.ConvertToBrarovo())
            {
                CashierName = task.CashierName,
                CashierId = task.CashierId,
                CashierTaxpayerId = task.CashierTaxpayerId,
            };
        }

        /// <summary>
        /// Builds printer capabilities from driver parameters. When the source also implements the
        /// cash-register interface, the result is a CashRegisterDriverParameters carrying the
        /// cash-register flags; otherwise it is a plain PrinterDriverParameters. In both cases the
        /// page geometry and printing capability flags are then copied onto the result. There is no
        /// null check: a null argument takes the plain branch and then throws
        /// NullReferenceException at the first property read.
        /// </summary>
        public static PrinterDriverParameters ConvertToApi(this Brarovo.CashServer.Services.Data.Device.IPrinterDriverParameters parameters)
        {
            var cashRegisterDriverParameters = parameters as Brarovo.CashServer.Services.Data.Device.ICashRegisterDriverParameters;
            var result = cashRegisterDriverParameters != null 
                ? new Data.Device.Settings.CashRegisterDriverParameters
                    {
                        CanPrintText = cashRegisterDriverParameters.CanPrintText,
                        ZeroCashOnClose = cashRegisterDriverParameters.ZeroCashOnClose,
                        IsCancellationSupported = cashRegisterDriverParameters.IsCancellationSupported,
                        IsBillTaskSupported = cashRegisterDriverParameters.IsBillTaskSupported,
                        NeedToCheckBillNumber = cashRegisterDriverParameters.NeedToCheckBillNumber,
                        IsRegisterStatusSupported = cashRegisterDriverParameters.IsRegisterStatusSupported,
                        PrintNonFiscalPrepayCheque = cashRegisterDriverParameters.PrintNonFiscalPrepayCheque,
                        PrintDetailedChequeWithPrepay = cashRegisterDriverParameters.PrintDetailedChequeWithPrepay,
                        IsCustomDuplicateCheckSupported = cashRegisterDriverParameters.IsCustomDuplicateCheckSupported,
                        IsBuyChequeSupported = cashRegisterDriverParameters.IsBuyChequeSupported,
                        IsMultipleMarkingCodesPerUnitSupported =cashRegisterDriverParameters.IsMultipleMarkingCodesPerUnitSupported
                      }
                : new PrinterDriverParameters();
            // The shared printer fields are set after construction, so both branches use one copy
            // path. Sizes and margins are copied unchanged, and the source's CanPrintBarCode feeds
            // the result's CanPrintBarcode.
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
        /// There is no null check, and a null argument throws NullReferenceException. The sale
        /// converters in this class test MeasuringUnit for null before calling.
        /// </summary>
        internal static Brarovo.Data.MeasuringUnitInfo ConvertToBrarovo(this MeasuringUnitInfo source)
        {
            return new Brarovo.Data.MeasuringUnitInfo(source.FullName, source.Name, source.Code);
        }

        /// <summary>
        /// Same three fields in the same order as the reverse converter. A null argument throws
        /// NullReferenceException.
        /// </summary>
        internal static MeasuringUnitInfo ConvertToApi(this Brarovo.Data.MeasuringUnitInfo source)
        {
            return new MeasuringUnitInfo(source.FullName, source.Name, source.Code);
        }

        /// <summary>
        /// Copies each VAT entry with its id, flags, percent and name, plus HaveTaxAmount,
        /// TaxAmount, HaveTaxableSum and TaxableSum. A null NdsSum gives an empty VatSum list
        /// rather than null. Document type and reason use the switch converters, so undefined
        /// values throw ArgumentOutOfRangeException, while a null taxation system gives null.
        /// </summary>
        public static Ffd10CorrectionTask ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.Ffd10CorrectionTask task)
        {
            if (task == null)
                throw new ArgumentNullException("task");

            var vatItems = new List<CashRegisterVatData>();
            if (task.NdsSum != null)
            {
                foreach (var vat in task.NdsSum)
                {
                    vatItems.Add(new CashRegisterVatData(vat.TaxId, vat.IsTaxable, vat.IsCalculated, vat.TaxPercent, vat.TaxName)
                                   {
                                       HaveTaxAmount = vat.HaveTaxAmount,
                                       TaxAmount = vat.TaxAmount,

                                       HaveTaxableSum = vat.HaveTaxableSum,
                                       TaxableSum = vat.TaxableSum
                                   });
                }
            }

            // The settlement address and place go through the constructor. The sums for each
            // payment kind, plus the document date and number, are passed through unchanged.
            return new Ffd10CorrectionTask(task.SettlementAddress, task.SettlementPlace, task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId)
                {
                    DocumentType = task.DocumentType.ConvertToApi(),
                    CorrectionReason = task.CorrectionReason.ConvertToApi(),

                    CashSum = task.CashSum,
                    NonCashSum = task.NonCashSum,
                    PrepaymentSum = task.PrepaymentSum,
                    CreditSum = task.CreditSum,
                    ConsiderationSum = task.ConsiderationSum,

                    DocumentDateTime = task.DocumentDateTime,
                    DocumentNumber = task.DocumentNumber,

                    TaxationSystem = task.TaxationSystem.ConvertToApi(),

                    VatSum = vatItems,
                };
        }

        /// <summary>
        /// Reverse sale conversion; a null sale throws. Unlike the forward direction, it sets
        /// Codes, and it always produces non-null FiscalTags, Codes and OrderItemIds lists,
        /// substituting empty lists for missing ones.
        /// </summary>
        public static Brarovo.Data.ChequeSale ConvertToBrarovo(this ChequeSale task)
        {
            if (task == null)
                throw new ArgumentNullException("task");

            // A null list becomes empty, but null tags inside it stay null. In contrast, the list
            // converter used by the forward sale conversion throws on a null element.
            var fiscalTags = task.FiscalTags?.Select(i => i == null ? null : i.ConvertToBrarovo()).ToList() ?? new List<Brarovo.Data.FiscalTag>();

            // Codes is a list of lists. A null outer list becomes empty, a null inner list becomes
            // an empty inner list, and each code goes through the throwing converter, so a null
            // code fails. Example: [[a, b], null] becomes [[A, B], []].
            var codes = task.Codes?.Select(i => i?.Select(j => j.ConvertToBrarovo()).ToList() ?? new List<Brarovo.Data.ChequeSaleIdentifierCode>()).ToList() ?? new List<List<Brarovo.Data.ChequeSaleIdentifierCode>>();
            // Order item ids are copied to a new list, or to an empty list when absent.
            var orderItemIds = task.OrderItemIds?.ToList() ?? new List<Guid>();
            // The constructor takes name, price, amount, section, VAT and the three sums.
            // Everything else, including Code and TaxId, goes through the initializer.
            // TransferType throws ArgumentOutOfRangeException for an undefined value.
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
                Contractor = task.Contractor == null ? null : task.Contractor.ConvertToBrarovo(),
                GtinCode = task.GtinCode,
                ProductId = task.ProductId,
                TaricCode = task.TaricCode,
                Ffd12 = task.Ffd12 == null ? null : task.Ffd12.ConvertToBrarovo(),
                KzChequeSaleData = task.KzChequeSaleData == null ? null : task.KzChequeSaleData.ConvertToBrarovo(),
                UkraineChequeSaleData = task.UkraineChequeSaleData == null ? null : task.UkraineChequeSaleData.ConvertToBrarovo(),
                UzChequeSaleData = task.UzChequeSaleData == null ? null : task.UzChequeSaleData.ConvertToBrarovo(),
                IsCalculated = task.IsCalculated,
                IsSplitVat = task.IsSplitVat,
                MeasuringUnit = task.MeasuringUnit == null ? null : task.MeasuringUnit.ConvertToBrarovo(),
                FiscalTags = fiscalTags,
                Codes = codes,
                OrderItemIds = orderItemIds
            };
        }

        /// <summary>
        /// Copies only id and code into a new object. A null code element throws
        /// ArgumentNullException.
        /// </summary>
        public static Brarovo.Data.ChequeSaleIdentifierCode ConvertToBrarovo(this ChequeSaleIdentifierCode task)
        {
            if (task == null)
                throw new ArgumentNullException("task");
            return new Brarovo.Data.ChequeSaleIdentifierCode
            {
                Id = task.Id,
                Code = task.Code
            };
        }

        /// <summary>
        /// Recursive: each child tag is converted by this same method, so the output tree has the
        /// same shape and depth as the source. Null children stay null, and a null ChildTags
        /// becomes an empty list. Only the tag passed to the top-level call throws on null.
        /// </summary>
        public static FiscalTag ConvertToApi(this Brarovo.Data.FiscalTag task)
        {
            if (task == null)
                throw new ArgumentNullException("task");

            var childTags = task.ChildTags?.Select(i => i == null ? null : i.ConvertToApi()).ToList() ?? new List<FiscalTag>();

            return new FiscalTag
            {
                Code = task.Code,
                Value = task.Value,
                ChildTags = childTags,
            };
        }

        /// <summary>
        /// Mirrors the forward tag conversion, with the same rules: null children are kept and a
        /// null ChildTags becomes an empty list.
        /// </summary>
        public static Brarovo.Data.FiscalTag ConvertToBrarovo(this FiscalTag task)
        {
            if (task == null)
                throw new ArgumentNullException("task");

            var childTags = task.ChildTags?.Select(i => i == null ? null : i.ConvertToBrarovo()).ToList() ?? new List<Brarovo.Data.FiscalTag>();

            return new Brarovo.Data.FiscalTag
            {
                Code = task.Code,
                Value = task.Value,
                ChildTags = childTags,
            };
        }

        /// <summary>
        /// Passes only the display time limit and the four corner texts. The source task's id and
        /// cashier fields are not used.
        /// </summary>
        public static CustomerDisplayTextTask ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.CustomerDisplayTextTask task)
        {
            if (task == null)
                throw new ArgumentNullException("task");

            return new CustomerDisplayTextTask(task.MaxShowTimeMillis, task.TopLeft, task.TopRight, task.BottomLeft, task.BottomRight);
        }

        /// <summary>
        /// Keeps the tape-printing flag along with id and cashier details.
        /// </summary>
        public static ZReportTask ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.ZReportTask task)
        {
            if (task == null)
                throw new ArgumentNullException("task");

            return new ZReportTask(task.PrintCashRegisterTape, task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId);
        }

        /// <summary>
        /// Carries only id and cashier details.
        /// </summary>
        public static XReportTask ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.XReportTask task)
        {
            if (task == null)
                throw new ArgumentNullException("task");

            return new XReportTask(task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId);
        }

        /// <summary>
        /// The return type resolves through the OpenSessionTask alias in the usings, which ties it
        /// to the API tasks namespace.
        /// </summary>
        public static OpenSessionTask ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.OpenSessionTask task)
        {
            if (task == null)
                throw new ArgumentNullException("task");

            return new OpenSessionTask(task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId);
        }

        /// <summary>
        /// The document is passed as is, together with id and cashier details.
        /// </summary>
        public static PrintTextTask ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.PrintTextTask task)
        {
            if (task == null)
                throw new ArgumentNullException("task");

            return new PrintTextTask(task.Document, task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId);
        }

        /// <summary>
        /// Pay-in and pay-out share one shape: the sum first, then id and cashier details.
        /// </summary>
        public static PayInTask ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.PayInTask task)
        {
            if (task == null)
                throw new ArgumentNullException("task");

            return new PayInTask(task.Sum, task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId);
        }

        /// <summary>
        /// Same argument order as the pay-in task; the sum is copied unchanged.
        /// </summary>
        public static PayOutTask ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.PayOutTask task)
        {
            if (task == null)
                throw new ArgumentNullException("task");

            return new PayOutTask(task.Sum, task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId);
        }
        /// <summary>
        /// Carries only id and cashier details.
        /// </summary>
        public static AutosearchDeviceSettingsTask ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.AutosearchDeviceSettingsTask task)
        {
            if (task == null)
                throw new ArgumentNullException("task");

            return new AutosearchDeviceSettingsTask(task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId);
        }

        /// <summary>
        /// The nested sale goes through the forward sale converter, which returns null instead of
        /// throwing for a null sale or a comment row, so ChequeSale can be null in the result.
        /// </summary>
        public static CheckFfd12MarkingTask ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.CheckFfd12MarkingTask task)
        {
            if (task == null)
                throw new ArgumentNullException("task");

            return new CheckFfd12MarkingTask(task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId)
            {
                ChequeSale = task.ChequeSale.ConvertToApi()
            };
        }

        /// <summary>
        /// The fiscal document number comes first, followed by id and cashier details.
        /// </summary>
        public static GetFiscalTagsTask ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.GetFiscalTagsTask task)
        {
            if (task == null)
                throw new ArgumentNullException("task");

            return new GetFiscalTagsTask(task.FdNumber, task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId);
        }

        /// <summary>
        /// Passes the enabled flag, the idle text and the character and row counts to the
        /// constructor by position.
        /// </summary>
        public static Api.Data.Device.Settings.InternalCustomerDisplaySettings ConvertToApi(this Brarovo.Data.InternalCustomerDisplaySettings task)
        {
            if (task == null)
                throw new ArgumentNullException("task");

            return new Api.Data.Device.Settings.InternalCustomerDisplaySettings(task.IsEnabled, task.IdleText, task.Chars, task.Rows);
        }

        /// <summary>
        /// Only Value is carried over, into a new identifier code.
        /// </summary>
        public static Api.Data.Orders.IdentifierCode ConvertToApi(this Brarovo.CashServer.Services.Data.Orders.IdentifierCode task)
        {
            if (task == null)
                throw new ArgumentNullException("task");

            return new Api.Data.Orders.IdentifierCode
            {
                Value = task.Value
            };
        }

        /// <summary>
        /// This switch and those below map enum members by name, one case each. Any value without a
        /// case, such as an integer cast to the enum, throws ArgumentOutOfRangeException, so a
        /// member added to either enum needs a case in both directions.
        /// </summary>
        public static CorrectionDocumentType ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.CorrectionDocumentType type)
        {
            switch (type)
            {
                case Brarovo.CashServer.Services.Data.AgentTasks.CorrectionDocumentType.SelfPurchase:
                    return CorrectionDocumentType.SelfPurchase;

                case Brarovo.CashServer.Services.Data.AgentTasks.CorrectionDocumentType.SelfIncomeReceipt:
                    return CorrectionDocumentType.SelfIncomeReceipt;

                case Brarovo.CashServer.Services.Data.AgentTasks.CorrectionDocumentType.OrderedPurchase:
                    return CorrectionDocumentType.OrderedPurchase;

                case Brarovo.CashServer.Services.Data.AgentTasks.CorrectionDocumentType.OrderedReceipt:
                    return CorrectionDocumentType.OrderedReceipt;

                default:
                    throw new ArgumentOutOfRangeException("type", type, null);
            }
        }

        /// <summary>
        /// Reverse of the document type map, with the same throwing default.
        /// </summary>
        public static Brarovo.CashServer.Services.Data.AgentTasks.CorrectionDocumentType ConvertToBrarovo(this CorrectionDocumentType type)
        {
            switch (type)
            {
                case CorrectionDocumentType.SelfPurchase:
                    return Brarovo.CashServer.Services.Data.AgentTasks.CorrectionDocumentType.SelfPurchase;

                case CorrectionDocumentType.SelfIncomeReceipt:
                    return Brarovo.CashServer.Services.Data.AgentTasks.CorrectionDocumentType.SelfIncomeReceipt;

                case CorrectionDocumentType.OrderedPurchase:
                    return Brarovo.CashServer.Services.Data.AgentTasks.CorrectionDocumentType.OrderedPurchase;

                case CorrectionDocumentType.OrderedReceipt:
                    return Brarovo.CashServer.Services.Data.AgentTasks.CorrectionDocumentType.OrderedReceipt;

                default:
                    throw new ArgumentOutOfRangeException("type", type, null);
            }
        }

        /// <summary>
        /// Two reasons map by name; any other value throws.
        /// </summary>
        public static CorrectionReason ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.CorrectionReason type)
        {
            switch (type)
            {
                case Brarovo.CashServer.Services.Data.AgentTasks.CorrectionReason.AutoDetected:
                    return CorrectionReason.AutoDetected;
                case Brarovo.CashServer.Services.Data.AgentTasks.CorrectionReason.Manual:
                    return CorrectionReason.Manual;
                default:
                    throw new ArgumentOutOfRangeException("type", type, null);
            }
        }

        /// <summary>
        /// Reverse of the reason map, with the same throwing default.
        /// </summary>
        public static Brarovo.CashServer.Services.Data.AgentTasks.CorrectionReason ConvertToBrarovo(this CorrectionReason type)
        {
            switch (type)
            {
                case CorrectionReason.AutoDetected:
                    return Brarovo.CashServer.Services.Data.AgentTasks.CorrectionReason.AutoDetected;
                case CorrectionReason.Manual:
                    return Brarovo.CashServer.Services.Data.AgentTasks.CorrectionReason.Manual;
                default:
                    throw new ArgumentOutOfRangeException("type", type, null);
            }
        }

        /// <summary>
        /// Seven transfer kinds map one to one by name. The forward sale converter calls this for
        /// every non-comment sale, so one undefined value fails the whole sale conversion.
        /// </summary>
        public static ChequeTransferType ConvertToApi(this Brarovo.Data.ChequeSale.ChequeTransferType type)
        {
            switch (type)
            {
                case Brarovo.Data.ChequeSale.ChequeTransferType.TransferProperty:
                    return ChequeTransferType.TransferProperty;
                case Brarovo.Data.ChequeSale.ChequeTransferType.TransferGoodsCustoms:
                    return ChequeTransferType.TransferGoodsCustoms;
                case Brarovo.Data.ChequeSale.ChequeTransferType.TransferIntangible:
                    return ChequeTransferType.TransferIntangible;
                case Brarovo.Data.ChequeSale.ChequeTransferType.TransferObjectWork:
                    return ChequeTransferType.TransferObjectWork;
                case Brarovo.Data.ChequeSale.ChequeTransferType.TransferServiceCustoms:
                    return ChequeTransferType.TransferServiceCustoms;
                case Brarovo.Data.ChequeSale.ChequeTransferType.TransferObjectIntangibleRights:
                    return ChequeTransferType.TransferObjectIntangibleRights;
                case Brarovo.Data.ChequeSale.ChequeTransferType.TransferObjectPayment:
                    return ChequeTransferType.TransferObjectPayment;
                default:
                    throw new ArgumentOutOfRangeException("type", type, null);
            }
        }

        /// <summary>
        /// Reverse transfer map. The reverse sale converter calls it for every sale, so an
        /// undefined value fails that conversion.
        /// </summary>
        public static Brarovo.Data.ChequeSale.ChequeTransferType ConvertToBrarovo(this ChequeTransferType type)
        {
            switch (type)
            {
                case ChequeTransferType.TransferProperty:
                    return Brarovo.Data.ChequeSale.ChequeTransferType.TransferProperty;
                case ChequeTransferType.TransferGoodsCustoms:
                    return Brarovo.Data.ChequeSale.ChequeTransferType.TransferGoodsCustoms;
                case ChequeTransferType.TransferIntangible:
                    return Brarovo.Data.ChequeSale.ChequeTransferType.TransferIntangible;
                case ChequeTransferType.TransferObjectWork:
                    return Brarovo.Data.ChequeSale.ChequeTransferType.TransferObjectWork;
                case ChequeTransferType.TransferServiceCustoms:
                    return Brarovo.Data.ChequeSale.ChequeTransferType.TransferServiceCustoms;
                case ChequeTransferType.TransferObjectIntangibleRights:
                    return Brarovo.Data.ChequeSale.ChequeTransferType.TransferObjectIntangibleRights;
                case ChequeTransferType.TransferObjectPayment:
                    return Brarovo.Data.ChequeSale.ChequeTransferType.TransferObjectPayment;
                default:
                    throw new ArgumentOutOfRangeException("type", type, null);
            }
        }

        /// <summary>
        /// The Brarovo FfdAgentType is a reference type matched through its _Value string, so
        /// matching is exact and case-sensitive. Null gives null, which the contractor converter
        /// replaces with Commissioner. Any other string that is not listed maps to
        /// BankPaymentAgent, so "bank_payment_agent" in lower case becomes BankPaymentAgent, and so
        /// does any string outside the list.
        /// </summary>
        public static FfdAgentType? ConvertToApi(this Brarovo.Data.FfdAgentType type)
        {
            if (type == null)
                return null;
            switch (type._Value)
            {
                case "BANK_PAYMENT_AGENT":
                    return FfdAgentType.BankPaymentAgent;
                case "BANK_PAYMENT_SUBAGENT":
                    return FfdAgentType.BankPaymentSubagent;
                case "PAYMENT_AGENT":
                    return FfdAgentType.PaymentAgent;
                case "PAYMENT_SUBAGENT":
                    return FfdAgentType.PaymentSubagent;
                case "ATTORNEY":
                    return FfdAgentType.Attorney;
                case "COMMISSIONER":
                    return FfdAgentType.Commissioner;
                case "AGENT":
                    return FfdAgentType.Agent;
                default:
                    // Fallback for every unrecognised non-null string.
                    return FfdAgentType.BankPaymentAgent;
            }
        }

        /// <summary>
        /// Returns the predefined Brarovo instances. A null input returns null, and an undefined
        /// enum value throws, unlike the forward map, which falls back to a default.
        /// </summary>
        public static Brarovo.Data.FfdAgentType ConvertToBrarovo(this FfdAgentType? type)
        {
            if (!type.HasValue)
                return null;
            switch (type.Value)
            {
                case FfdAgentType.BankPaymentAgent:
                    return Brarovo.Data.FfdAgentType.BANK_PAYMENT_AGENT;
                case FfdAgentType.BankPaymentSubagent:
                    return Brarovo.Data.FfdAgentType.BANK_PAYMENT_SUBAGENT;
                case FfdAgentType.PaymentAgent:
                    return Brarovo.Data.FfdAgentType.PAYMENT_AGENT;
                case FfdAgentType.PaymentSubagent:
                    return Brarovo.Data.FfdAgentType.PAYMENT_SUBAGENT;
                case FfdAgentType.Attorney:
                    return Brarovo.Data.FfdAgentType.ATTORNEY;
                case FfdAgentType.Commissioner:
                    return Brarovo.Data.FfdAgentType.COMMISSIONER;
                case FfdAgentType.Agent:
                    return Brarovo.Data.FfdAgentType.AGENT;
                default:
                    throw new ArgumentOutOfRangeException("type", type, null);
            }
        }

        /// <summary>
        /// Same string matching as the agent type: null gives null, and unrecognised strings give
        /// Common. A round trip of an unknown value therefore comes back as COMMON.
        /// </summary>
        public static TaxationSystem? ConvertToApi(this Brarovo.Data.TaxationSystem type)
        {
            if (type == null)
                return null;
            switch (type._Value)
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
                    return TaxationSystem.Common;
            }
        }

        /// <summary>
        /// Null stays null, so an unset taxation system reaches the Brarovo task as null rather
        /// than COMMON.
        /// </summary>
        public static Brarovo.Data.TaxationSystem ConvertToBrarovo(this TaxationSystem? type)
        {
            if (!type.HasValue)
                return null;
            switch (type.Value)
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
                    throw new ArgumentOutOfRangeException("type", type, null);
            }
        }

        /// <summary>
        /// Matches case-sensitive _Value names. The null-conditional sends a null field to the
        /// default branch, so null, unrecognised names and a real ErrorCode all return ErrorCode
        /// and cannot be told apart after conversion.
        /// </summary>
        public static CashRegisterStatusField ConvertToApi(this Brarovo.Data.CashRegisterStatusField type)
        {
            switch (type?._Value)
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
                case "OfdKkmRegistrationNumber":
                    return CashRegisterStatusField.OfdKkmRegistrationNumber;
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
                case "KkmRegistrationNumber":
                    return CashRegisterStatusField.KkmRegistrationNumber;
                case "SalesCount":
                    return CashRegisterStatusField.SalesCount;
                case "NearPaperEnd":
                    return CashRegisterStatusField.NearPaperEnd;
                default:
                    return CashRegisterStatusField.ErrorCode;
            }
        }

        /// <summary>
        /// Reverse map over the same thirty-four status fields. An undefined value throws instead
        /// of falling back.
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
                case CashRegisterStatusField.OfdKkmRegistrationNumber:
                    return Brarovo.Data.CashRegisterStatusField.OfdKkmRegistrationNumber;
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
                case CashRegisterStatusField.KkmRegistrationNumber:
                    return Brarovo.Data.CashRegisterStatusField.KkmRegistrationNumber;
                case CashRegisterStatusField.SalesCount:
                    return Brarovo.Data.CashRegisterStatusField.SalesCount;
                case CashRegisterStatusField.NearPaperEnd:
                    return Brarovo.Data.CashRegisterStatusField.NearPaperEnd;
                default:
                    throw new ArgumentOutOfRangeException("type", type, null);
            }
        }

        /// <summary>
        /// Card, Url and Qr map by name; any other value throws ArgumentOutOfRangeException.
        /// </summary>
        public static EInvoiceType ConvertToApi(this Brarovo.CashServer.Services.Data.EInvoiceType type)
        {
            switch (type)
            {
                case Brarovo.CashServer.Services.Data.EInvoiceType.Card:
                    return EInvoiceType.Card;
                case Brarovo.CashServer.Services.Data.EInvoiceType.Url:
                    return EInvoiceType.Url;
                case Brarovo.CashServer.Services.Data.EInvoiceType.Qr:
                    return EInvoiceType.Qr;
                default:
                    throw new ArgumentOutOfRangeException("type", type, null);
            }
        }

        /// <summary>
        /// Reverse of the invoice type map, with the same throwing default.
        /// </summary>
        public static Brarovo.CashServer.Services.Data.EInvoiceType ConvertToBrarovo(this EInvoiceType type)
        {
            switch (type)
            {
                case EInvoiceType.Card:
                    return Brarovo.CashServer.Services.Data.EInvoiceType.Card;
                case EInvoiceType.Url:
                    return Brarovo.CashServer.Services.Data.EInvoiceType.Url;
                case EInvoiceType.Qr:
                    return Brarovo.CashServer.Services.Data.EInvoiceType.Qr;
                default:
                    throw new ArgumentOutOfRangeException("type", type, null);
            }
        }

        #endregion
    }

    #endregion
}
