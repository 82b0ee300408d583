/*
 * Holds one order entry's price, amount, two discount sums, VAT rate, VAT mode and a dictionary of
 * local taxes, and derives pre-tax prices, VAT and tax sums from them. Every derived figure goes
 * through GetPriceExcludingTaxes, which takes off the discounts and, in included-VAT mode, divides
 * out VAT and the included local tax percentages. InverseSums, SetAmount and SetCorrection do not
 * change the instance; each returns a new one built from copied tax entries. Only SetAmount runs
 * CalculateLocalTaxes on its result.
 */
namespace Brarovo.CashServer.Data.Entities.CashServerEntities {
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.Data.Orders;
    using Brarovo.Framework.Common;
    using Brarovo.Framework.Common.Currency;
    using Brarovo.Framework.Common.Extensions;
    using Brarovo.Framework.Data;

    public sealed class OrderEntryLocalTax : IOrderEntryLocalTax {
        /// <summary>
        /// Local taxes keyed by an integer index; SetCorrection treats key k as the k-th
        /// correction, counting from one.
        /// </summary>
        [DefaultDictionaryEntryTypes(DefaultValueType = typeof(LocalTaxInfo))]
        private readonly Dictionary<int, ILocalTaxInfo> taxes = new Dictionary<int, ILocalTaxInfo>();
        /// <summary>
        /// When true, basePrice already contains VAT and the included local taxes, and
        /// GetPriceExcludingTaxes divides them out.
        /// </summary>
        private readonly bool isVatIncluded;
        private readonly decimal basePrice;
        private readonly decimal baseAmount;
        private readonly decimal vatPercentage;
        /// <summary>
        /// Both discounts are line totals, not per-unit figures. The before-VAT discount always
        /// comes off the price, while this one comes off only when GetPriceExcludingTaxes is called
        /// with vat false.
        /// </summary>
        private readonly decimal discountSumAfterExcludedVat;
        private readonly decimal discountSumBeforeExcludedVat;
        /// <summary>
        /// Leaves an empty tax dictionary and all figures at zero, so HasValue is false and every
        /// derived price is zero.
        /// </summary>
        public OrderEntryLocalTax()
         {
        }

        public OrderEntryLocalTax(Dictionary<int, ILocalTaxInfo> taxList, decimal price, decimal amount, decimal discountSumBeforeExcludedVat, decimal discountSumAfterExcludedVat, decimal vatPercentage, bool isVatIncluded) {
            // Keeps the given dictionary itself, not a copy.
            taxes = taxList;
            basePrice = price;
            baseAmount = amount;
            this.discountSumBeforeExcludedVat = discountSumBeforeExcludedVat;
            this.discountSumAfterExcludedVat = discountSumAfterExcludedVat;
            this.vatPercentage = vatPercentage;
            this.isVatIncluded = isVatIncluded;
        }

        public ITaxSumEntry Vat {
            get {
                // With VAT charged on top, the after-VAT discount stays in the base; with VAT
                // included, both discounts come off first. Example: a net single price of 100 at
                // 20 percent gives 20 after currency rounding.
                var priceExcludingTaxes = GetPriceExcludingTaxes(!isVatIncluded);
                return new TaxSumEntry(CurrencyHelper.CurrencySpecificMoneyRound(priceExcludingTaxes.Single * vatPercentage / 100), CurrencyHelper.CurrencySpecificMoneyRound(priceExcludingTaxes.Total * vatPercentage / 100));
            }
        }

        public decimal Amount => baseAmount;

        public bool HasValue => taxes.Any();

        public void CalculateLocalTaxes() {
            // Each tax receives the price net of both discounts and, in included-VAT mode, net of
            // VAT and the included taxes. That net price is recomputed for every tax.
            taxes.ForEach(tax => tax.Value.SetTaxSums(GetPriceExcludingTaxes(false)));
        }

        public decimal GetPrice(bool total) {
            // Example: price 50 and amount 3 give 150 when total is true and 50 otherwise.
            return total ? basePrice * baseAmount : basePrice;
        }

        public decimal GetExcludedTaxesSum(bool considerVat, bool total) {
            // A tax's own VAT sum counts as zero when it is absent.
            var getTaxSum = total 
                ? (GetTaxSum)(tax => tax.Sum.Total + (tax.VatSum?.Total ?? decimal.Zero)) 
                : tax => tax.Sum.Single + (tax.VatSum?.Single ?? decimal.Zero);
            // VAT is added here only when it is charged on top of the price, so with considerVat
            // it lands in exactly one of the excluded or included sums.
            return GetTaxesSum(considerVat && !isVatIncluded, false, total, getTaxSum);
        }

