/*
 * Builds the fiscal cheque print tasks for orders on the cash server. GetEmptyChequeTask creates a
 * ChequeTask seeded with the cashier, storno and cancel data, settlement address and place, and
 * optional customer requisites. SetChequeData then fills that task through SetBillData and
 * SetChequeRoundSum. SetBillData splits the order's discounts, computes the totals, builds the
 * grouped sales lines, and appends comment lines, tax lists and service fee lines.
 * FormatTableAndOrderNumber writes the table and order header text. The two settlement helpers
 * choose between the register's common settlement data and the courier delivery address.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services.CashRegisters;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.CashServer.Services.Licensing;
using Brarovo.CashServer.Services.Shifts;
using Brarovo.Common;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMex.Localization.Resources;
using JetBrains.Annotations;
using NotNullAttribute = JetBrains.Annotations.NotNullAttribute;
using BillTask = Brarovo.CashServer.Services.Data.AgentTasks.BillTask;
using ChequeTask = Brarovo.Data.ChequeTask;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Сервис кассового сервера
    /// </summary>
    internal sealed partial class CashRegisterService : ServiceBase, ICashRegisterService, IDisposable
    {
        /// <summary>
        /// Возвращает пустую задачу на печать чека
        /// </summary>
        /// <param name="cashRegister">Касса, с которой печатается чек</param>
        /// <param name="storno">True - если это чек сторно</param>
        /// <param name="saleToCancel">Номер чека продажи, по которому делается сторно</param>
        /// <param name="orderId">Иднетификатор заказа</param>
        /// <param name="order">Заказ</param>
        /// <param name="currentCashier">Текущий кассир кассового сервера</param>
        private ChequeTask GetEmptyChequeTask(ICashRegister cashRegister, TaxationSystem taxationSystem, bool storno,
                                              int? saleToCancel, Guid orderId, IBaseOrder order, IUser currentCashier, OrganizationDetailsInfo organizationDetails,
                                              bool isPaymentTypeFastReplacement = false, bool isNeedPrintEInvoiceCheque = false)
        {
            // Получаем кассира, открывшего сессию на кассе, иначе берём текущего кассира
            var cashier = TryGetCashier(this.cafeSessionService[cashRegister]) ?? currentCashier;

            // A null saleToCancel gives false for the cancel flag and 0 as the sale number.
            // DocumentType is set here from storno alone, but SetBillData later reassigns it from
            // Storno and IsBuy.
            var result = new ChequeTask(
                cashRegister.Id,
                orderId,
                cashier,
                storno,
                saleToCancel != null,
                saleToCancel ?? 0,
                cashRegister.PrintNds,
                configService.Group.Current.PrintArticleOnCheque,
                TryGetSettlementAddress(order, cashRegister),
                TryGetSettlementPlace(order, cashRegister),
                taxationSystem,
                isPaymentTypeFastReplacement
                )
            {
                OpenTime = order?.OpenTime ?? DateTime.Now,
                DocumentType = storno
                    ? FfdDocumentType.SaleRefund
                    : FfdDocumentType.Sale
            };

            // Customer requisites are attached only when details are passed and the cafe setup
            // asks to fill them from organization details; otherwise CustomerDetailsInfo and
            // EInvoiceType stay as the constructor left them.
            if (organizationDetails != null && configService.CafeSetup.Instance.InputRequisitesType == InputRequisitesType.FILL_ON_ORGANIZATION_DETAILS)
            {
                // По ФЗ 54 код не должен быть пустой строкой
                string code = string.IsNullOrEmpty(organizationDetails.Code)
                    ? new string('0', 12)
                    : organizationDetails.Code.PadRight(12);
                // An empty or null code becomes twelve '0' characters. A shorter code is padded
                // with spaces on the right, so "123" gains nine trailing spaces. PadRight never
                // truncates, so a longer code is kept as is.
                result.CustomerDetailsInfo = organizationDetails.CopyWithNewCode(code);
                // Coupon is chosen only when an e-invoice cheque is requested; otherwise the
                // cheque is marked as an Invoice.
                result.EInvoiceType = isNeedPrintEInvoiceCheque ? EInvoiceType.Coupon : EInvoiceType.Invoice;
            }

            return result;
        }

        /// <summary>
        /// Возвращает место расчетов с учетом выбранного курьера на доставке
        /// </summary>
        /// <param name="order">Заказ</param>
        /// <param name="cashRegister">Касса, на которой печатается документ </param>
        /// <returns>Место расчетов</returns>
        [CanBeNull]
        private static string TryGetSettlementPlace(IBaseOrder order, [NotNull] ICashRegister cashRegister)
        {
            if (cashRegister == null)
                throw new ArgumentNullException("cashRegister");

            // Any order that is not a delivery, or a delivery of a service type other than
            // courier, uses the register's common settlement place.
            var delivery = order as IDeliveryOrder;
            if (delivery == null || delivery.OrderType.OrderServiceType != OrderServiceTypes.DeliveryByCourier)
                return cashRegister.CommonSettlementPlace?.Place;

            // For courier deliveries the configured courier place only acts as a switch: when it
            // is null the result is null, and otherwise the delivery address text is returned
            // instead of the configured value.
            if (cashRegister.DeliveryByCourierSettlementPlace?.Place == null)
                return null;

            // A delivery without an address yields null.
            return delivery.Delivery.Address?.StringView(false);
        }

        /// <summary>
        /// Возвращает адрес с учетом выбранного курьера на доставке
        /// </summary>
        /// <param name="order">Заказ</param>
        /// <param name="cashRegister">Касса, на которой печатается документ </param>
        /// <returns>Адрес массового пользования для ФЗ</returns>
        [CanBeNull]
        private static string TryGetSettlementAddress(IBaseOrder order, [NotNull] ICashRegister cashRegister)
        {
            if (cashRegister == null)
                throw new ArgumentNullException("cashRegister");

            var delivery = order as IDeliveryOrder;
            // Same branching as TryGetSettlementPlace, but reading Address. For courier deliveries
            // both helpers return the same delivery address string.
            if (delivery == null || delivery.OrderType.OrderServiceType != OrderServiceTypes.DeliveryByCourier)
                return cashRegister.CommonSettlementPlace?.Address;

            if (cashRegister.DeliveryByCourierSettlementPlace?.Address == null)
                return null;

            return delivery.Delivery.Address?.StringView(false);
        }

        /// <summary>
        /// Задает номер заказа или столика
        /// </summary>
        /// <param name="task">Задача</param>
        /// <param name="order">Заказ</param>
        /// <param name="cashRegister">Точка обслуживания на которой печатается чек</param>
        private void FormatTableAndOrderNumber(BillTask task, IBaseOrder order, ICashRegister cashRegister)
        {
            // Fast food orders are always formatted as FastFood, whatever routine is configured.
            var routine = order.IsFastFoodOrder() ? CashServerRoutine.FastFood : configService.Routine;
            // Fast food clears the table text and number. Table service uses the first table of
            // the order. Any other configured routine throws, reporting configService.Routine.
            switch (routine)
            {
                case CashServerRoutine.FastFood:
                    task.TableNumber = string.Empty;
                    task.TableNum = 0;
                    break;
                case CashServerRoutine.TableService:
                    task.TableNumber = string.Format(ChequeLocalResources.BillHeaderTablePattern,
                        order.Tables.First.Num);
                    task.TableNum = order.Tables.First.Num;
                    break;
                default:
                    throw new UnsupportedEnumValueException<CashServerRoutine>("Routine", configService.Routine);
            }

            // Если необходимо указывать номер заказа
            if (cashRegister.PrintOrderNumber)
            {
                task.OrderNum = order.Number;
                string orderString = string.Format(ChequeLocalResources.BillHeaderOrderPattern, task.OrderNum);
                // In fast food the table text is empty, so only the order text is printed.
                // Otherwise the table text and the order text are joined by one space.
                task.TableNumber = task.TableNumber.IsNullOrEmpty() ? orderString : $"{task.TableNumber} {orderString}";
            }
        }

        /// <summary>
        /// Заполняет данные в задаче на печать чека - общая часть для продажи/сторно
        /// </summary>
        private void SetChequeData(ChequeTask task, IBaseOrder order,
                                   [NotNull] ICashRegister cashRegister, [NotNull] IReadOnlyCollection<IOrderPaymentCloseParameters> chequePayments,
                                   Boolean forRecieptCheque, [NotNull] IReadOnlyCollection<IAppliedDiscountItem> sourceDiscounts,
                                   [NotNull] IReadOnlyCollection<IAppliedDiscountItem> paymentDiscounts, [NotNull] IOrderPrices orderPrices,
                                   [NotNull] IOrderTaxes orderTaxes, bool isPrepayment = false, bool isFullPrepayment = false)
        {
            // These checks repeat those in SetBillData so that a null argument fails before any
            // part of the task is filled.
            if (chequePayments == null)
                throw new ArgumentNullException("chequePayments");
            if (orderPrices == null)
                throw new ArgumentNullException("orderPrices");
            if (orderTaxes == null)
                throw new ArgumentNullException("orderTaxes");

            SetBillData(task, order, cashRegister, chequePayments, forRecieptCheque, sourceDiscounts, paymentDiscounts, orderPrices, orderTaxes, isPrepayment, isFullPrepayment);
            // Rounding data is computed after SetBillData because it works on the task that
            // SetBillData has just filled.
            SetChequeRoundSum(task, sourceDiscounts, cashRegister.IsRoundingSupported());
            {
                if (order.VatInvoiceParameters?.IsSplitVat == true)
                {
                    orderService.GetSplitVatSumForWholeOrder(order, orderPrices, orderTaxes);
                }
            }
        }

        /// <summary>
        /// Заполняет все необходимые данные вообще для любого чека по указанному заказу, который могут напечатать и отчёт и кассы
        /// </summary>
        /// <param name="task">Задача</param>
        /// <param name="order">Заказ</param>
        /// <param name="cashRegister">Точка обслуживания на которой печатается чек</param>
        /// <param name="chequePayments">Оплаты заказа</param>
        /// <param name="forRecieptCheque">Необходимость печатать на чеке по возможности даже отдельные товары по скидке</param>
        /// <param name="sourceDiscounts">Все скидки заказа</param>
        /// <param name="paymentDiscounts">Скидки оплат</param>
        /// <param name="orderPrices">Информация о ценах заказа</param>
        /// <param name="orderTaxes">Информация о налогах заказа</param>
        private void SetBillData(BillTask task, IBaseOrder order,
                                 [NotNull] ICashRegister cashRegister, [NotNull] IReadOnlyCollection<IOrderPaymentCloseParameters> chequePayments,
                                 Boolean forRecieptCheque, [NotNull] IReadOnlyCollection<IAppliedDiscountItem> sourceDiscounts,
                                 [NotNull] IReadOnlyCollection<IAppliedDiscountItem> paymentDiscounts, [NotNull] IOrderPrices orderPrices,
                                 [NotNull] IOrderTaxes orderTaxes, bool isPrepayment = false, bool isFullPrepayment = false)
        {
            if (chequePayments == null)
                throw new ArgumentNullException("chequePayments");
            if (orderPrices == null)
                throw new ArgumentNullException("orderPrices");
            if (orderTaxes == null)
                throw new ArgumentNullException("orderTaxes");

            // Service fee increases are removed here because they are printed below as separate
            // sales lines rather than as discounts.
            var sourceDiscountsWithoutServiceCharge = sourceDiscounts
                .Where(d => !d.IsServiceFeeIncrease())
                .ToList();
            var discountsWithoutRoundSum = sourceDiscountsWithoutServiceCharge
                .Where(d => !(d is IAppliedRoundSumDiscountItem))
                .ToList();
            // ToList makes a fresh list in both branches, so adding payment discounts below never
            // changes sourceDiscountsWithoutServiceCharge, which ResultSum still uses. Registers
            // that support OFD get no round-sum items in this list; other registers keep them.
            var discountData = cashRegister.IsOfdSupported
                ? discountsWithoutRoundSum
                : sourceDiscountsWithoutServiceCharge.ToList();
            var items = order.Items.WithIncludedChildren();
            // Both sums run over all items with their children included. This excluded VAT sum is
            // passed to each discount conversion.
            var excludedVatSum = items.Sum(entry => orderService.GetExcludedTaxSumForOrderEntry(entry, order, orderPrices, orderTaxes, false));

            // An increase has a negative discount sum, so negating it adds service fees to the
            // base. For example, costs of 1000 with a service fee of -100 give an orderSum of
            // 1100.
            var orderSum = items.Sum(entry => orderPrices[entry].Cost)
                           + sourceDiscounts
                               .Where(d => d.IsServiceFeeIncrease())
                               .Sum(d => -d.GetDiscountSum());

            discountData.AddRange(paymentDiscounts);
            // Every discount is treated as categorized, unless this is a receipt cheque, when the
            // register prints VAT, the task is storno, or any item does not include local taxes.
            // Otherwise only discounts that DiscountHelper marks as categorized are.
            var printAllDiscountsAsCategorized =
                !forRecieptCheque
                && (cashRegister.PrintNds || task.Storno || items.Any(i => !i.IsTaxIncluded(order, OrderTaxTypeIncluded.LocalTaxes)));
            // Categorized discounts go to the sales lines through ExtendedChequeSale. The rest are
            // printed as whole-cheque discounts or increases.
            discountData.Split(item => printAllDiscountsAsCategorized || DiscountHelper.ShouldDisplayAsCategorized(item),
                out var categorizedDiscounts, out var otherDiscounts);

            // A prepayment cheque leaves PrepaymentSum untouched; other cheques subtract the
            // order's earlier prepayments.
            if (!isPrepayment)
            {
                task.PrepaymentSum = GetPrepaymentSum(order);
            }

            task.Discounts.AddRange(otherDiscounts
                .Where(item => item.IsDiscount())
                .SelectMany(appliedDiscountItem => ConvertDiscountItem(appliedDiscountItem, orderSum, excludedVatSum)));
#pragma warning disable CS0612
            // CS0612 is suppressed only around the use of Increases, which is marked obsolete.
            task.Increases.AddRange(otherDiscounts
                .Where(item => !item.IsDiscount())
                .SelectMany(appliedDiscountItem => ConvertDiscountItem(appliedDiscountItem, orderSum, excludedVatSum)));
#pragma warning restore CS0612

            // The percentage is summed per item against orderSum, not computed from the total sum.
            var discountPercent = otherDiscounts.Sum(i => DiscountHelper.CalculateDiscountPercent(orderSum, i.GetDiscountSum()));
            var discountSum = otherDiscounts.Sum(i => i.GetDiscountSum());
            // A net positive sum is a discount. A zero or negative sum goes to the increase fields
            // with its sign flipped: for example, 100 and -30 give a Discount of 70, while -50
            // alone gives an IncreaseSum of 50. A zero total sets both increase fields to 0.
            if (discountSum > 0)
            {
                task.Discount = discountPercent;
                task.DiscountSum = discountSum;
            }
            else
            {
                task.Increase = -discountPercent;
                task.IncreaseSum = -discountSum;
            }

            // This result excludes service fees, which are added back one by one at the end, and
            // it also subtracts payment discounts.
            task.ResultSum = orderService.GetResultSum(order, orderPrices, sourceDiscountsWithoutServiceCharge, orderTaxes) -
                                    paymentDiscounts.GetDiscountSum();

            if (order.VatInvoiceParameters?.IsSplitVat == true)
            {
                task.ResultSum -= orderService.GetSplitVatSumForWholeOrder(order, orderPrices, orderTaxes);
            }

            // The cheque counts as a buy only when the payments sum to less than zero, so an empty
            // payment list gives a sale.
            task.IsBuy = chequePayments.Sum(p => p.Sum) < 0;

            var chequeTask = task as ChequeTask;
            if (chequeTask != null)
            {
                // DocumentType is recomputed because IsBuy is known only now; this overrides the
                // value set in GetEmptyChequeTask.
                chequeTask.DocumentType = GetFfdDocumentType(task.Storno, task.IsBuy);
            }
            // Prepayment cheques use a full or partial advance transfer type. Other cheques derive
            // it from their payments.
            var defaultChequeSaleTransferType = isPrepayment
                ? isFullPrepayment
                    ? ChequeSale.ChequeTransferType.Advance100
                    : ChequeSale.ChequeTransferType.AdvanceNo100
                : GetChequeSaleTransferType(chequePayments);
            // Multi-quantity marks are split only when the licence enables them, the cheque is not
            // a prepayment and the register supports OFD.
            var needSplitMultyCodes = licensingService.IsMultiQtyMarksActive && !isPrepayment && cashRegister.IsOfdSupported;
            // Items are taken in OrderRank order, so that is the order of lines on the cheque.
            // Each main entry of an item becomes one ExtendedChequeSale.
            var preparedChequeSales = order.Items
                .OrderBy(i => i.OrderRank)
                .SelectMany(
                    orderItem => orderItem.GetMainOrderEntriesWithParentAmount(needSplitMultyCodes),
                    (orderItem, orderEntry) => new ExtendedChequeSale(orderEntry, orderItem, cashRegister,
                        discountData, categorizedDiscounts, order, orderPrices, orderTaxes, defaultChequeSaleTransferType, needSplitMultyCodes, this))
                .ToList();
            
            // Sales is rebuilt from scratch so that a task filled before does not keep stale
            // lines.
            task.Sales.Clear();
            var groupedChequeSales = new List<ExtendedChequeSale>();
            foreach (var chequeSale in preparedChequeSales)
            {
                // Each sale is merged into the first earlier group that accepts it, or else starts
                // a new group. Groups therefore keep the order in which they first appear.
                var chequeSaleIntoGroup = groupedChequeSales.FirstOrDefault(preparedChequeSale => preparedChequeSale.CanGroup(chequeSale));
                if (chequeSaleIntoGroup != null)
                {
                    chequeSaleIntoGroup.GroupPositionInCheque(chequeSale);
                }
                else
                {
                    groupedChequeSales.Add(chequeSale);
                }
            }

            // Each group expands into its dish line followed by its modifier lines.
            foreach (var chequeSale in groupedChequeSales
                .SelectMany(extendedChequeSale => extendedChequeSale.DishAndModifiersChequeSale))
            {
                task.Sales.Add(chequeSale);

                // A commented line is followed by a separate zero-priced, quantity-one,
                // non-taxable comment line in the same section.
                if (!string.IsNullOrEmpty(chequeSale.Comment))
                    task.Sales.Add(
                        new ChequeSale(chequeSale.Comment, 0, 1, chequeSale.Section, 0, 0, 0, 0)
                        {
                            IsTaxable = false,
                            IsCalculated = false,
                            IsComment = true,
                            Ffd12 = GetFfd12Data(cashRegister, null, isPrepayment),
                            OrderItemIds = null
                        });
            }

            task.LocalTaxes.AddRange(GetChequeLocalTaxes(items));
            // The VAT list is told whether any payment discounts exist.
            task.Vats.AddRange(GetChequeVats(items, orderTaxes, paymentDiscounts.Count > 0));
            task.LocalTaxVats.AddRange(GetChequeLocalTaxVats(items));
            // Each service fee increase of the simple kind becomes its own sales line, with a
            // price equal to the fee.
            foreach (IAppliedSimpleDiscountItem appliedServiceFee in sourceDiscounts.OfType<IAppliedSimpleDiscountItem>()
                    .Where(d => d.IsServiceFeeIncrease()))
            {
                // The fiscal section comes from the cooking place type through the group's section
                // map. It falls back to 1 when there is no type or no mapping.
                int section = appliedServiceFee.Service.CookingPlaceType != null
                        ? configService.Group.Current.FiscalSectionMap.GetOrDefault(
                            appliedServiceFee.Service.CookingPlaceType, 1)
                        : 1;
                // With no cooking place type, a null taxation system is passed to the tax category
                // lookup.
                var taxationSystem = appliedServiceFee.Service.CookingPlaceType != null
                    ? configService.Group.Current.GetTaxationSystem(appliedServiceFee.Service.CookingPlaceType,
                        order.OrderType)
                    : null;
                var taxCategory = this.priceListService.GetTaxCategory(appliedServiceFee.Service, null,
                    order.OrderType, taxationSystem);
                var vatData = orderService.GetVatData(taxCategory);
                // Negating the increase's discount sum gives a positive price; for example, a fee
                // of -100 prints as 100.
                var sum = -appliedServiceFee.GetDiscountSum();
                task.Sales.Add(new ChequeSale(appliedServiceFee.Discount.Type.PrintableName, sum,
                    1, section, vatData.VatPercent, 0, 0, sum)
                {
                    IsTaxable = vatData.IsTaxable,
                    IsCalculated = vatData.IsCalculated,
                    TaxId = cashRegister.GetTaxId(vatData.TaxCategoryId),
                    ItemCategory = appliedServiceFee.Service.ItemCategory?.Code,
                    TransferType = defaultChequeSaleTransferType,
                    Ffd12 = GetFfd12Data(cashRegister, null, isPrepayment)
                });
                // The fee is added to ResultSum because the result computed above excluded service
                // fees.
                task.ResultSum += sum;
            }
            // Only full cheque tasks get their zero VAT sums restored from the sales lines; a
            // plain bill task skips this step.
            if (task is ChequeTask chequeTaskDssk)
            {
                RestoreZeroVatSumsFromChequeSales(chequeTaskDssk);
            }
        }
    }
}
