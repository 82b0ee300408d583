/*
 * Computes the local tax amounts for one dish entry from up to five configured local tax slots.
 * The slots are fixed at construction. Each calculation first keeps only the slots that are active
 * for the department and order type. It then orders them so that a tax which includes other taxes
 * in its base comes after those taxes, with RelativeTax stages recording the links through
 * RelatedTaxes and RefsCount. GetOrderEntryLocalTaxesData walks the stages in that order and
 * stores each computed sum on its stage, so later stages can read it. It packs the non-zero
 * results, keyed by 1-based slot index, into an OrderEntryLocalTax.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
    /// <summary>
    /// Контейнер с местными налогами.
    /// </summary>
    public class LocalTaxContainer
    {
        /// <summary>
        /// Five-element array in slot order. Entries may be null, and a tax's position here sets
        /// the index GetTaxIndex reports.
        /// </summary>
        private readonly IReadOnlyList<ILocalTax> taxes;

        /// <summary>
        /// Only the first slot is checked, so a container whose first slot is empty reports no
        /// value even if later slots hold taxes.
        /// </summary>
        public bool HasValue => taxes[0] != null;

        /// <summary>
        /// Passes the settings' five taxes in order, so LocalTax1 ends up at index 1 from
        /// GetTaxIndex and LocalTax5 at index 5.
        /// </summary>
        public LocalTaxContainer(
            [NotNull] ILocalTaxSettings source) : this(
                source.LocalTax1, source.LocalTax2, source.LocalTax3, source.LocalTax4, source.LocalTax5)
        { }

        public LocalTaxContainer(
            ILocalTax tax1, ILocalTax tax2, ILocalTax tax3, ILocalTax tax4, ILocalTax tax5)
        {
            taxes = new[] { tax1, tax2, tax3, tax4, tax5 };
        }

        /// <summary>
        /// Lazily filters the slots, skipping empty ones and those not active for this department
        /// and order type. The filter runs again on each enumeration and keeps slot order.
        /// </summary>
        public IEnumerable<ILocalTax> GetActiveTaxes(
            [NotNull] IDepartment department,
            [NotNull] IOrderType orderType) =>
            taxes.Where(x => x != null && IsTaxEffectivelyActive(x, department, orderType));

        /// <summary>
        /// Returns the 1-based slot position, or -1 for null; for example the tax passed as the
        /// third slot yields 3. Callers keep only results above 0.
        /// </summary>
        public int GetTaxIndex([CanBeNull] ILocalTax tax)
        {
            if (tax == null)
                return -1;

            return taxes.IndexOf(tax) + 1; //0 is reserved for case when no tax, so any value should be more
        }

        /// <summary>
        /// Builds the local tax breakdown for one dish entry. Each active tax stage is calculated
        /// in dependency order from the rounded entry cost and the two discounts. Stages whose
        /// calculated tax and VAT percentages are both zero are dropped. The method returns null
        /// when the assembled OrderEntryLocalTax reports no value.
        /// </summary>
        public IOrderEntryLocalTax GetOrderEntryLocalTaxesData(
            [NotNull] IDishOrderEntry orderEntry,
            [NotNull] IDepartment department,
            [NotNull] IOrderType orderType,
            [CanBeNull] ITaxCategory taxCategory,
            [NotNull] IOrderEntryPrices orderPrices,
            decimal discountSumBeforeExcludedVat,
            decimal discountSumAfterExcludedVat,
            bool isVatIncluded,
            bool midpointRoundingTowardsZero)
        {
            if (orderEntry == null)
                throw new ArgumentNullException(nameof(orderEntry));

            if (department == null)
                throw new ArgumentNullException(nameof(department));

            //using computed order entry prices because before payment service don't have to know about paid prices
            var price = orderPrices.Price;
            var payableAmount = orderPrices.PayableAmount;
            // Pairs the department with the dish's category, which is used later to pick the tax
            // percent for that category.
            var departmentProductCategory = new DepartmentProductCategoryKey(department, orderEntry.Category);
            // Example: price 2.5 and payable amount 3 give 7.5 before the currency-specific
            // rounding, whose midpoint direction is chosen by midpointRoundingTowardsZero.
            var cost = CurrencyHelper.CurrencySpecificMoneyRound((price * payableAmount), midpointRoundingTowardsZero);
            // ToList fixes the stage sequence once, so the loop below and the result-building
            // query walk the same stages in the same order.
            var taxesStages = GetRelativelyOrderedTaxes(departmentProductCategory.Department, orderType).ToList();
            // Order matters here: a stage that includes other taxes comes after them, so their Sum
            // is already set when GetRelatedTaxesSummary reads it.
            foreach (var taxStage in taxesStages)
            {
                if (taxStage.RelatedTaxes.Any())
                {
                    // Combines the already computed sums of the included taxes, plus their VAT
                    // where flagged, into one amount added to this stage's base.
                    var relatedTaxes = GetRelatedTaxesSummary(taxStage.RelatedTaxes);
                    var taxesStageData = CalculateLocalTaxesSum(taxStage, relatedTaxes, departmentProductCategory,
                        taxCategory, isVatIncluded, cost, discountSumBeforeExcludedVat, discountSumAfterExcludedVat);
                    // Stores the result on the stage itself. Only VatSum is rounded at this point;
                    // the tax sum and percentages are kept as computed.
                    taxStage.SetTaxes(taxesStageData, midpointRoundingTowardsZero);
                    continue;
                }

                // A stage that includes no other taxes bases its tax on the dish cost, the
                // discounts and, optionally, the dish VAT only.
                var taxData = CalculateLocalTaxesSum(taxStage, null, departmentProductCategory, taxCategory,
                    isVatIncluded, cost, discountSumBeforeExcludedVat, discountSumAfterExcludedVat);
                taxStage.SetTaxes(taxData, midpointRoundingTowardsZero);
            }

            // Keys are 1-based slot indices. A stage whose calculated tax and VAT percentages add
            // up to zero is left out, so a zero-percent tax produces no entry.
            var localTax = new OrderEntryLocalTax(
                taxesStages
                    .Where(ot => ot.CalculatedPercentage + ot.CalculatedVatPercentage.GetValueOrDefault() > 0)
                    .Select(ot =>
                    {
                        var taxIndex = GetTaxIndex(ot.Tax);
                        // An index of 0 or below means the tax is not mapped to a slot (null gives
                        // -1). Such stages get a null value, which the Where right after removes.
                        if (taxIndex > 0)
                        {
                            var localTaxInfo = new LocalTaxInfo(
                                ot.Tax,
                                ot.Percentage,
                                ot.CalculatedPercentage,
                                0,
                                0,
                                ot.VatPercentage,
                                ot.CalculatedVatPercentage,
                                0,
                                0);

                            return new KeyValuePair<int, ILocalTaxInfo>(taxIndex, localTaxInfo);
                        }

                        return new KeyValuePair<int, ILocalTaxInfo>(taxIndex, default);
                    })
                    .Where(x => x.Value != null)
                    .ToDictionary(x => x.Key, x => x.Value),
                price,
                payableAmount,
                discountSumBeforeExcludedVat,
                discountSumAfterExcludedVat,
                taxCategory?.VatPercent ?? 0,
                isVatIncluded);

            localTax.CalculateLocalTaxes();
            // HasValue is read only after CalculateLocalTaxes has run, and an entry without a
            // value yields null rather than an empty object.
            if (!localTax.HasValue)
            {
                return null;
            }
            return localTax;
        }

        /// <summary>
        /// Answers whether any active tax for the department and order type is not included in the
        /// price. The product category in the key plays no part.
        /// </summary>
        public bool HasTaxesNotInPrice(
            [NotNull] DepartmentProductCategoryKey departmentProductCategory,
            [NotNull] IOrderType orderType)
        {
            if (departmentProductCategory == null)
                throw new ArgumentNullException(nameof(departmentProductCategory));

            return GetTaxesNotInPrice(departmentProductCategory.Department, orderType).Any();
        }

        /// <summary>
        /// Computes one stage's tax. The base starts as the cost minus both discounts, can grow by
        /// the dish VAT and by included taxes with their VAT, and then the effective percent is
        /// applied to it. Both calculated percentages are expressed relative to leftToPay, not to
        /// the enlarged base, so they can exceed the nominal percent.
        /// </summary>
        private RelativeTaxData CalculateLocalTaxesSum(
            [NotNull] RelativeTax taxData,
            [CanBeNull] RelativeTaxData relatedTaxes,
            [NotNull] DepartmentProductCategoryKey departmentProductCategory,
            [CanBeNull] ITaxCategory taxCategory,
            bool isVatIncluded,
            decimal cost,
            decimal discountBeforeVat,
            decimal discountAfterVat)
        {
            // Turns a fraction of leftToPay into a percent for calculatedVatPercentage.
            const int taxFractionCoefficient = 100;

            if (taxData == null)
                throw new ArgumentNullException(nameof(taxData));

            if (taxData.Tax == null)
                throw new ArgumentNullException(nameof(taxData.Tax));

            if (departmentProductCategory == null)
                throw new ArgumentNullException(nameof(departmentProductCategory));

            // A zero cost yields zero sums and percentages and null VAT fields, whatever the tax
            // settings.
            if (cost == 0)
                return new RelativeTaxData(0m, 0m, 0m, null, null, null);

            decimal? vatSum = null;
            decimal? taxVatPercent = null;
            decimal? calculatedVatPercentage = null;

            var tax = taxData.Tax;
            // Example: cost 100 with 10 discount before VAT and 5 after gives leftToPay 85.
            var leftToPay = cost - discountBeforeVat - discountAfterVat;

            var sumToPayTax = leftToPay;
            if (tax.IncludeDishVatInCalculationBase)
            {
                // The dish VAT base always removes the before-VAT discount, but removes the
                // after-VAT discount only when VAT is included in the price. Continuing the
                // example, the base is 90 when VAT is excluded and 85 when it is included.
                var vatBase = cost - discountBeforeVat;
                if (isVatIncluded)
                    vatBase -= discountAfterVat;

                // A missing tax category counts as 0 percent dish VAT.
                sumToPayTax += MoneyUtils.GetPercentOfSum(vatBase, taxCategory?.VatPercent ?? 0);
            }

            // Included taxes add both their sums and their VAT. The summary leaves VatSum null
            // when no flagged tax carries VAT, and that null counts as 0 here.
            if (relatedTaxes != null)
                sumToPayTax = sumToPayTax + relatedTaxes.Sum + (relatedTaxes.VatSum ?? 0);

            var percentage = GetEffectivePercent(tax, departmentProductCategory.Department,
                departmentProductCategory.ProductCategory);

            var taxSum = MoneyUtils.GetPercentOfSum(sumToPayTax, percentage);

            // VAT on the tax itself is computed only when the tax has its own tax category and the
            // base is non-zero. Otherwise the three VAT values stay null.
            if (tax.TaxCategory != null && sumToPayTax != 0)
            {
                taxVatPercent = tax.TaxCategory.VatPercent;

                vatSum = MoneyUtils.GetPercentOfSum(taxSum, taxVatPercent.Value);

                // Guarded so that a fully discounted entry (leftToPay 0) reports 0 instead of
                // dividing by zero.
                calculatedVatPercentage = leftToPay == 0 ? 0 : vatSum * taxFractionCoefficient / leftToPay;
            }

            // Example: with leftToPay 100 and a base raised to 120 by dish VAT, a tax sum of 12
            // gives CalculatedPercentage 12 * 100 / 100 = 12, above a nominal 10.
            return new RelativeTaxData(
                taxSum,
                percentage,
                leftToPay == 0 ? 0 : taxSum * 100 / leftToPay,
                vatSum,
                taxVatPercent,
                calculatedVatPercentage);
        }

        /// <summary>
        /// Merges the taxes a stage includes into one RelativeTaxData. Sum totals every included
        /// tax, while VAT is added only for entries flagged true whose tax category has a positive
        /// percent. VAT percents of flagged taxes are summed, so 10 and 5 give 15. The same total
        /// fills both VAT percentage fields, and the tax percentages stay 0.
        /// </summary>
        private RelativeTaxData GetRelatedTaxesSummary(Dictionary<RelativeTax, bool> taxList)
        {
            if (taxList == null)
                throw new ArgumentNullException(nameof(taxList));

            var sum = 0m;
            decimal? vatSum = null;
            decimal? vatPercentage = null;
            decimal? calculatedPercentage = null;

            taxList.ForEach(x =>
            {
                sum += x.Key.Sum;
                if (x.Value)
                {
                    // A missing tax or category counts as 0 and adds no VAT.
                    var taxVatPercent = x.Key.Tax?.TaxCategory?.VatPercent ?? 0;
                    if (taxVatPercent > 0)
                    {
                        vatPercentage = (vatPercentage ?? 0) + taxVatPercent;
                        calculatedPercentage = vatPercentage;

                        vatSum = (vatSum ?? 0) + MoneyUtils.GetPercentOfSum(x.Key.Sum, taxVatPercent);
                    }
                }
            });

            return new RelativeTaxData(sum, 0, 0, vatSum, vatPercentage, calculatedPercentage);
        }

        /// <summary>
        /// Looks up the percent for a department and category. If the department has no entries at
        /// all, the result is 0. Otherwise an exact department-and-category entry wins, then the
        /// department's entry with a null category, then 0.
        /// </summary>
        private decimal GetEffectivePercent(
            [NotNull] ILocalTax tax,
            [NotNull] IDepartment department,
            [CanBeNull] IProductCategory category)
        {
            if (tax == null)
                throw new ArgumentNullException(nameof(tax));
            if (department == null)
                throw new ArgumentNullException(nameof(department));

            var percentOfTax = tax.PercentByCategoryByDepartment;
            if (!percentOfTax.Keys.Any(k => Equals(department, k.Department)))
            {
                return 0m;
            }

            decimal result;
            var percentKey = new DepartmentProductCategoryKey(department, category);
            if (percentOfTax.TryGetValue(percentKey, out result))
            {
                return result;
            }
            // Fallback entry that applies to every category of the department.
            var tempPercentKeyNoCategory = new DepartmentProductCategoryKey(department, null);
            if (percentOfTax.TryGetValue(tempPercentKeyNoCategory, out result))
            {
                return result;
            }

            return 0m;
        }

        /// <summary>
        /// Order related taxes
        /// </summary>
        private IEnumerable<RelativeTax> GetRelativelyOrderedTaxes(
            [NotNull] IDepartment department,
            [NotNull] IOrderType orderType)
        {
            // Wraps each active tax once. RelatedTaxes and RefsCount are then filled by matching
            // each tax's IncludedLocalTaxes against this list, so included taxes that are not
            // active are ignored.
            var taxes = GetActiveTaxes(department, orderType)
                .Select(x => new RelativeTax(x)).ToList();

            //Fill our taxes container with related tax associations
            taxes.ForEach(node =>
            {
                var included = node.Tax.IncludedLocalTaxes;
                if (included.Any())
                {
                    included.ForEach(t =>
                    {
                        // Matching uses the tax's Equals, and only the first matching wrapper is
                        // linked.
                        var refTax = taxes.FirstOrDefault(n => n.Tax.Equals(t.Key));
                        if (refTax != null)
                        {
                            // RefsCount counts how many active taxes include this one; 0 marks a
                            // root that no other tax includes.
                            refTax.RefsCount++;
                            node.RelatedTaxes.Add(refTax, t.Value);
                        }
                    });
                }
            });

            // Receives the roots that include other taxes together with everything they include,
            // with dependencies placed before dependants. The result lists standalone taxes (no
            // links either way) first, then this list. A tax included by others appears only if
            // some root reaches it.
            var linkedTaxes = new List<RelativeTax>();

            //add from taxes that have related taxes
            taxes.Where(x => x.RefsCount == 0 && x.RelatedTaxes.Any())
                .ForEach(x => AddRelatedTax(x, linkedTaxes, linkedTaxes.Count));

            //agregate linked taxes from collections
            return taxes.Where(x => x.RefsCount == 0 && x.RelatedTaxes.IsEmpty()).Concat(linkedTaxes);
        }

        /// <summary>
        /// ToList runs the active-tax query once, at call time.
        /// </summary>
        private IEnumerable<ILocalTax> GetTaxesNotInPrice(
            [NotNull] IDepartment department,
            [NotNull] IOrderType orderType) =>
            GetActiveTaxes(department, orderType).Where(x => !x.IncludedInPrice).ToList();

        /// <summary>
        /// A tax is active when the department map allows it, with true passed as the fallback for
        /// departments absent from the map. If the tax lists order types, the order type must also
        /// be among them; a null OrderTypes list means no restriction.
        /// </summary>
        private bool IsTaxEffectivelyActive([NotNull] ILocalTax tax, [NotNull] IDepartment department, [NotNull] IOrderType orderType)
        {
            var isActiveOnDepartment = tax.IsActiveByDepartment.GetOrDefault(department, true);

            var orderTypes = tax.OrderTypes;
            if (orderTypes != null)
            {
                return isActiveOnDepartment && orderTypes.Contains(orderType);
            }
            return isActiveOnDepartment;
        }

        /// <summary>
        /// Recursive method that add related taxes on required positions
        /// </summary>
        /// <param name="container">Container provider where we want to put valyes</param>
        /// <param name="sortedTaxes">Sorted taxes collection</param>
        /// <param name="insertPosition">Inster position on calcullated taxes value</param>
        private void AddRelatedTax(
            [NotNull] RelativeTax container,
            [NotNull] List<RelativeTax> sortedTaxes,
            int insertPosition)
        {
            if (container == null)
                throw new ArgumentNullException(nameof(container));

            if (sortedTaxes == null)
                throw new ArgumentNullException(nameof(sortedTaxes));

            // A tax that is already placed keeps its position, so a tax included by several others
            // is inserted once. Its own included taxes are still visited.
            if (!sortedTaxes.Contains(container))
            {
                // Clamping keeps the Insert position within the list bounds.
                if (insertPosition < 0) insertPosition = 0;
                if (insertPosition > sortedTaxes.Count) insertPosition = sortedTaxes.Count;
                sortedTaxes.Insert(insertPosition, container);
            }

            // Each included tax is inserted at the container's current index, directly before it,
            // which pushes the container later. Example: root A includes B, which includes C; the
            // list goes [A], then [B, A], then [C, B, A], so C is computed first. Included taxes
            // that include others themselves are visited before plain ones. ToList snapshots the
            // keys before recursing.
            container.RelatedTaxes.Keys.ToList()
                .Where(x => x.RelatedTaxes.Any())
                .Concat(container.RelatedTaxes.Keys.Where(x => x.RelatedTaxes.IsEmpty()))
                .ForEach(tax => AddRelatedTax(tax, sortedTaxes, sortedTaxes.IndexOf(container)));
        }

        /// <summary>
        /// Local Tax local container
        /// </summary>
        public sealed class RelativeTax
        {
            /// <summary>
            /// Local tax linked to container
            /// </summary>
            public ILocalTax Tax { get; }

            /// <summary>
            /// Amount of references
            /// </summary>
            public int RefsCount { get; set; }

            /// <summary>
            /// Calculated sum
            /// </summary>
            public decimal Sum { get; set; }

            /// <summary>
            /// Calculated tax percentage value
            /// </summary>
            public decimal CalculatedPercentage { get; set; }

            /// <summary>
            /// Tax percentage
            /// </summary>
            public decimal Percentage { get; set; }

            /// <summary>
            /// Calculated vat sum value
            /// </summary>
            public decimal? VatSum { get; set; }

            /// <summary>
            /// Calculated vat Percentage value
            /// </summary>
            public decimal? CalculatedVatPercentage { get; set; }

            /// <summary>
            /// Vat percentage
            /// </summary>
            public decimal? VatPercentage { get; set; }

            /// <summary>
            /// Additional taxes that are included to only this tax.
            /// Key - touched tax
            /// Value - flag that should be used vat percentage and vat sum of touched tax or not
            /// usually it true.
            /// </summary>
            public Dictionary<RelativeTax, bool> RelatedTaxes { get; }

            /// <summary>
            /// Starts with no links and zero sums. RelatedTaxes is keyed by wrapper instance, using
            /// default reference equality, since RelativeTax does not override Equals.
            /// </summary>
            public RelativeTax(ILocalTax tax)
            {
                RelatedTaxes = new Dictionary<RelativeTax, bool>();
                Tax = tax;
            }

            /// <summary>
            /// Copies one calculation result onto the stage. VatSum is rounded with the currency
            /// rule and left unchanged when the result has none. The VAT percentages are
            /// overwritten, including with null.
            /// </summary>
            public void SetTaxes(
                RelativeTaxData data,
                bool midpointRoundingTowardsZero)
            {
                Sum = data.Sum;
                CalculatedPercentage = data.CalculatedPercentage;
                Percentage = data.Percentage;
                if (data.VatSum.HasValue)
                {
                    VatSum = CurrencyHelper.CurrencySpecificMoneyRound(data.VatSum.Value, midpointRoundingTowardsZero);
                }

                CalculatedVatPercentage = data.CalculatedVatPercentage;
                VatPercentage = data.VatPercentage;
            }

            public override string ToString() =>
                $"Tax: {Tax?.Name ?? ""}. Referenced by {RelatedTaxes.Count} taxes. References to {RefsCount} taxes. Vat: {Sum} ({CalculatedPercentage}%)";

        }

        /// <summary>
        /// Immutable result of one stage's calculation, or of a summary of included taxes. The VAT
        /// fields are null when no VAT was computed.
        /// </summary>
        public sealed class RelativeTaxData
        {
            /// <summary>
            /// Calculated sum
            /// </summary>
            public decimal Sum { get; }

            /// <summary>
            /// Calculated tax percentage value
            /// </summary>
            public decimal CalculatedPercentage { get; }

            /// <summary>
            /// Tax percentage
            /// </summary>
            public decimal Percentage { get; }

            /// <summary>
            /// Calculated vat sum value
            /// </summary>
            public decimal? VatSum { get; }

            /// <summary>
            /// Calculated vat Percentage value
            /// </summary>
            public decimal? CalculatedVatPercentage { get; }

            /// <summary>
            /// Vat percentage
            /// </summary>
            public decimal? VatPercentage { get; }

            /// <summary>
            /// Parameter order differs from property order: percentage comes before
            /// calculatedPercentage, and vatPercentage before calculatedVatPercentage. Callers pass
            /// values positionally in this order.
            /// </summary>
            public RelativeTaxData(decimal sum, decimal percentage, decimal calculatedPercentage,
                decimal? vatSum, decimal? vatPercentage, decimal? calculatedVatPercentage)
            {
                Sum = sum;
                Percentage = percentage;
                CalculatedPercentage = calculatedPercentage;
                VatSum = vatSum;
                VatPercentage = vatPercentage;
                CalculatedVatPercentage = calculatedVatPercentage;
            }
        }
    }
}