        public decimal GetIncludedTaxesSum(bool considerVat, bool total) {
            var getTaxSum = total 
                ? (GetTaxSum)(tax => tax.Sum.Total + (tax.VatSum?.Total ?? decimal.Zero)) 
                : tax => tax.Sum.Single + (tax.VatSum?.Single ?? decimal.Zero);
            // Counterpart of GetExcludedTaxesSum: it sums the taxes included in the price, and
            // adds VAT only in included-VAT mode.
            return GetTaxesSum(considerVat && isVatIncluded, true, total, getTaxSum);
        }

        private decimal GetTaxesSum(
            bool considerVat, 
            bool isTaxIncludedInPrice, 
            bool total, 
            GetTaxSum getTaxSum)
        {
            // Keeps only the taxes whose IncludedInPrice matches the requested side; an empty
            // dictionary yields zero.
            var taxSum = taxes
                .Where(x => x.Value.LocalTax.IncludedInPrice == isTaxIncludedInPrice)
                .Sum(x => getTaxSum(x.Value));

            if (considerVat) {
                // Reads the Vat property, which recomputes the net price on each access.
                taxSum += total ? Vat.Total : Vat.Single;
            }

            return taxSum;
        }

        private delegate decimal GetTaxSum(ILocalTaxInfo tax);

        public decimal GetDiscountsSum(bool total) {
            // A zero amount returns zero before any division. Example: discounts of 20 and 10 on
            // amount 3 give 30 in total or 10 per unit.
            return baseAmount == decimal.Zero
                   ? decimal.Zero
                   : CurrencyHelper.CurrencySpecificMoneyRound((discountSumBeforeExcludedVat + discountSumAfterExcludedVat) / (total ? decimal.One : baseAmount));
        }

        public decimal GetTotalPercentage(bool includingVat, bool includedInPrice, bool excludedFromPrice, bool nominalPercentage = false) {
            // With both side flags false, only the VAT part can remain. nominalPercentage sums
            // Percent alone; otherwise the sum is CalculatedPercent plus CalculatedVatPercent,
            // with an absent VAT percent counting as zero.
            return taxes
                       .Where(x => (includedInPrice && x.Value.LocalTax.IncludedInPrice) || (excludedFromPrice && !x.Value.LocalTax.IncludedInPrice))
                       .Sum(x => nominalPercentage ? x.Value.Percent : x.Value.CalculatedPercent + (x.Value.CalculatedVatPercent ?? decimal.Zero))
                   + (includingVat ? vatPercentage : decimal.Zero);
        }

        public ITaxSumEntry GetPriceExcludingTaxes(bool vat)
        {
            var basePriceSum = decimal.Zero;
            var basePriceTotalSum = decimal.Zero;
            // With a zero amount both sums stay zero, which avoids dividing by zero.
            if (baseAmount != decimal.Zero) {
                basePriceSum = basePrice - discountSumBeforeExcludedVat / baseAmount;
                basePriceTotalSum = basePrice * baseAmount - discountSumBeforeExcludedVat;
                if (!vat) {
                    basePriceSum -= discountSumAfterExcludedVat / baseAmount;
                    basePriceTotalSum -= discountSumAfterExcludedVat;
                }
            }

            if (isVatIncluded) {
                // The included taxes' calculated percentages plus VAT form the divisor. Example:
                // price 120, amount 2, no discounts, VAT 20 and no local taxes give 100 single and
                // 200 total.
                var totalPercentage = GetTotalPercentage(true, true, false);
                return new TaxSumEntry(basePriceSum * 100 / (100 + totalPercentage), basePriceTotalSum * 100 / (100 + totalPercentage));
            }

            return new TaxSumEntry(basePriceSum, basePriceTotalSum);
        }

        public ILocalTaxInfo GetTax(int index) {

            // A missing index returns null.
            return taxes.GetOrDefault(index, default(ILocalTaxInfo));
        }

        public IEnumerable<ILocalTaxInfo> GetTaxes() {
            // OfType drops null entries.
            return taxes.Select(x => x.Value).OfType<ILocalTaxInfo>();
        }

