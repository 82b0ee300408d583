/*
 * Builds the fiscal parts of a cheque from an order: per-rate VAT and local tax totals, the
 * payment transfer type, the rounding sum, one sale line per dish entry, and lines for card and
 * simple discounts. GetChequeSale is the core: it takes the price, discounts and VAT of one entry
 * and works out the sale's sum, discount or increase. When a mark index picks one of several
 * marked units, each of those amounts is first cut down to that unit's share by
 * TryDistributeByMarkedUnits. RestoreZeroVatSumsFromChequeSales works afterwards on a built bill
 * task: it replaces VAT totals that are not positive with sums recomputed from the task's own
 * sales.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts;
using Brarovo.CashServer.Data.Entities.CashServerEntities.Orders;
using Brarovo.Data;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Licensing;
using ChequeTask = Brarovo.Data.ChequeTask;

namespace Brarovo.CashServer.Services
{
	internal sealed partial class CashRegisterService : ServiceBase, ICashRegisterService, IDisposable
	{
        /// <summary>
        /// Collects the local taxes of every entry that has fixed ones and keeps only those with a
        /// positive percent. It makes one line per distinct tax and percent pair, summing
        /// Sum.Total. For example, two entries both taxed 5% by the same tax, for 10 and 15, give
        /// one line of 5% and 25. Entries without FixedLocalTaxes add nothing, and the query runs
        /// lazily each time it is enumerated.
        /// </summary>
        private IEnumerable<ChequeTaskDiscountIncreaseItem> GetChequeLocalTaxes([NotNull] IEnumerable<IDishOrderEntry> items)
        {
            return items
                .SelectMany(x => x.FixedLocalTaxes?.GetTaxes() ?? new List<ILocalTaxInfo>())
                .Where(x => x.Percent > 0)
                .GroupBy(x => new { x.LocalTax, Percent = x.Percent })
                .Select(x => new ChequeTaskDiscountIncreaseItem(x.Key.LocalTax.Name,
                    x.Key.Percent, x.Sum(t => t.Sum.Total), null))
                .OrderBy(x => x.Name)
                .ThenBy(x => x.Percent);
        }

        /// <summary>
        /// Same grouping as GetChequeLocalTaxes, but over the VAT charged on local taxes. A null
        /// VatPercent becomes 0 and is filtered out, and a null VatSum counts as 0 in the total.
        /// </summary>
        private IEnumerable<ChequeTaskDiscountIncreaseItem> GetChequeLocalTaxVats([NotNull] IEnumerable<IDishOrderEntry> items)
        {
            return items
                .SelectMany(x => x.FixedLocalTaxes?.GetTaxes() ?? new List<ILocalTaxInfo>())
                .Where(x => x.VatPercent.GetValueOrDefault() > 0)
                .GroupBy(x => new { x.LocalTax, VatPercent = x.VatPercent })
                .Select(x => new ChequeTaskDiscountIncreaseItem(x.Key.LocalTax.Name, 
                    x.Key.VatPercent.GetValueOrDefault(), x.Sum(t => t.VatSum?.Total ?? 0), null))
                .OrderBy(x => x.Name)
                .ThenBy(x => x.Percent);
        }

        /// <summary>
        /// Makes one nameless line per positive fixed VAT percent; entries with no FixedVat or a
        /// zero rate are skipped. Unlike the local tax methods, the lines are not sorted.
        /// </summary>
        private IEnumerable<ChequeTaskDiscountIncreaseItem> GetChequeVats([NotNull] IEnumerable<IDishOrderEntry> items, [NotNull] IOrderTaxes taxes, bool useCalculatedTaxSums = false)
        {
            // Where each entry's VAT comes from, in order: the IOrderTaxes value when
            // useCalculatedTaxSums is set; otherwise the VAT of its fixed local taxes when it has
            // any; otherwise FixedVatSum; and last the IOrderTaxes value again.
            return items.Where(x => (x.FixedVat?.VatPercent ?? 0) > 0).GroupBy(x => x.FixedVat?.VatPercent ?? 0)
                .Select(x =>
                    new ChequeTaskDiscountIncreaseItem("",
                        x.Key,
                        x.Sum(item => useCalculatedTaxSums
                                    ? taxes[item].VatSum.Total
                                    : item.FixedLocalTaxes != null
                                      ? item.FixedLocalTaxes?.Vat.Total ?? 0
                                      : item.FixedVatSum != null
                                            ? item.FixedVatSum.Value
                                            : taxes[item].VatSum.Total),
                        null
                ));
        }

        /// <summary>
        /// Only VAT lines whose Sum is zero or negative are replaced, and only when the sales at
        /// the same percent produce a non-zero recomputed sum. Every other line is kept as it is,
        /// in its original order.
        /// </summary>
        internal static void RestoreZeroVatSumsFromChequeSales([NotNull] Data.AgentTasks.BillTask task)
        {
            // A storno task gets negative restored sums, so they match the sign of the rest of a
            // returned cheque.
            decimal sign = task.Storno ? -1 : 1;
            var vatSumsByPercent = task.Sales
                .Where(sale => sale.Nds.GetValueOrDefault() > 0)
                .GroupBy(sale => sale.Nds.GetValueOrDefault())
                .ToDictionary(
                    group => group.Key,
                    group => sign * group.Sum(sale => {
                        // For split-VAT sales, GetChequeSale may have taken the included VAT out
                        // of Sum, so the gross is rebuilt instead. Example: price 100, amount 2,
                        // discount 20, increase 0 gives the rounded 200, minus 20, so 180.
                        decimal sum =
                            sale.IsSplitVat
                                ? CurrencyHelper.CurrencySpecificMoneyRound(
                                    sale.Price.GetValueOrDefault() * sale.Amount.GetValueOrDefault(), false)
                                      - sale.DiscountSum.GetValueOrDefault()
                                      + sale.IncreaseSum.GetValueOrDefault()
                                : sale.Sum.GetValueOrDefault();
                        // Math.Abs keeps a negative sale from flipping the VAT's sign; the storno
                        // sign is applied once per group, after summing.
                        return MoneyUtils.GetVatSum(Math.Abs(sum), group.Key);
                    }));

            var newVats = task.Vats.Select(vat =>
                vat.Sum <= 0 && vatSumsByPercent.TryGetValue(vat.Percent, out decimal newSum) && newSum != 0
                    ? new ChequeTaskDiscountIncreaseItem(vat.Name, vat.Percent, newSum, vat.CardNumber)
                    : vat)
            .ToList();

            // The new lines are copied back into the task's own Vats list rather than assigning a
            // new list.
            task.Vats.Clear();
            task.Vats.AddRange(newVats);
        }

        /// <summary>
        /// Looks only at fiscal payments of cash, card or credit type, reduced to distinct payment
        /// methods. One method that is postpay gives PostpayInAllChequeSales. Several methods with
        /// at least one postpay give PrepayIn1SalePostpayInOthers. Anything else gives
        /// PostpayInSomeChequeSales, including the case of no fiscal method at all.
        /// </summary>
        private static ChequeSale.ChequeTransferType GetChequeSaleTransferType(
            [NotNull] IReadOnlyCollection<IOrderPaymentCloseParameters> paymentCloseParameters)
        {
            if (paymentCloseParameters == null)
            {
                throw new ArgumentNullException(nameof(paymentCloseParameters));
            }

            List<IPaymentMethod> fiscalPaymentMethods =
                paymentCloseParameters
                    .Where(p => p.NullableIsFiscal.GetValueOrDefault()
                                && p.TransactionType.In(TransactionType.CASH, TransactionType.CARD, TransactionType.CREDIT))
                    .Select(p => p.PaymentMethod)
                    .Distinct()
                    .ToList();

            if (fiscalPaymentMethods.Count == 1 && fiscalPaymentMethods.Single().IsPostpay)
            {
                return ChequeSale.ChequeTransferType.PostpayInAllChequeSales;
            }

            return fiscalPaymentMethods.Any(pm => pm.IsPostpay)
                ? ChequeSale.ChequeTransferType.PrepayIn1SalePostpayInOthers
                : ChequeSale.ChequeTransferType.PostpayInSomeChequeSales;
        }

        private static void SetChequeRoundSum(
            [NotNull] ChequeTask task, 
            [NotNull] IEnumerable<IAppliedDiscountItem> sourceDiscounts,
            bool isRoundingSupported)
        {
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            if (sourceDiscounts == null)
            {
                throw new ArgumentNullException(nameof(sourceDiscounts));
            }

            // SingleOrDefault throws if the list holds more than one round-sum discount.
            var roundSumDiscount =
                sourceDiscounts.SingleOrDefault(d => d is IAppliedRoundSumDiscountItem);

            // RoundSum stays 0 when the register does not support rounding or the order has no
            // round-sum discount.
            task.RoundSum = isRoundingSupported && roundSumDiscount != null ? roundSumDiscount.GetDiscountSum() : 0;
        }

        private static ChequeSale GetChequeSale(
            [NotNull] IDishOrderEntry item,
            [CanBeNull] IProductSize productSize,
            [NotNull] ICashRegister cashRegister,
            [NotNull] IReadOnlyCollection<IAppliedDiscountItem> discounts,
            [NotNull] IReadOnlyCollection<IAppliedDiscountItem> categorizedDiscounts,
            int fiscalSection,
            [NotNull] IBaseOrder order,
            [NotNull] IBaseOrderGuest guest,
            [NotNull] IOrderPrices orderPrices,
            [NotNull] IOrderTaxes orderTaxes,
            [CanBeNull] ICookingPlaceType cookingPlaceType,
            ChequeSale.ChequeTransferType transferType,
            [NotNull] ILicensingService licensingService,
            [NotNull] IOrderService orderService,
            [NotNull] IConfigService configService,
            [NotNull] IMessageService messageService,
            int? markIndex = null)
        {
            VatData vatData = item.FixedVat.GetOrDefault();

            decimal vatPercent = vatData.VatPercent;
            // Local tax percentages are added to the VAT rate, so the sale reports one combined
            // percent. An entry without fixed local taxes adds 0.
            decimal localTaxesPercent = item.FixedLocalTaxes?.GetTotalPercentage(false, true, true, false) ?? 0;
            decimal totalVatPercent = vatPercent + localTaxesPercent;

            string taxId = item.FixedVat.TaxIdOrDefault(cashRegister);

            // VAT is only transferred when the register prints it and the entry's VAT is taxable.
            bool isTransferToVat = cashRegister.PrintNds && vatData.IsTaxable;
            bool isTransferToVatCalculated = vatData.IsCalculated;

            // Получаем список индексов маркированных единиц
            int[] markedUnitIndices = item.Codes.GetMarkedUnitIndices();
            // The split applies only when a mark index is given and the entry has more than one
            // marked unit. With a single unit, every amount below stays whole.
            bool hasMultipleCodes = IsMarkedUnitSplitRequested(markIndex, markedUnitIndices);

            // A register that does not print VAT gets 0 as the sale's percent, whatever the rate.
            var sale = GetChequeSaleItem(item,
                productSize,
                cashRegister,
                cashRegister.PrintNds ? totalVatPercent : 0,
                taxId,
                fiscalSection,
                guest,
                orderPrices,
                orderTaxes,
                isTransferToVat,
                isTransferToVatCalculated,
                cookingPlaceType,
                transferType,
                licensingService,
                configService,
                messageService,
                markedUnitIndices,
                markIndex);

            decimal discountSum = CalculateDiscountSum(
                item, discounts, licensingService, markedUnitIndices, hasMultipleCodes, markIndex);

            decimal salePrice = CalculateSalePrice(
                item, orderPrices, markedUnitIndices, hasMultipleCodes, markIndex);

            decimal excludedVatSum = CalculateExcludedVatSum(
                item, order, orderPrices, orderTaxes, orderService, markedUnitIndices, hasMultipleCodes, markIndex);

            // Three ways to get the sale's sum. Split VAT with VAT included in prices: price 300,
            // discount 30 and included VAT 45 give 225. Split VAT without included VAT gives 270.
            // Without split VAT, the excluded VAT is added instead: 300 - 30 + 20 = 290.
            if (order.VatInvoiceParameters?.IsSplitVat == true)
            {
                decimal includedVatSum = CalculateIncludedVatSum(
                    item, order, discounts, orderPrices, orderTaxes, orderService,
                    markedUnitIndices, hasMultipleCodes, markIndex);

                sale.IsSplitVat = true;

                if (order.IsTaxIncluded(OrderTaxTypeIncluded.Vat))
                {
                    sale.Sum = salePrice - discountSum - includedVatSum;
                }
                else
                {
                    sale.Sum = salePrice - discountSum;
                }
            }
            else
            {
                sale.Sum = salePrice - discountSum + excludedVatSum;
            }

            // A negative sum is raised to 0, except for dishes marked for purchase, which keep it.
            if (sale.Sum < 0 && !item.Dish.IsForPurchase)
            {
                sale.Sum = 0;
            }

            decimal discountIncreaseSum = CalculateCategorizedDiscountsSum(
                item, categorizedDiscounts, licensingService, markedUnitIndices, hasMultipleCodes, markIndex);

            // A positive categorized sum is written as DiscountSum, and anything else is written
            // as a positive IncreaseSum. A zero sum therefore sets IncreaseSum to 0.
            if (discountIncreaseSum > 0)
            {
                sale.DiscountSum = discountIncreaseSum;
            }
            else
            {
                sale.IncreaseSum = -discountIncreaseSum;
            }

            // The percent is worked out against this sale's price, which is the share of one marked
            // unit when the item is split, matching the per-unit discount or increase sum.
            decimal discountIncrease = DiscountHelper.CalculateDiscountPercent(salePrice, discountIncreaseSum, true);
            // Same sign rule as the sums above: a positive percent is a discount, otherwise its
            // negation is stored as the increase.
            if (discountIncrease > 0)
            {
                sale.Discount = discountIncrease;
            }
            else
            {
                sale.Increase = -discountIncrease;
            }

            return sale;
        }

        // Вспомогательные методы для устранения дублирования логики

        private static decimal CalculateDiscountSum(
            IDishOrderEntry item,
            IReadOnlyCollection<IAppliedDiscountItem> discounts,
            ILicensingService licensingService,
            IReadOnlyList<int> markedUnitIndices,
            bool hasMultipleCodes,
            int? markIndex = null)
        {
            // When the licensing module checked here is present, round-sum discounts are left out
            // of the entry's discount. The rounding is then set only through RoundSum by
            // SetChequeRoundSum.
            decimal discountSum = licensingService.IsModulePresent(21067501)
                ? discounts
                    .Where(d => !(d is IAppliedRoundSumDiscountItem))
                    .GetDiscountSumFor(item)
                : discounts.GetDiscountSumFor(item);

            return hasMultipleCodes
                ? TryDistributeByMarkedUnits(discountSum, markIndex, markedUnitIndices)
                : discountSum;
        }

        private static decimal CalculateSalePrice(
            IDishOrderEntry item,
            IOrderPrices orderPrices,
            IReadOnlyList<int> markedUnitIndices,
            bool hasMultipleCodes,
            int? markIndex = null)
        {
            // This is the full cost of the whole entry; for a marked-unit sale it is then cut to
            // one unit's share.
            decimal salePrice = orderPrices[item].Cost;
            return hasMultipleCodes
                ? TryDistributeByMarkedUnits(salePrice, markIndex, markedUnitIndices)
                : salePrice;
        }

        private static decimal CalculateExcludedVatSum(
            IDishOrderEntry item,
            IBaseOrder order,
            IOrderPrices orderPrices,
            IOrderTaxes orderTaxes,
            IOrderService orderService,
            IReadOnlyList<int> markedUnitIndices,
            bool hasMultipleCodes,
            int? markIndex = null)
        {
            decimal excludedVatSum = orderService.GetExcludedTaxSumForOrderEntry(
                item, order, orderPrices, orderTaxes, true);

            return hasMultipleCodes
                ? TryDistributeByMarkedUnits(excludedVatSum, markIndex, markedUnitIndices)
                : excludedVatSum;
        }

        private static decimal CalculateIncludedVatSum(
            IDishOrderEntry item,
            IBaseOrder order,
            IReadOnlyCollection<IAppliedDiscountItem> discounts,
            IOrderPrices orderPrices,
            IOrderTaxes orderTaxes,
            IOrderService orderService,
            IReadOnlyList<int> markedUnitIndices,
            bool hasMultipleCodes,
            int? markIndex = null)
        {
            decimal includedVatSum = orderService.GetIncludedVatSumForOrderEntry(
                item, order, orderPrices, discounts, orderTaxes);

            return hasMultipleCodes
                ? TryDistributeByMarkedUnits(includedVatSum, markIndex, markedUnitIndices)
                : includedVatSum;
        }

        private static decimal CalculateCategorizedDiscountsSum(
            IDishOrderEntry item,
            IReadOnlyCollection<IAppliedDiscountItem> categorizedDiscounts,
            ILicensingService licensingService,
            IReadOnlyList<int> markedUnitIndices,
            bool hasMultipleCodes,
            int? markIndex = null)
        {
            // Uses the same licensing rule and round-sum exclusion as CalculateDiscountSum, but
            // over the categorized discounts.
            decimal discountsSum = licensingService.IsModulePresent(21067501)
                ? categorizedDiscounts
                    .Where(d => !(d is IAppliedRoundSumDiscountItem))
                    .GetDiscountSumFor(item)
                : categorizedDiscounts.GetDiscountSumFor(item);

            return hasMultipleCodes
                ? TryDistributeByMarkedUnits(discountsSum, markIndex, markedUnitIndices)
                : discountsSum;
        }

        private static bool IsMarkedUnitSplitRequested(int? markIndex, IReadOnlyList<int> markedUnitIndices)
        {
            // TryDistributeByMarkedUnits checks the same two conditions again, so it stays correct
            // when called directly.
            return markIndex.HasValue && markedUnitIndices.Count > 1;
        }

        private static decimal TryDistributeByMarkedUnits(
            decimal expectedSum, 
            int? markIndex, 
            IReadOnlyList<int> markedUnitIndices)
        {
            if (!markIndex.HasValue || markedUnitIndices.Count <= 1)
                return expectedSum;

            // The share is chosen by the mark index's position in the list, not by its value. For
            // indices [0, 2, 5] and mark index 2, codeIndex is 1, the second of three shares.
            int? codeIndex = null;
            for (int i = 0; i < markedUnitIndices.Count; i++)
            {
                if (markedUnitIndices[i] == markIndex.Value)
                {
                    codeIndex = i;
                    break;
                }
            }

            // A mark index not found among the marked units leaves the whole sum undivided.
            if (codeIndex == null)
                return expectedSum;

            return DistributeSumToCode(expectedSum, markedUnitIndices.Count, codeIndex.Value);
        }

        private static decimal DistributeSumToCode(decimal expectedSum, int codesCount, int codeIndex)
        {
            // Each code starts with an equal raw share. The currency helper is given these shares
            // and the expected total, and the share at codeIndex is taken from what it returns.
            var shares = Enumerable.Repeat(expectedSum / codesCount, codesCount).ToList();
            return CurrencyHelper.CurrencySpecificDistributeUniformly(shares, expectedSum)[codeIndex];
        }

        private static IEnumerable<ChequeTaskDiscountIncreaseItem> ConvertDiscountItem(
            [NotNull] IAppliedDiscountItem appliedDiscountItem,
            decimal orderSum,
            decimal excludedVatSum)
        {
            // This method is an iterator, so the null check runs only when the result is first
            // enumerated, not at the call.
            if (appliedDiscountItem == null)
            {
                throw new ArgumentNullException(nameof(appliedDiscountItem));
            }

            // The kinds are tried in order: card discount, then simple discount, then payment
            // discount. A payment discount passes its Discount object on as it is, and any other
            // kind yields no line.
            var cardDiscountItem = appliedDiscountItem.Discount as ICardDiscountItem;
            if (cardDiscountItem != null)
            {
                yield return ConvertCardDiscountItem(appliedDiscountItem, cardDiscountItem, orderSum);
                yield break;
            }

            var simpleDiscountItem = appliedDiscountItem.Discount as ISimpleDiscountItem;
            if (simpleDiscountItem != null)
            {
                yield return ConvertSimpleDiscountItem(appliedDiscountItem, simpleDiscountItem, orderSum, excludedVatSum);
                yield break;
            }

            if (appliedDiscountItem is AppliedPaymentDiscountItem)
            {
                yield return ConvertSimpleDiscountItem(appliedDiscountItem, appliedDiscountItem.Discount, orderSum, excludedVatSum);
            }
        }

        private static ChequeTaskDiscountIncreaseItem ConvertCardDiscountItem(
            [NotNull] IAppliedDiscountItem appliedDiscountItem, 
            [NotNull] ICardDiscountItem cardDiscountItem, 
            decimal orderSum)
        {
            if (appliedDiscountItem == null)
            {
                throw new ArgumentNullException(nameof(appliedDiscountItem));
            }

            if (cardDiscountItem == null)
            {
                throw new ArgumentNullException(nameof(cardDiscountItem));
            }

            string strCard = string.Empty;
            // A card discount whose Type is not an ICardDiscountType throws InvalidCastException
            // here.
            var cardDiscountType = (ICardDiscountType)cardDiscountItem.Type;

            if (!string.IsNullOrEmpty(cardDiscountItem.Card.Card) && cardDiscountType.NumOfPrintedDigits > 0)
            {
                strCard = cardDiscountItem.Card.Card;

                // Only the last NumOfPrintedDigits characters stay visible, padded with '*' back
                // to full length: "1234567890" with 4 digits becomes "******7890". When the count
                // is not smaller than the card's length, startPos is not positive and the whole
                // number is printed.
                int startPos = strCard.Length - cardDiscountType.NumOfPrintedDigits;

                if (startPos > 0)
                {
                    strCard = strCard.Substring(startPos).PadLeft(strCard.Length, '*');
                }
            }

            // The percent and the sum are both negated for the cheque line. The card text is empty
            // when there is no card number or no digits are set to print.
            return new ChequeTaskDiscountIncreaseItem(
                cardDiscountItem.Type.PrintableName,
                -DiscountHelper.CalculateDiscountPercent(orderSum, appliedDiscountItem.GetDiscountSum(), true),
                -appliedDiscountItem.GetDiscountSum(),
                strCard);
        }
	}
}
