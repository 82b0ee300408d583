/*
 * Builds the fiscal cheque task that a cash register prints when an order is closed, cancelled or
 * written off. The main builder starts from an empty task and copies the payment lines into it. It
 * then works out the fiscal result sum and fills the sales either in detail or as grouped lines.
 * Grouped lines come from a map of fiscal section to VAT group, which
 * GroupFiscalSumByFiscalSectionAndVat builds and AddOrderItemToSectionMap fills.
 * AddGroupedByVatChequeSales turns that map into cheque sales. BuildChequeTaxes fills the tax
 * totals used by the grouped path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Events.EventsData.Cheque;
using Brarovo.CashServer.Services.Data.CloudSyncTasks;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Data.Tax;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Finance;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.CashServer.Services.Integration.Loyalty.Payment;
using Brarovo.CashServer.Services.Licensing;
using Brarovo.CashServer.Services.Logic;
using Brarovo.CashServer.Services.Logic.Checks;
using Brarovo.CashServer.Services.Logic.Internal;
using Brarovo.CashServer.Services.Logic.Tax;
using Brarovo.CashServer.Services.Responses;
using Brarovo.Data;
using Brarovo.Framework.Attributes.Diagnostics;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.DeliveryRestrictions.Validator;
using Brarovo.Framework.Printing;
using Brarovo.Framework.Printing.Commands.Printers.Fiscal.Result;
using IxteMex.Localization.Resources;
using Brarovo.Localization;
using PrepayItem = Brarovo.Data.PrepayItem;
using Microsoft.Extensions.DependencyInjection;
using Brarovo.CashServer.Data.Extensions;
using Brarovo.CashServer.Services.Cloud.Processors;
using Brarovo.CashServer.Services.Cloud.Tasks;
using Brarovo.CashServer.Services.Finance.Writeoffs;
using Brarovo.CashServer.Services.Helpers.Votl;
using ChequeTask = Brarovo.Data.ChequeTask;
using FrontCorporatedProperties = Brarovo.CashServer.Data.FrontCorporatedProperties;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Основная работа с модулем фискализации
    /// </summary>
    internal sealed partial class CashRegisterService : ServiceBase, ICashRegisterService, IDisposable
    {
        #region Private Methods

        /// <summary>
        /// Assembles a complete ChequeTask in a fixed order: base task, OFD contact data, payment
        /// lines, result sum, prepay items, then sales, extra user data and rounding. The sales
        /// step reads the result sum computed earlier, so the payment deductions must come before
        /// it.
        /// </summary>
        private ChequeTask CreateChequeTaskImpl(
            ICashRegister cashRegister,
            IBaseOrder order,
            IOrderCloseInfo closeInfo,
            IReadOnlyCollection<IOrderPaymentCloseParameters> chequePayments,
            bool storno,
            int? saleToCancel,
            bool fullCheque,
            bool forRecieptCheque,
            Pair<IPaymentType, decimal>? nonCashChange,
            IUser cashier,
            IOrderPrices orderPrices,
            IOrderTaxes orderTaxes,
            IReadOnlyCollection<IAppliedDiscountItem> orderDiscounts,
            IReadOnlyCollection<IAppliedDiscountItem> paymentDiscounts,
            ChequeAdditionalInfo info,
            OrganizationDetailsInfo organizationDetails,
            bool isPaymentTypeFastReplacement = false,
            bool isNeedPrintEInvoiceCheque = false)
        {
            if (cashRegister == null)
            {
                throw new ArgumentNullException(nameof(cashRegister));
            }
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }
            if (closeInfo == null)
            {
                throw new ArgumentNullException(nameof(closeInfo));
            }
            if (chequePayments == null)
            {
                throw new ArgumentNullException(nameof(chequePayments));
            }
            if (orderPrices == null)
            {
                throw new ArgumentNullException(nameof(orderPrices));
            }
            if (orderTaxes == null)
            {
                throw new ArgumentNullException(nameof(orderTaxes));
            }
            if (paymentDiscounts == null)
            {
                throw new ArgumentNullException(nameof(paymentDiscounts));
            }

            // Everything later writes into this task, which carries the register, taxation system,
            // storno flag, cancelled sale, cashier and organization details.
            ChequeTask task = GetEmptyChequeTask(cashRegister, closeInfo.TaxationSystem, storno, saleToCancel, order.Id, order, cashier, organizationDetails, isPaymentTypeFastReplacement, isNeedPrintEInvoiceCheque);
            FormatTableAndOrderNumber(task, order, cashRegister);
            task.Detailed = fullCheque;

            // With no additional info the OFD fields keep the values the empty task was created
            // with. A null phone or email becomes an empty string here.
            if (info != null)
            {
                task.IsOfdElectronicChequeOnly = !info.NeedReceipt;
                task.OfdPhoneNumber = info.Phone ?? string.Empty;
                task.OfdEmail = info.Email ?? string.Empty;
                task.IsInternetPayment = info.IsInternetPayment;
            }

            // Holds every payment that is not a discount, cash included. An empty list is what
            // later marks a write-off close with no real payments.
            List<IOrderPaymentCloseParameters> cashlessPayments = chequePayments
                .Where(p => !p.IsDiscount)
                .ToList();

            // Keeps the non-discount payments whose payment type does not print its own cheque.
            // These are listed on the cheque as additional payments and reduce the fiscal sum.
            List<IOrderPaymentCloseParameters> printedCardPayments = cashlessPayments
                .Where(p => !p.PaymentType.PrintCheque)
                .ToList();

            // Prepay payments are left out of this sum because prepayments are deducted separately
            // further down.
            var printedCardPaymentsSum = printedCardPayments
                .Where(p => !p.IsPrepay)
                .Sum(p => p.Sum);

            // Additional payment lines appear only on a detailed cheque, but their sum reduces the
            // result either way.
            if (task.Detailed)
            {
                printedCardPayments
                    .ForEach(p =>
                    {
                        // On a write-off close every additional line carries the write-off reason
                        // instead of the payment's own comment. This relies on WriteoffItem being
                        // an IWriteoffPaymentItem.
                        var comment = closeInfo.IsWriteoff ? ((IWriteoffPaymentItem)closeInfo.WriteoffItem).Reason : p.Comment;
                        task.AddAdditionalPayment(p.PaymentType.GetChequeDisplayName(), GetSumWithNonCashChange(nonCashChange, p), comment,
                            p.NullableIsFiscal.Value, p.ChequeNumber, p.PaymentRegisterId, p.IsDefaultNonCash);
                    });
            }

            // The card and cash lines are added whether or not the cheque is detailed. Bank
            // transaction details are passed only when IsOfdVersionHigher10 is set.
            GetCardPayments(chequePayments, cashRegister.IsOfdSupported)
                .ForEach(p => task.AddCardPayment(p.PaymentType.GetChequeDisplayName(), GetSumWithNonCashChange(nonCashChange, p),
                    comment: p.Comment, isFiscal: p.NullableIsFiscal.Value, chequeNumber: p.ChequeNumber,
                    paymentRegisterId: p.PaymentRegisterId, isDefaultNonCash: p.IsDefaultNonCash,
                    bankTransactionDetails: cashRegister.IsOfdVersionHigher10 ? p.BankTransactionDetails : null));

            // The cash total is derived from the payments together with the change sum, the
            // register's PrintChange setting and the storno flag.
            task.CashPayment = GetCashPaymentSum(chequePayments, closeInfo.ChangeSum, cashRegister.PrintChange, storno);
            GetCashPayments(chequePayments)
                .ForEach(p => task.AddCashPayment(p.PaymentType.GetChequeDisplayName(), p.Sum, comment: p.Comment,
                    isFiscal: p.NullableIsFiscal.Value, chequeNumber: p.ChequeNumber,
                    paymentRegisterId: p.PaymentRegisterId, isDefaultNonCash: p.IsDefaultNonCash,
                    currencyName: p.CurrencyInfo?.Currency.IsoName, sumInCurrency: p.CurrencyInfo?.Sum ?? 0));

            // A write-off with no non-discount payments still needs one payment line. It is added
            // as a non-fiscal default non-cash payment for the whole order result sum, numbered
            // with the session's next cheque number for the write-off type.
            if (!cashlessPayments.Any() && closeInfo.IsWriteoff)
            {
                IWriteoffPaymentItem writeoff = (IWriteoffPaymentItem)closeInfo.WriteoffItem;
                task.AddAdditionalPayment(writeoff.Type.GetChequeDisplayName(),
                    orderService.GetResultSum(order),
                    writeoff.Reason,
                    false,
                    this.cafeSessionService.GetNextChequeNumber(writeoff.Type), paymentRegisterId: null, isDefaultNonCash: true);
            }

            // Example with no split VAT: order result 1000, non-printing non-prepay payments 200,
            // prepay and externally fiscalized payments 300 on an older OFD, discount payments 50.
            // The result becomes 1000 - 200 = 800, then max(800 - 300, 0) = 500, then 450.
            decimal result = orderService.GetResultSum(order, orderPrices, orderDiscounts, orderTaxes);
            if (printedCardPaymentsSum > 0)
            {
                result -= printedCardPaymentsSum;
            }

            //Ofd version < 1.10
            if (!cashRegister.IsOfdVersionHigher10)
            {
                // The prepay deduction is clamped at zero, while the later discount and split-VAT
                // deductions are not.
                result = Math.Max(result - order.GetPrepayAndFiscalizedExternallyPaymentsSum(), 0.0m);
            }
            result -= chequePayments.Where(p => p.IsDiscount).Sum(p => p.Sum);
            if (order.VatInvoiceParameters?.IsSplitVat == true)
            {
                // For split VAT the split VAT sum of the whole order is removed from the fiscal
                // sum.
                result -= orderService.GetSplitVatSumForWholeOrder(order, orderPrices, null);
            }

            // Prepay lines list prepayments that are not discounts, plus externally fiscalized
            // payments that are not prepays. These are the same two kinds that are subtracted on
            // older OFD versions.
            IList<IPaymentItem> prepayments = order.Payments
                .Where(p => (p.Prepay && !p.IsDiscount()) || (p.IsFiscalizedExternally && !p.Prepay)).ToList();
            if (task.Detailed && prepayments.Count > 0)
            {
                task.PrepayItems.AddRange(prepayments.Select(paymentItem => new PrepayItem
                {
                    Sum = paymentItem.Sum,
                    PaymentType = paymentItem.Type.GetNameForCheque(),
                    CurrencyName = paymentItem.CurrencyInfo?.Currency.IsoName,
                    SumInCurrency = paymentItem.CurrencyInfo?.Sum ?? 0,
                    Comment = paymentItem.Comment
                }));
            }

            // Credit and consideration sums are always filled, while the prepayment sum depends on
            // the register and licensing checks in NeedToFillPrepayData.
            task.CreditSum = GetCreditPaymentSum(chequePayments);
            task.ConsiderationSum = GetConsiderationPaymentSum(chequePayments);
            if (NeedToFillPrepayData(cashRegister))
            {
                task.PrepaymentSum = GetPrepaymentSum(order);
            }

            // A detailed cheque gets per-item data from SetChequeData. Otherwise the order is
            // collapsed into one sale per fiscal section and VAT group, priced so the lines add up
            // to the result.
            if (task.Detailed)
            {
                SetChequeData(
                    task,
                    order,
                    cashRegister,
                    chequePayments,
                    forRecieptCheque,
                    orderDiscounts,
                    paymentDiscounts,
                    orderPrices,
                    orderTaxes
                );
            }
            else
            {
                // The full sum is the undiscounted total. Its difference from the result is spread
                // across positions by GroupFiscalSumByFiscalSectionAndVat.
                decimal fullSum = orderService.GetFullSum(order, orderPrices);

                BuildChequeTaxes(task, order, orderTaxes);
                AddGroupedByVatChequeSales(order, task, result,
                    GroupFiscalSumByFiscalSectionAndVat(order.Items, orderPrices, result, fullSum), cashRegister);
                RestoreZeroVatSumsFromChequeSales(task);
            }

            if (AdditionalUserDataInCheque && task.Detailed)
            {
                task.FillAdditionalUserData = true;
                task.DepartmentCode = FrontCorporatedProperties.Instance.DepartmentCode;
            }

            // Rounding that is not a discount is applied only when this licensed module is present
            // and no rounding has been set on the task yet. A zero or null RoundSum counts as
            // unset.
            bool needToPrintNondiscountRounding = licensingService.IsModulePresent(21097101) && task.RoundSum.GetValueOrDefault() == 0;
            if (needToPrintNondiscountRounding)
            {
                var nondiscountRounding =
                    this.discountService.GetNondiscountRoundingSum(order.Payments, result);
                task.RoundSum = nondiscountRounding;
                // The rounding is added to the result sum already stored on the task, which the
                // grouped path sets in AddGroupedByVatChequeSales.
                task.ResultSum += nondiscountRounding;
            }

            return task;
        }

        /// <summary>
        /// Orders items by OrderRank and expands each into its main entries, with the parent amount
        /// taken into account. Local taxes, VATs and local-tax VATs are then appended from these
        /// entries, in that order.
        /// </summary>
        private void BuildChequeTaxes(ChequeTask task, IBaseOrder order, IOrderTaxes taxes)
        {
            var items = order.Items.OrderBy(i => i.OrderRank).SelectMany(orderItem => orderItem.GetMainOrderEntriesWithParentAmount(),
                    (orderItem, orderEntry) => new ExtendedChequeSale(orderEntry)).ToList();

            task.LocalTaxes.AddRange(GetChequeLocalTaxes(items.Select(x => x.Item)));
            task.Vats.AddRange(GetChequeVats(items.Select(x => x.Item), taxes));
            task.LocalTaxVats.AddRange(GetChequeLocalTaxVats(items.Select(x => x.Item)));
        }

        /// <summary>
        /// Prepayment data is filled for a newer OFD version, for registers that print detailed
        /// cheques with prepay, or when the regional feature ENFORCE_BELARUS_FISCALIZATION is
        /// allowed.
        /// </summary>
        private bool NeedToFillPrepayData(ICashRegister cashRegister)
        {
            return cashRegister.IsOfdVersionHigher10 ||
                   cashRegister.GetPrintDetailedChequeWithPrepay() ||
                   licensingService.IsRegionalFeatureAllowed(RegionalFeatureId.ENFORCE_BELARUS_FISCALIZATION);
        }

        /// <summary>
        /// Метод рассчитывает сумму cheque.Sum для платежей в безнале
        /// Иначе она получится 77.77р - что то наше округление порезало на 0.01
        /// Если в заказе несколько оплат, то эта ошибка умножится на кол-во оплат в чеке
        /// </summary>
        private static decimal GetSumWithNonCashChange(Pair<IPaymentType, decimal>? nonCashChange, IOrderPaymentCloseParameters paymentCloseParameters)
        {
            // The non-cash change is added only to payments of the same payment type as the
            // change. Example: change (card, 0.23) and a card payment of 100 gives 100.23, while a
            // cash payment of 50 stays 50.
            if (nonCashChange != null && nonCashChange.Value.First.Equals(paymentCloseParameters.PaymentType))
            {
                return paymentCloseParameters.Sum + nonCashChange.Value.Second;
            }

            return paymentCloseParameters.Sum;
        }

        /// <summary>
        /// Группирует содержимое заказа по суммарной стоимости для каждой из пар ставка НДС + фискальная секция и составляет карту вида
        /// Фискальная секция чека -> (Ставка НДС -> {Сумма операций для данной пары, переменные для хранения в групированном виде идентификаторов орерди в чеке})
        /// </summary>
        private SortedDictionary<int, SectionGroupedOrderItemsInfo> GroupFiscalSumByFiscalSectionAndVat(IEnumerable<IRootOrderItem> orderItems,
            IOrderPrices orderPrices, decimal resultSum, decimal fullSum)
        {
            if (orderItems == null)
            {
                throw new ArgumentNullException(nameof(orderItems));
            }
            if (orderPrices == null)
            {
                throw new ArgumentNullException(nameof(orderPrices));
            }

            // A zero or negative result yields null, which makes AddGroupedByVatChequeSales write
            // one untaxed sale for the whole sum.
            if (resultSum <= 0)
            {
                return null;
            }

            // Each root item is flattened with its included children, and every entry stays paired
            // with its root item. The fiscal section lookup needs both.
            List<(IRootOrderItem rootItem, IDishOrderEntry orderEntry)> orderPositions =
                orderItems.SelectMany(orderItem =>
                    orderItem.WithIncludedChildren().Select(orderEntry => (orderItem, orderEntry))).ToList();

            List<decimal> rawCosts =
                    orderPositions.Select(item => orderPrices[item.orderEntry].Cost).ToList();

            // The per-position adjustments come from spreading resultSum - fullSum over the raw
            // costs. Example: full 1000 and result 900 spread -100 over the positions. Both lists
            // are indexed in step with orderPositions.
            IReadOnlyList<decimal> adjustedCosts = CurrencyHelper.CurrencySpecificDistributeUniformly(rawCosts, resultSum - fullSum);

            SortedDictionary<int, SectionGroupedOrderItemsInfo> resultMap =
                new SortedDictionary<int, SectionGroupedOrderItemsInfo>();
            for (int i = 0; i < orderPositions.Count; i++)
            {
                int fiscalSection =
                    productService.GetFiscalSectionNumber(orderPositions[i].orderEntry, orderPositions[i].rootItem);
                // Each position enters the map at its raw cost plus its share of the adjustment.
                decimal itemPriceInFiscalCheque = rawCosts[i] + adjustedCosts[i];
                AddOrderItemToSectionMap(resultMap, fiscalSection, orderPositions[i].orderEntry, itemPriceInFiscalCheque);
            }

            // An empty map here means there were no positions even though the result was positive,
            // and that case is rejected.
            if (resultMap.Count == 0)
            {
                throw new NotSupportedException("ResultMap can't have zero length");
            }

            return resultMap;
        }

        private static void AddOrderItemToSectionMap(IDictionary<int, SectionGroupedOrderItemsInfo> sectionMap,
            int fiscalSection, IDishOrderEntry item, decimal cost)
        {
            // Items without a fixed VAT are grouped under the default VatData. Items sharing the
            // same VatData in the same section are summed together.
            VatData vatData = item.FixedVat.GetOrDefault();
            Guid orderItemId = item.Id;
            // The first item of a section creates that section's entry from its VAT data, cost and
            // id. Later items either add to an existing VAT group or open a new one.
            if (sectionMap.TryGetValue(fiscalSection, out var fiscalSectionInfo))
            {
                if (fiscalSectionInfo.VatMap.TryGetValue(vatData, out var vatData2Sum))
                {
                    vatData2Sum.VatSum += cost;
                    vatData2Sum.OrderItemIds.Add(orderItemId);
                }
                else
                {
                    fiscalSectionInfo.VatMap.Add(vatData, new GroupedOrderItemsInfo(cost, orderItemId));
                }
            }
            else
            {
                sectionMap.Add(fiscalSection, new SectionGroupedOrderItemsInfo(vatData, cost, orderItemId));
            }
        }

        private void AddGroupedByVatChequeSales(IBaseOrder order, ChequeTask task, decimal resultSum,
            SortedDictionary<int, SectionGroupedOrderItemsInfo> sectionMap, ICashRegister cashRegister, bool isPrepay = false)
        {
            // The task's result sum is set to the grouped result, and later steps in
            // CreateChequeTaskImpl may still adjust it.
            task.ResultSum = resultSum;
            string prepareSaleText = isPrepay
                ? ChequeLocalResources.PrepayForOrder
                : CashServerLocalResources.SaleTextTemplate;
            string saleText = string.Format(prepareSaleText, order.Number);
            // With no section map, one sale for the whole result is created in fiscal section 1.
            // It is marked non-taxable, and it lists the ids of every order item and child.
            if (sectionMap == null)
            {
                task.Sales.Add(new ChequeSale(saleText, resultSum, 1, 1, 0, 0, 0, resultSum)
                {
                    IsTaxable = false,
                    IsCalculated = false,
                    IsSplitVat = order.VatInvoiceParameters?.IsSplitVat ?? false,
                    Ffd12 = GetFfd12Data(cashRegister, default, isPrepay),
                    OrderItemIds = order.Items.WithAllChildren().Select(orderItem => orderItem.Id).ToList()
                });
                return;
            }

            // Sales are added in ascending section order, because both maps are sorted.
            foreach (KeyValuePair<int, SectionGroupedOrderItemsInfo> kvp in sectionMap)
            {
                int fiscalSectionNumber = kvp.Key;
                SortedDictionary<VatData, GroupedOrderItemsInfo> groupedOrderItemsInfoByVatData = kvp.Value.VatMap;
                // When the register does not print VAT, each section collapses into one
                // non-taxable sale. That sale uses the tax id for a null category and carries the
                // distinct item ids of all its VAT groups.
                if (!cashRegister.PrintNds)
                {
                    string chequeTaxIdForFalse = cashRegister.GetTaxId(null);
                    decimal sum = groupedOrderItemsInfoByVatData.Values.Sum(vatInfo => vatInfo.VatSum);
                    task.Sales.Add(new ChequeSale(saleText, sum, 1, fiscalSectionNumber, 0, 0, 0, sum)
                    {
                        IsTaxable = false,
                        IsCalculated = false,
                        TaxId = chequeTaxIdForFalse,
                        Ffd12 = GetFfd12Data(cashRegister, default, isPrepay),
                        OrderItemIds = groupedOrderItemsInfoByVatData.Values.SelectMany(item => item.OrderItemIds).Distinct().ToList()
                    });
                }
                else
                {
                    // Otherwise there is one sale per VAT group within the section.
                    foreach (KeyValuePair<VatData, GroupedOrderItemsInfo> vatDataGroupedItems in groupedOrderItemsInfoByVatData)
                    {
                        Guid? taxCategoryId = vatDataGroupedItems.Key.TaxCategoryId;
                        ITaxCategory taxCategory = taxCategoryId == null ? null : this.entitiesManager.ServerEntities.TryGet<ITaxCategory>(taxCategoryId.Value);
                        string chequeTaxId = cashRegister.GetTaxId(taxCategoryId);
                        decimal sum = vatDataGroupedItems.Value.VatSum;
                        // A group counts as taxable only when it has a tax category id.
                        // IsCalculated additionally needs that category to be found among the
                        // server entities.
                        bool isVatTaxable = taxCategoryId != null;
                        bool isCalculated = taxCategory != null && taxCategory.IsCalculated;
                        // Groups without a tax category are sent with a 0 VAT percent, whatever
                        // VatPercent their data holds.
                        decimal baseVatPercent = isVatTaxable ? vatDataGroupedItems.Key.VatPercent : 0;
                        task.Sales.Add(new ChequeSale(saleText, sum, 1, fiscalSectionNumber, baseVatPercent, 0, 0, sum)
                        {
                            IsTaxable = isVatTaxable,
                            IsCalculated = isCalculated,
                            TaxId = chequeTaxId,
                            Ffd12 = GetFfd12Data(cashRegister, default, isPrepay),
                            OrderItemIds = vatDataGroupedItems.Value.OrderItemIds.ToList()
                        });
                    }
                }
            }
        }
        
        #endregion Private Methods
    }
}
