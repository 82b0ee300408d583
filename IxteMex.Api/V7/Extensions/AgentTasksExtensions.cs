/*
 * Translates agent tasks, device settings and cash register status fields between the internal
 * cash server model and the version 7 front API model, which is reached through the IxteMexApiV7
 * alias because many type names exist on both sides. ConvertToApi overloads build API objects and
 * ConvertToBrarovo overloads build internal ones. Larger converters, such as the cheque task and
 * device settings converters, build their nested lists first and then pass nested pieces to the
 * small converters for contractors, FFD 1.2 data, Ukraine data, transfer types and taxation
 * systems. The methods are static and share no state, so they can be called in any order.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using IxteMexApiV7::IxteMex.Api.Data.Device;
using IxteMexApiV7::IxteMex.Api.Data.Device.Results;
using IxteMexApiV7::IxteMex.Api.Data.Device.Settings;
using IxteMexApiV7::IxteMex.Api.Data.Device.Tasks;
using CashRegisterChequeExtensions = IxteMexApiV7::IxteMex.Api.Data.Device.CashRegisterChequeExtensions;
using ChequeTransferType = Brarovo.Data.ChequeSale.ChequeTransferType;
using ChequeTransferTypeApi = IxteMexApiV7::IxteMex.Api.Data.Device.Tasks.ChequeTransferType;
using CorrectionTask = IxteMexApiV7::IxteMex.Api.Data.Device.Tasks.CorrectionTask;
using Ffd10CorrectionTask = Brarovo.CashServer.Services.Data.AgentTasks.Ffd10CorrectionTask;

namespace IxteMex.Api.V7.Extensions
{
    /// <summary>
    /// Методы расширения для конвертации задач и результатов задач фронт агента.
    /// </summary>
    internal static class AgentTasksExtensions
    {
        /// <summary>
        /// Each field goes through the single-field converter at the end of the class, which maps a
        /// null or unknown field to ERROR_CODE. A null collection throws instead. The result is a
        /// new list, so later changes to the source collection do not reach it.
        /// </summary>
        public static IReadOnlyCollection<CashRegisterStatusField> ConvertToApi(this IReadOnlyCollection<Brarovo.Data.CashRegisterStatusField> statusFields)
        {
            if (statusFields == null)
            {
                throw new ArgumentNullException(nameof(statusFields));
            }
            return statusFields.Select(statusField => ConvertToApi(statusField)).ToList();
        }

        /// <summary>
        /// The runtime type of the settings picks the result type. Cash register settings become a
        /// CashRegisterSettings, and any other settings become a plain DeviceSettings. Both paths
        /// go through FillApiExternalDeviceSettings, so the id, autorun flag, name, code and
        /// setting list are filled the same way. The declared return type is the base
        /// DeviceSettings either way.
        /// </summary>
        public static IxteMexApiV7::IxteMex.Api.Data.Device.Settings.DeviceSettings ConvertToApi(this Brarovo.Data.DeviceSettings settings, Guid deviceId)
        {
            if (settings == null)
            {
                throw new ArgumentNullException(nameof(settings));
            }

            // This subclass test has to run before the generic path below, because that path would
            // drop the font width, protocol version, payment and tax data.
            var cashRegisterSettings = settings as Brarovo.Data.ExternalCashRegisterSettings;
            if (cashRegisterSettings != null)
            {
                var result = new IxteMexApiV7::IxteMex.Api.Data.Device.Settings.CashRegisterSettings();
                FillApiExternalDeviceSettings(result, cashRegisterSettings, deviceId);
                // The per-setting converter returns the base DeviceSetting, so each result is cast
                // to the expected subtype. A null source gives null through the ?. operator, and
                // casting null succeeds.
                result.Font0Width = (DeviceNumberSetting)cashRegisterSettings.Font0Width?.ConvertToApi();
                result.OfdProtocolVersion = (DeviceCustomEnumSetting)cashRegisterSettings.OfdProtocolVersion?.ConvertToApi();
                // Both lists are created here and then filled. The two source collections are
                // enumerated directly, so they must be non-null.
                result.FiscalRegisterPaymentTypes = new List<FiscalRegisterPaymentType>();
                result.FiscalRegisterTaxItems = new List<FiscalRegisterTaxItem>();
                foreach (var item in cashRegisterSettings.FiscalRegisterPaymentItems)
                {
                    // Only the payment id and its name are carried over for each payment item.
                    result.FiscalRegisterPaymentTypes.Add(new FiscalRegisterPaymentType { Id = item.PaymentId, Name = item.PaymentName });
                }
                foreach (var item in cashRegisterSettings.FiscalRegisterTaxItems)
                {
                    // The constructor takes tax id, taxable flag, calculated flag, percent and
                    // name in this order, the same order CashRegisterVatData uses in the
                    // correction task converter.
                    result.FiscalRegisterTaxItems.Add(new FiscalRegisterTaxItem(item.TaxId, item.IsTaxable, item.IsCalculated, item.TaxPercent, item.TaxName));
                }
                return result;
            }

            var ret = new IxteMexApiV7::IxteMex.Api.Data.Device.Settings.DeviceSettings();
            FillApiExternalDeviceSettings(ret, settings, deviceId);
            return ret;
        }

        /// <summary>
        /// Fills the fields that every settings kind shares. Code and Settings are assigned only
        /// when the source is ExternalDeviceSettings. For other sources they keep whatever the new
        /// API object starts with.
        /// </summary>
        private static void FillApiExternalDeviceSettings(IxteMexApiV7::IxteMex.Api.Data.Device.Settings.DeviceSettings apiSettings, Brarovo.Data.DeviceSettings settings, Guid deviceId)
        {
            if (apiSettings == null)
            {
                throw new ArgumentNullException(nameof(apiSettings));
            }

            if (settings == null)
            {
                throw new ArgumentNullException(nameof(settings));
            }

            apiSettings.DeviceId = deviceId;
            apiSettings.Autorun = settings.Autorun;
            apiSettings.FriendlyName = settings.FriendlyName;

            var externalDevice = settings as Brarovo.Data.ExternalDeviceSettings;
            if (externalDevice != null)
            {
                // A missing description becomes an empty string, so Code is never null for
                // external devices.
                apiSettings.Code = externalDevice.Description ?? string.Empty;
                // Each setting is converted according to its kind. A kind that the converter does
                // not recognise becomes a null entry in this list rather than being skipped.
                apiSettings.Settings = externalDevice.Settings.Select(settingWithName => ConvertToApi(settingWithName)).ToList();
            }
        }

        /// <summary>
        /// Tests the runtime type in a fixed order: boolean, custom enum, number, then string. The
        /// first match wins, so a subtype of two checked types would be taken by the earlier check.
        /// Any other kind returns null.
        /// </summary>
        private static DeviceSetting ConvertToApi(this Brarovo.Data.ExternalDeviceSetting setting)
        {
            if (setting == null)
            {
                throw new ArgumentNullException(nameof(setting));
            }

            var booleanSetting = setting as Brarovo.Data.ExternalDeviceBooleanSetting;
            if (booleanSetting != null)
            {
                return new DeviceBooleanSetting
                {
                    Name = booleanSetting.Name,
                    Label = booleanSetting.Label,
                    Value = booleanSetting.Value
                };
            }

            var customEnumSetting = setting as Brarovo.Data.ExternalDeviceCustomEnumSetting;
            if (customEnumSetting != null)
            {
                return new DeviceCustomEnumSetting
                {
                    Name = customEnumSetting.Name,
                    Label = customEnumSetting.Label,
                    IsList = customEnumSetting.IsList,
                    Values = new List<DeviceCustomEnumSettingValue>(customEnumSetting.Values.Select(value => new DeviceCustomEnumSettingValue()
                    {
                        Name = value.Name,
                        Label = value.Label,
                        IsDefault = value.IsDefault
                    }))
                };
            }

            var numberSetting = setting as Brarovo.Data.ExternalDeviceNumberSetting;
            if (numberSetting != null)
            {
                return new DeviceNumberSetting
                {
                    Name = numberSetting.Name,
                    Label = numberSetting.Label,
                    Value = numberSetting.Value,
                    MaxValue = numberSetting.MaxValue,
                    MinValue = numberSetting.MinValue,
                    SettingKind = numberSetting.SettingKind.ConvertToApi()
                };
            }

            var stringSetting = setting as Brarovo.Data.ExternalDeviceStringSetting;
            if (stringSetting != null)
            {
                // Список допустимых значений здесь не передаётся, поэтому AllowedValues заполняется пустым списком.

                return new DeviceStringSetting
                {
                    Name = stringSetting.Name,
                    Label = stringSetting.Label,
                    Value = stringSetting.Value,
                    MaxLength = stringSetting.MaxLength,
                    AllowedValues = new List<string>()
                };
            }

            // Reached for any setting that is not boolean, custom enum, number or string.
            return null;
        }

        /// <summary>
        /// Sale maps to INCOME and Buy maps to EXPENSE. Any other value, for example SaleRefund,
        /// throws ArgumentOutOfRangeException, so a correction task can carry only these two
        /// document types.
        /// </summary>
        private static CorrectionDocumentType ConvertToApi(this FfdDocumentType type)
        {
            switch (type)
            {
                case FfdDocumentType.Sale:
                    return CorrectionDocumentType.INCOME;
                case FfdDocumentType.Buy:
                    return CorrectionDocumentType.EXPENSE;
            }

            throw new ArgumentOutOfRangeException(nameof(type), type, null);
        }

        /// <summary>
        /// OwnInitiative maps to SELF_MADE and Warrant maps to TAX_AUTHORITY_INSTRUCTION. Any other
        /// reason throws ArgumentOutOfRangeException.
        /// </summary>
        private static CorrectionReasonEnum ConvertToApi(this CorrectionReason type)
        {
            switch (type)
            {
                case CorrectionReason.OwnInitiative:
                    return CorrectionReasonEnum.SELF_MADE;
                case CorrectionReason.Warrant:
                    return CorrectionReasonEnum.TAX_AUTHORITY_INSTRUCTION;
            }

            throw new ArgumentOutOfRangeException(nameof(type), type, null);
        }

        /// <summary>
        /// Only the name, taxpayer id and phone number reach the API contractor. The reverse
        /// converter sets the agent type to COMMISSIONER, so a round trip does not keep any other
        /// agent type.
        /// </summary>
        internal static Contractor ConvertToApi(this Brarovo.Common.Contractor task)
        {
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            return new Contractor(
                task.Name,
                task.TaxpayerId,
                task.PhoneNumber);
        }

        /// <summary>
        /// The six marking and fractional-amount fields are copied one to one, in the same order
        /// the reverse converter uses, so a round trip keeps them.
        /// </summary>
        internal static Ffd12ChequeSaleData ConvertToApi(this Brarovo.Data.Ffd12ChequeSaleData task)
        {
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            return new Ffd12ChequeSaleData(
                task.MarkingCode,
                task.Status,
                task.IsFractionalAmount,
                task.AmountNumerator,
                task.AmountDenominator,
                task.Unit);
        }

        /// <summary>
        /// Marking codes are copied into a new list. A null source list therefore becomes an empty
        /// list, and the API object never holds a null code list. The container barcode is passed
        /// unchanged.
        /// </summary>
        internal static UkraineChequeSaleData ConvertToApi(
            this Brarovo.Data.UkraineChequeSaleData source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            var markingCodes = new List<string>();
            if (source.MarkingCodes != null)
            {
                markingCodes.AddRange(source.MarkingCodes);
            }
            
            return new UkraineChequeSaleData(
                markingCodes,
                source.ContainerBarcode);
        }

        /// <summary>
        /// The before-cheque and after-cheque content and the past order id and number are passed
        /// directly to the API constructor.
        /// </summary>
        public static CashRegisterChequeExtensions ConvertToApi(this Brarovo.CashServer.Services.Data.CashRegisterChequeExtensions extensions)
        {
            if (extensions == null)
            {
                throw new ArgumentNullException(nameof(extensions));
            }

            return new CashRegisterChequeExtensions(
                extensions.BeforeCheque,
                extensions.AfterCheque,
                extensions.PastOrderId,
                extensions.PastOrderNumber);
        }

        /// <summary>
        /// In this direction, each before-cheque and after-cheque item is reduced to its Markup
        /// value, and the past order references are copied.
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
        /// Конвертирует задачу по печати чека в задачу для агента.
        /// </summary>
        /// <param name="task">Задача по печати чека.</param>
        /// <param name="deviceId">Идентификатор устройства.</param>
        /// <returns>Задача для фронт агента.</returns>
        public static Brarovo.Data.ChequeTask ConvertToBrarovo(this IxteMexApiV7::IxteMex.Api.Data.Device.Tasks.ChequeTask task, Guid deviceId)
        {
            // A null task throws. Null payment or sale lists are allowed below and simply produce
            // empty lists.
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            // Cash payments use the same ChequeCardPayment class as card payments. The two lists
            // stay separate and are attached to CashPayments and CardPayments at the end.
            var cashCheque = new List<Brarovo.Data.ChequeCardPayment>();
            if (task.CashPayments != null)
            {
                foreach (var payment in task.CashPayments)
                {
                    // Besides name, sum and comment, each payment keeps its payment register id
                    // and its default non-cash flag.
                    cashCheque.Add(new Brarovo.Data.ChequeCardPayment(payment.Name, payment.Sum, payment.Comment)
                    {
                        PaymentRegisterId = payment.PaymentRegisterId,
                        IsDefaultNonCash = payment.IsDefaultNonCash
                    });
                }
            }

            var nonCashCheque = new List<Brarovo.Data.ChequeCardPayment>();
            if (task.CardPayments != null)
            {
                foreach (var payment in task.CardPayments)
                {
                    nonCashCheque.Add(new Brarovo.Data.ChequeCardPayment(payment.Name, payment.Sum, payment.Comment)
                    {
                        PaymentRegisterId = payment.PaymentRegisterId,
                        IsDefaultNonCash = payment.IsDefaultNonCash
                    });
                }
            }

            var cheque = new List<Brarovo.Data.ChequeSale>();
            if (task.Sales != null)
            {
                // This field list matches ConvertToBrarovo(ChequeSale), so a sale field added or
                // changed in one place must also be handled in the other. Contractor uses ?. and
                // the FFD 1.2 and Ukraine data use a null test, which gives the same null result.
                foreach (var chequeItem in task.Sales)
                {
                    // The same sale fields are copied here as in the single-sale conversion further
                    // down, including comment, commodity codes, GTIN, TARIC and marking data.
                    cheque.Add(new Brarovo.Data.ChequeSale(chequeItem.Name, chequeItem.Price, chequeItem.Amount, chequeItem.Section, chequeItem.Vat, chequeItem.DiscountSum, chequeItem.IncreaseSum, chequeItem.Sum)
                    {
                        TaxId = chequeItem.TaxId,
                        GuestName = chequeItem.GuestName,
                        Code = chequeItem.Code,
                        IsTaxable = chequeItem.IsTaxable,
                        Discount = chequeItem.Discount,
                        Increase = chequeItem.Increase,
                        TransferType = chequeItem.TransferType.ConvertToBrarovo(),
                        ItemCategory = chequeItem.ItemCategory,
                        Contractor = chequeItem.Contractor?.ConvertToBrarovo(),
                        ProductId = chequeItem.ProductId,
                        Comment = chequeItem.Comment,
                        CommodityCode = chequeItem.CommodityCode,
                        CommodityMark = chequeItem.CommodityMark,
                        GtinCode = chequeItem.GtinCode,
                        TaricCode = chequeItem.TaricCode,
                        Ffd12 = chequeItem.Ffd12 == null ? null : chequeItem.Ffd12.ConvertToBrarovo(),
                        UkraineChequeSaleData = chequeItem.UkraineChequeSaleData == null ? null : chequeItem.UkraineChequeSaleData.ConvertToBrarovo()
                    });
                }
            }
            
            // A task without an id gets a fresh Guid here, so converting the same id-less task
            // twice produces two tasks with different ids. The third constructor argument is
            // passed as null.
            var chequeTask = new Brarovo.Data.ChequeTask(task.Id ?? Guid.NewGuid(), deviceId, null, task.IsRefund, task.IsCancellation, task.CashPayment, task.OrderId)
            {
                CashPayment = task.CashPayment,
                SettlementAddress = task.SettlementAddress,
                SettlementPlace = task.SettlementPlace
            };

            // Storno and IsCancellation are assigned again after construction, as CashPayment is
            // in the initializer. These properties therefore match the API task whatever the
            // constructor does with those arguments.
            chequeTask.Storno = task.IsRefund;
            chequeTask.IsCancellation = task.IsCancellation;
            chequeTask.CancellingSaleNumber = task.CancellingSaleNumber;
            chequeTask.Discount = task.DiscountPercent;
            chequeTask.Increase = task.IncreasePercent;
            chequeTask.ResultSum = task.ResultSum;
            chequeTask.DiscountSum = task.DiscountSum;
            chequeTask.IncreaseSum = task.IncreaseSum;
            chequeTask.OrderNum = task.OrderNumber;
            chequeTask.TableNum = task.TableNumber;
            chequeTask.PrintNds = task.PrintVat;
            chequeTask.PrintArticle = task.PrintArticle;
            chequeTask.TextAfterChequeString = task.TextAfterCheque;
            chequeTask.TextBeforeChequeString = task.TextBeforeCheque;
            chequeTask.CashierName = task.CashierName;
            chequeTask.CashierId = task.CashierId;
            chequeTask.CashierTaxpayerId = task.CashierTaxpayerId;
            // IsPrepay is true when at least one prepayment id is present. For example, one id
            // gives true and an empty list gives false. PrepaymentIds is also read by AddRange
            // below, so it must be non-null.
            chequeTask.IsPrepay = task.PrepaymentIds.Count != 0;
            chequeTask.PrepaymentSum = task.PrepaymentSum;
            chequeTask.RoundSum = task.RoundSum;
            chequeTask.BillNumber = task.BillNumber;
            chequeTask.OperationTime = task.OperationTime;
            chequeTask.IsOfdElectronicChequeOnly = task.IsOfdElectronicChequeOnly;
            chequeTask.OfdPhoneNumber = task.OfdPhoneNumber;
            chequeTask.OfdEmail = task.OfdEmail;
            // A null taxation system stays null, and each known value maps to its internal
            // namesake. An unknown enum value throws.
            chequeTask.TaxationSystem = task.TaxationSystem.ConvertToBrarovo();

            // The document type is set only from the refund flag: a refund gives SaleRefund and
            // everything else, cancellations included, gives Sale.
            chequeTask.DocumentType = task.IsRefund ? FfdDocumentType.SaleRefund : FfdDocumentType.Sale;

            // Collected items are appended only after every scalar field is set. AddRange requires
            // the new task to expose non-null Sales, CashPayments, CardPayments and PrepaymentIds
            // lists.
            chequeTask.Sales.AddRange(cheque);
            chequeTask.CashPayments.AddRange(cashCheque);
            chequeTask.CardPayments.AddRange(nonCashCheque);
            chequeTask.PrepaymentIds.AddRange(task.PrepaymentIds);

            return chequeTask;
        }

        /// <summary>
        /// The API contractor carries no agent type, so every contractor converted in this
        /// direction gets COMMISSIONER.
        /// </summary>
        private static Brarovo.Common.Contractor ConvertToBrarovo(this Contractor task)
        {
            if (task == null)
                throw new ArgumentNullException(nameof(task));
            return new Brarovo.Common.Contractor(
                task.Name,
                task.TaxpayerId,
                task.PhoneNumber,
                Brarovo.Data.FfdAgentType.COMMISSIONER);
        }

        /// <summary>
        /// Copies the FFD 1.2 fields back in the same order ConvertToApi uses, so marking code,
        /// status and fractional amount survive a round trip.
        /// </summary>
        internal static Brarovo.Data.Ffd12ChequeSaleData ConvertToBrarovo(this Ffd12ChequeSaleData ffd12)
        {
            if (ffd12 == null)
            {
                throw new ArgumentNullException(nameof(ffd12));
            }

            return new Brarovo.Data.Ffd12ChequeSaleData(
                ffd12.MarkingCode,
                ffd12.Status,
                ffd12.IsFractionalAmount,
                ffd12.AmountNumerator,
                ffd12.AmountDenominator,
                ffd12.Unit);
        }
        
        /// <summary>
        /// Copies the marking codes into a new list, so a null list becomes empty, just as in the
        /// API-direction converter. The container barcode is passed unchanged.
        /// </summary>
        internal static Brarovo.Data.UkraineChequeSaleData ConvertToBrarovo(
            this UkraineChequeSaleData source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }
            
            var markingCodes = new List<string>();
            if (source.MarkingCodes != null)
            {
                markingCodes.AddRange(source.MarkingCodes);
            }
            
            return new Brarovo.Data.UkraineChequeSaleData(
                markingCodes,
                source.ContainerBarcode);
        }

        /// <summary> 
        /// Конвертирует задачу фронт-агента на формирование чека коррекции в задачу фронта.
        /// </summary>
        /// <param name="task">Задача фронт-агента на формирование чека коррекции.</param>
        /// <returns>Сконвертированная задача фронта.</returns>
        public static CorrectionTask ConvertToApi(this Ffd10CorrectionTask task)
        {
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            // VAT lines are copied with their identifying data in the constructor. The amount
            // flags and sums are then set separately. A null NdsSum gives an empty VatSum.
            var vatResult = new List<CashRegisterVatData>();
            if (task.NdsSum != null)
            {
                foreach (var nds in task.NdsSum)
                {
                    vatResult.Add(new CashRegisterVatData(nds.TaxId, nds.IsTaxable, nds.IsCalculated, nds.TaxPercent, nds.TaxName)
                    {
                        HaveTaxAmount = nds.HaveTaxAmount,
                        TaxAmount = nds.TaxAmount,
                        HaveTaxableSum = nds.HaveTaxableSum,
                        TaxableSum = nds.TaxableSum
                    });
                }
            }

            // Document type and correction reason go through the strict mappers above, so an
            // unsupported value throws before the result is returned. The taxation system goes
            // through the lenient mapper, where null stays null and an unknown value becomes
            // COMMON.
            var result = new CorrectionTask(task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId)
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
                DocumentName = task.DocumentName,
                TaxationSystem = task.TaxationSystem.ConvertToApi(),
                VatSum = vatResult
            };
            return result;
        }

        /// <summary>
        /// Builds one internal sale from an API sale. The transfer type mapping throws for an
        /// unknown value. Contractor, FFD 1.2 data and Ukraine data become null when absent and are
        /// converted otherwise. A contractor converted here always gets the COMMISSIONER agent
        /// type.
        /// </summary>
        public static Brarovo.Data.ChequeSale ConvertToBrarovo(this ChequeSale task)
        {
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }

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
                UkraineChequeSaleData = task.UkraineChequeSaleData == null ? null : task.UkraineChequeSaleData.ConvertToBrarovo()
            };
        }

        /// <summary>
        /// Конвертирует задачу по выполнению команды агенту фискального регистратора.
        /// </summary>
        /// <param name="task">Задача по выполнению команды.</param>
        /// <returns>Задача по выполнению команды для фронта.</returns>
        public static CommandExecute ConvertToApi(this Brarovo.Data.CommandExecute task)
        {
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            // Each parameter keeps only its name and value. A null parameter list gives an empty
            // list, so Parameters on the result is never null.
            var parameters = new List<ParameterExecute>();
            if (task.Parameters != null)
            {
                foreach (var param in task.Parameters)
                {
                    parameters.Add(new ParameterExecute(param.Name, param.Value));
                }
            }

            return new CommandExecute(task.Name) { Parameters = parameters };
        }
        
        /// <summary>
        /// Конвертирует задачу фронт-агента по выводу текста на дисплей покупателя в задачу фронта.
        /// </summary>
        /// <param name="task">Задача по выводу текста на дисплей покупателя</param>
        /// <returns>Задача по выводу текста на дисплей покупателя для фронта</returns>
        public static IxteMexApiV7::IxteMex.Api.Data.Device.Tasks.CustomerDisplayTextTask ConvertToApi( this Brarovo.CashServer.Services.Data.AgentTasks.CustomerDisplayTextTask task )
        {
            if(task == null)
                throw new ArgumentNullException( nameof( task ) );

            // The arguments are the maximum show time in milliseconds followed by the four corner
            // texts: top-left, top-right, bottom-left and bottom-right.
            return new IxteMexApiV7::IxteMex.Api.Data.Device.Tasks.CustomerDisplayTextTask(task.MaxShowTimeMillis, task.TopLeft,task.TopRight, task.BottomLeft, task.BottomRight);
        }
        public static InternalCustomerDisplaySettings ConvertToApi( this Brarovo.Data.InternalCustomerDisplaySettings task )
        {
            if( task == null )
                throw new ArgumentNullException( nameof( task ) );

            // Copies the enabled flag, idle text and the display size as characters per row and
            // number of rows.
            return new InternalCustomerDisplaySettings( task.IsEnabled, task.IdleText, task.Chars, task.Rows );
        }
        
        /// <summary>
        /// Maps the seven transfer types one to one, and any other value throws. ConvertToBrarovo
        /// below is its mirror, so a new value needs a case in both switches, or conversion of that
        /// value throws.
        /// </summary>
        public static ChequeTransferTypeApi ConvertToApi(this ChequeTransferType type)
        {
            switch (type)
            {
                case ChequeTransferType.Product:
                    return ChequeTransferTypeApi.Product;
                case ChequeTransferType.Work:
                    return ChequeTransferTypeApi.Work;
                case ChequeTransferType.Service:
                    return ChequeTransferTypeApi.Service;
                case ChequeTransferType.Rate:
                    return ChequeTransferTypeApi.Rate;
                case ChequeTransferType.PaymentForResultOfIntellectualActivities:
                    return ChequeTransferTypeApi.PaymentForResultOfIntellectualActivities;
                case ChequeTransferType.PropertyRight:
                    return ChequeTransferTypeApi.PropertyRight;
                case ChequeTransferType.ProvidingPropertyRightForUse:
                    return ChequeTransferTypeApi.ProvidingPropertyRightForUse;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }
        
        private static ChequeTransferType ConvertToBrarovo(this ChequeTransferTypeApi type)
        {
            switch (type)
            {
                case ChequeTransferTypeApi.Product:
                    return ChequeTransferType.Product;
                case ChequeTransferTypeApi.Work:
                    return ChequeTransferType.Work;
                case ChequeTransferTypeApi.Service:
                    return ChequeTransferType.Service;
                case ChequeTransferTypeApi.Rate:
                    return ChequeTransferType.Rate;
                case ChequeTransferTypeApi.PaymentForResultOfIntellectualActivities:
                    return ChequeTransferType.PaymentForResultOfIntellectualActivities;
                case ChequeTransferTypeApi.PropertyRight:
                    return ChequeTransferType.PropertyRight;
                case ChequeTransferTypeApi.ProvidingPropertyRightForUse:
                    return ChequeTransferType.ProvidingPropertyRightForUse;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }
        
        public static TaxationSystem? ConvertToApi(this Brarovo.Data.TaxationSystem type)
        {
            // The internal taxation system is a reference type. ReferenceEquals tests for null
            // without calling any overloaded equality operator it may define.
            if (ReferenceEquals(type, null))
            {
                return null;
            }
            
            // The match is on the exact, case-sensitive string value. Any string that is not
            // listed, including a lowercase "simplified1", falls to the default and becomes COMMON
            // rather than throwing.
            switch (type._Value)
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
                default:
                    return TaxationSystem.COMMON;
            }
        }

        /// <summary>
        /// Unlike the API-direction mapper, an unknown enum value here throws
        /// ArgumentOutOfRangeException instead of falling back to COMMON. Only null is mapped
        /// leniently, to null.
        /// </summary>
        private static Brarovo.Data.TaxationSystem ConvertToBrarovo(this TaxationSystem? type)
        {
            if (type == null)
            {
                return null;
            }

            switch (type.Value)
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
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        /// <summary>
        /// Конвертирует поле статуса фискального регистратора.
        /// </summary>
        /// <param name="type">тип параметра статуса кассы.</param>
        /// <returns> тип параметра статуса кассы для фронта.</returns>
        public static CashRegisterStatusField ConvertToApi(this Brarovo.Data.CashRegisterStatusField type)
        {
            if (type != null)
            {
                // The match relies on the text that ToString returns for the internal field, so
                // these case labels must equal those names exactly.
                switch (type.ToString())
                {
                    case "ErrorCode":
                        return CashRegisterStatusField.ERROR_CODE;
                    case "RegisterDateTime":
                        return CashRegisterStatusField.REGISTER_DATE_TIME;
                    case "IsOfdConnected":
                        return CashRegisterStatusField.IS_OFD_CONNECTED;
                    case "SessionStatus":
                        return CashRegisterStatusField.SESSION_STATUS;
                    case "RestaurantMode":
                        return CashRegisterStatusField.RESTAURANT_MODE;
                    case "OfflineMode":
                        return CashRegisterStatusField.OFFLINE_MODE;
                    case "FiscalStorage":
                        return CashRegisterStatusField.FISCAL_STORAGE;
                    case "ExtendedStatus":
                        return CashRegisterStatusField.EXTENDED_STATUS;
                    case "OfdResponseCode":
                        return CashRegisterStatusField.OFD_RESPONSE_CODE;
                    case "FnResponseCode":
                        return CashRegisterStatusField.FN_RESPONSE_CODE;
                    case "OfdBufferedDocuments":
                        return CashRegisterStatusField.OFD_BUFFERED_DOCUMENTS;
                    case "OfdDocumentNumber":
                        return CashRegisterStatusField.OFD_DOCUMENT_NUMBER;
                    case "OfdUrl":
                        return CashRegisterStatusField.OFD_URL;
                    case "OfdOrgName":
                        return CashRegisterStatusField.OFD_ORG_NAME;
                    case "OfdSalesAddress":
                        return CashRegisterStatusField.OFD_SALES_ADDRESS;
                    case "RegistrationNumber":
                        return CashRegisterStatusField.REGISTRATION_NUMBER;
                    case "OfdChequeDateTime":
                        return CashRegisterStatusField.OFD_CHEQUE_DATE_TIME;
                    case "OfdChequeSum":
                        return CashRegisterStatusField.OFD_CHEQUE_SUM;
                    case "OfdTaxpayerIdNumber":
                        // The API name differs from the internal text here, so the key and the API
                        // member cannot be derived from each other.
                        return CashRegisterStatusField.OFD_TAXPAYERINN_NUMBER;
                    case "StatusBarInfo":
                        return CashRegisterStatusField.STATUS_BAR_INFO;
                }
            }
            // A null field, or one whose text matches no case, also ends up as ERROR_CODE. For
            // example, a field whose text is "Unknown" is converted to ERROR_CODE.
            return CashRegisterStatusField.ERROR_CODE;
        }
    }
}