        public IOrderEntryLocalTax InverseSums() {
            // Negates the tax sums and VAT sums while percentages, price, amount and discounts
            // stay as they are; a missing VAT sum stays null.
            return new OrderEntryLocalTax(taxes.Select(t => {
                var factor = -1;
                return new KeyValuePair<int, ILocalTaxInfo>(
                    t.Key,
                    new LocalTaxInfo(
                        t.Value.LocalTax,
                        t.Value.Percent,
                        t.Value.CalculatedPercent,
                        -1 * t.Value.Sum.Single,
                        -1 * t.Value.Sum.Total,
                        t.Value.VatPercent, t.Value.CalculatedVatPercent,
                        factor * t.Value.VatSum?.Single,
                        factor * t.Value.VatSum?.Total));
            }).ToDictionary(x => x.Key, x => x.Value), basePrice, baseAmount, discountSumBeforeExcludedVat, discountSumAfterExcludedVat, vatPercentage, isVatIncluded);
        }

        /// <summary>
        /// Discounts are scaled in proportion to the new amount: 30 on amount 3 set to 1 gives 10.
        /// A zero amount, or a zero current amount, clears them. Taxes are then recomputed.
        /// </summary>
        public IOrderEntryLocalTax SetAmount(decimal amount) {
            var newDiscountSumBeforeExcludedVat = discountSumBeforeExcludedVat;
            var newDiscountSumAfterExcludedVat = discountSumAfterExcludedVat;
            if (amount != decimal.Zero && baseAmount != decimal.Zero) {
                var amountFactor = baseAmount / amount;
                newDiscountSumBeforeExcludedVat = discountSumBeforeExcludedVat / amountFactor;
                newDiscountSumAfterExcludedVat = discountSumAfterExcludedVat / amountFactor;
            } else {
                newDiscountSumBeforeExcludedVat = decimal.Zero;
                newDiscountSumAfterExcludedVat = decimal.Zero;
            }
            // Tax entries are copied into new LocalTaxInfo objects, so the CalculateLocalTaxes
            // call below works on the copies and not on this instance's entries.
            var result = new OrderEntryLocalTax(
                taxes.Select(t => new KeyValuePair<int, ILocalTaxInfo>(
                    t.Key,
                    new LocalTaxInfo(
                        t.Value.LocalTax,
                        t.Value.Percent,
                        t.Value.CalculatedPercent, t.Value.Sum.Single,
                        t.Value.Sum.Total,
                        t.Value.VatPercent,
                        t.Value.CalculatedVatPercent,
                        t.Value.VatSum?.Single,
                        t.Value.VatSum?.Total)))
                          .ToDictionary(x => x.Key, x => x.Value),
                basePrice,
                amount,
                newDiscountSumBeforeExcludedVat,
                newDiscountSumAfterExcludedVat,
                vatPercentage,
                isVatIncluded);
            // Recomputes the copied taxes for the new amount and the scaled discounts.
            result.CalculateLocalTaxes();
            return result;
        }

        public IOrderEntryLocalTax SetCorrection(IEnumerable<ReturnProductLocalTaxCorrection> taxDataList) {
            // Materialised once so it can be indexed by position.
            var corrections = taxDataList.ToList();
            return new OrderEntryLocalTax(
                taxes.Select(t => {
                    var taxSum = t.Value.Sum.Total;
                    var taxVatSum = t.Value.VatSum?.Total;
                    // Tax key k takes the correction at position k-1 only when the list holds at
                    // least k items; otherwise its sums pass through unchanged.
                    if (GetTax(t.Key) != null && taxDataList.Count() >= t.Key) {
                        var correction = corrections[t.Key - 1];
                        // Corrections change only the total sums; the single-unit sums are copied
                        // unchanged, and taxes are not recalculated.
                        taxSum += correction.TaxSum;
                        // A zero VAT correction, or a tax without a VAT sum, leaves the VAT total
                        // as it was.
                        if (correction.TaxVatSum != decimal.Zero && taxVatSum.HasValue) {
                            taxVatSum += correction.TaxVatSum;
                        }
                    }
                    return new KeyValuePair<int, ILocalTaxInfo>(
                        t.Key, 
                        new LocalTaxInfo(
                            t.Value.LocalTax,
                            t.Value.Percent,
                            t.Value.CalculatedPercent,
                            t.Value.Sum.Single,
                            taxSum,
                            t.Value.VatPercent,
                            t.Value.CalculatedVatPercent,
                            t.Value.VatSum?.Single,
                            taxVatSum));
                    })
                    .ToDictionary(x => x.Key, x => x.Value), 
                basePrice,
                baseAmount,
                discountSumBeforeExcludedVat,
                discountSumAfterExcludedVat,
                vatPercentage,
                isVatIncluded);
        }
    }
}
