/*
 * Builds a snapshot of one order for a cheque report: the totals, payments, discount lines,
 * per-guest entry rows and VAT groupings. The constructor asks ServiceFactory services for prices,
 * discounts and taxes once and passes the same objects to every later sum, so the order of those
 * first calls matters: prices feed discounts, and both feed taxes. Discounts coming from payments
 * are appended after taxes are computed but before result sums, so they reach totals and included
 * VAT but not the tax infos. GetDeliveryOrderEntryInfos turns each guest's items, grouped by
 * combo, into flat rows, each followed by its modifiers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Data;
using Brarovo.Framework.Extensions;
using Resources = IxteMex.Localization.Resources;

namespace IxteMex.Views.Cheques.Reports.DataModels
{
    public sealed class OrderInfo
    {
        public OrderInfo(IBaseOrder order, bool splitBetweenPersons)
        {
            // Prices come first because every later call takes orderPrices as input.
            var orderPrices = ServiceFactory.Instance.PriceList.CalculateOrGetFixedPriceInfos(order);

            // Materialized into a List so that payment discounts can be appended to it further
            // down.
            var discountData = ServiceFactory.Instance.Discounts.ApplyOrGetFixedDiscounts(order, orderPrices)
                .ToList();

            // Taxes see only the order discounts here; payment discounts are appended only after
            // this call.
            var orderTaxes = ServiceFactory.Instance.PriceList.CalculateOrGetFixedTaxInfos(order, orderPrices, discountData);

            var orderItemsSum = ServiceFactory.Instance.Orders.GetFullSum(order, orderPrices);
            // Only categorized discounts are subtracted, and before payment discounts are added;
            // e.g. items 1000 with 150 of categorized discounts gives 850.
            var discountOrdersSum = orderItemsSum - discountData
                                        .Where(item => item.ShouldDisplayAsCategorized())
                                        .Sum(item => item.GetDiscountSum());

            // Payments processed as discounts are turned into discount items here rather than
            // listed as payments.
            var paymentDiscounts = DiscountHelper.GetPaymentDiscountsForOrder(
                                                    order,
                                                    p => p.IsProcessedAsDiscount(),
                                                    discountData,
                                                    orderPrices,
                                                    false);
            // From here on discountData also holds payment discounts, which feed the result sums,
            // the discount split below and included VAT.
            discountData.AddRange(paymentDiscounts);

            // Complements the filter above, so each payment appears either as a discount or here,
            // never both; one payment may yield several PaymentInfo rows.
            Payments = order.Payments.Where(p => !p.IsProcessedAsDiscount()).SelectMany(PaymentInfo.Create).ToList();
            var received = Payments.Sum(p => p.Sum);

            var payableWithoutExcludedVat = ServiceFactory.Instance.Orders.GetResultSumWithoutExcludedVat(order, discountData, orderPrices);
            var payableTotal = ServiceFactory.Instance.Orders.GetResultSum(order, orderPrices, discountData, orderTaxes);
            // Change is clamped at zero: received 1000 against 870 payable gives 130, while
            // received 800 gives 0.
            var changes = Math.Max(received - payableTotal, decimal.Zero);

            // The fourth value is the excluded VAT amount; e.g. a total of 1100 against 1000
            // without excluded VAT gives 100.
            TotalSumsInfo = new TotalSumsInfo(
                    discountOrdersSum,
                    payableTotal,
                    changes,
                    payableTotal - payableWithoutExcludedVat,
                    received,
                    String.Format(Resources.ReportLocalResources.AllSumsInFormat, CurrencyHelper.GetCurrencyNameType(CurrencyHelper.Case.Genitive)).ToUpper());

            var categorizedDiscounts = new List<IAppliedDiscountItem>();
            // Categorized discounts go to the entry rows, which apply them per item; the others
            // become separate discount lines measured against the full items sum.
            foreach (var discountItem in discountData)
            {
                if (discountItem.ShouldDisplayAsCategorized())
                {
                    categorizedDiscounts.Add(discountItem);
                }
                else
                {
                    discounts.Add(new DiscountInfo(discountItem, orderItemsSum));
                }
            }

            var includedItems = ServiceFactory.Instance.Orders.GetIncludedItems(order).ToList();


            // A group join, so a guest with no items still gets a DeliveryGuest with no entries,
            // and items whose GuestId matches no guest are left out. Within a guest, items are
            // grouped by combo, with a null key for items outside any combo. The guest id reaches
            // the rows only when splitting between persons; otherwise Guid.Empty is passed.
            EntriesByGuests = (from guest in order.Guests
                               join item in includedItems on guest.Id equals item.GuestId into items
                               select new { guest, items }).Select(guestWithItems =>
                                   new DeliveryGuest(guestWithItems.guest.Id, guestWithItems.guest.Name, splitBetweenPersons,
                                       guestWithItems.items
                                           .GroupBy(item => item.TryGetCombo(order))
                                           .SelectMany(
                                               comboGroup =>
                                                   GetDeliveryOrderEntryInfos(comboGroup.Key, comboGroup, categorizedDiscounts,
                                                       splitBetweenPersons ? guestWithItems.guest.Id : Guid.Empty, orderPrices,
                                                       order.RestaurantSection.OrderItemCommentInCheque)).Memoize())
                           ).ToList();

            // Covers entries and their included children whose VAT is not included in the price,
            // grouped by the VAT percent from orderTaxes, dropping zero-percent groups. Grouping
            // happens inside SelectMany, so it is per root item; two items at the same percent
            // yield two VatInfo entries.
            Vats = includedItems.SelectMany(item => from orderEntry in item.WithIncludedChildren()
                                                    where !orderEntry.IsTaxIncluded(order, OrderTaxTypeIncluded.Vat)
                                                    group orderEntry by orderTaxes[orderEntry].VatPercent
                                                into e
                                                    where e.Key > decimal.Zero
                                                    select new VatInfo(
                                                        e.Key,
                                                        e.Sum(orderEntry =>
                                                            ServiceFactory.Instance.Orders.GetExcludedTaxSumForOrderEntry(orderEntry, order, orderPrices, orderTaxes, false))
                                       )).ToList();

            // Same grouping for entries whose VAT is included in the price; unlike the excluded
            // sums, this sum also takes the discounts into account.
            IncludedVats = includedItems.SelectMany(item => from orderEntry in item.WithIncludedChildren()
                                                            where orderEntry.IsTaxIncluded(order, OrderTaxTypeIncluded.Vat)
                                                            group orderEntry by orderTaxes[orderEntry].VatPercent
                                                            into e
                                                            where e.Key > decimal.Zero
                                                            select new IncludedVatInfo(
                                                                e.Key,
                                                                e.Sum(orderEntry => ServiceFactory.Instance.Orders.GetIncludedVatSumForOrderEntry(
                                                                        orderEntry,
                                                                        order,
                                                                        orderPrices,
                                                                        discountData,
                                                                        orderTaxes))
                                                       )).ToList();

            var fiscalChequeNumbers = order.FiscalChequeNumbers;
            // With no fiscal cheque numbers the property is left null rather than set to an empty
            // list.
            if (fiscalChequeNumbers != null && fiscalChequeNumbers.Count > 0)
            {
                FiscalChequeNumbers = order
                    .FiscalChequeNumbers
                    .Select(f => new FiscalChequeNumbers(f.ToString())).ToList();
            }
        }

        /// <summary>
        /// Returns rows in print order: an optional combo header, then each item's row or rows,
        /// each followed by its modifiers.
        /// </summary>
        private IEnumerable<DeliveryOrderEntryInfo> GetDeliveryOrderEntryInfos(
            IOrderCombo combo,
            IEnumerable<IRootOrderItem> orderItems,
            ICollection<IAppliedDiscountItem> categorizedDiscounts,
            Guid guestId,
            IOrderPrices orderPrices,
            bool printProductItemCommentInCheque)
        {
            var result = new List<DeliveryOrderEntryInfo>();
            // Set once a combo header is added, so every item row in the group is marked as
            // indented under it.
            var indentValue = false;

            if (combo != null)
            {
                // Combo header row priced as amount times price, e.g. 2 at 350 gives 700; the long
                // run of nulls and zeros leaves the item-specific fields empty.
                result.Add(new DeliveryOrderEntryInfo(combo.Id, Guid.Empty, guestId, combo.Name, null, combo.Amount, combo.Price,
                    combo.Amount * combo.Price, null, true, Guid.Empty, null, Guid.Empty, null, null, null,
                    decimal.Zero, decimal.Zero, decimal.Zero, decimal.Zero, null, false, false, false, null, null, string.Empty)
                { IsCombo = true });
                indentValue = true;
            }

            foreach (var item in orderItems)
            {
                // Items that are not products are cast to compound below; any other item type
                // would throw InvalidCastException.
                var product = item as IProductOrderItem;
                if (product != null)
                {
                    // The product's own dish comes first, then the dishes of choice bindings not
                    // marked deleted.
                    var dishIds = product.ChoiceBindingEntries.Where(m => !m.IsDeleted()).Select(m => m.Dish.Id)
                        .StartWith(new[] { product.Dish.Id })
                        .ToArray();
                    var allergenGroups = ServiceFactory.Instance.AllergenGroup.GetAllergenGroupsForProducts(dishIds).ToList();
                    // Allergen names are deduplicated, but codes on the next line are not, unlike
                    // the compound branches.
                    var alergenGroupsCombined = allergenGroups.Select(a => a.Name).Distinct().JoinWithComma();
                    var alergenGroupCodes = allergenGroups.Select(a => a.Code).JoinWithComma();
                    var foodValue = product.Dish.GetFoodValue(product.ProductSize);

                    // The item comment is passed only when the section prints item comments and
                    // the item has one.
                    var productInfo = new DeliveryOrderItemInfo(product, categorizedDiscounts, guestId, orderPrices, indentValue,
                        printProductItemCommentInCheque && product.Comment != null ? product.Comment.Comment : null,
                        alergenGroupsCombined, alergenGroupCodes, foodValue);
                    result.Add(productInfo);
                    result.AddRange(productInfo.Modifiers);
                    continue;
                }

                var compound = (ICompoundOrderItem)item;
                // A compound without a second component is printed as its primary component alone,
                // with allergen names but no allergen codes.
                if (compound.SecondaryComponent == null)
                {
                    var dishIds = compound.CommonModifiers.Concat(compound.PrimaryComponent.Modifiers).Select(m => m.Dish.Id)
                        .StartWith(new[] { compound.PrimaryComponent.Dish.Id })
                        .ToArray();

                    var alergenGroups = ServiceFactory.Instance.AllergenGroup.GetAllergenGroupsForProducts(dishIds).Distinct().Select(ag => ag.Name).ToList();
                    var alergenGroupsCombined = string.Join(", ", alergenGroups);
                    var foodValue = compound.PrimaryComponent.Dish.GetFoodValue(compound.ProductSize);

                    var productInfo = new DeliveryOrderItemInfo(compound, compound.PrimaryComponent, categorizedDiscounts, guestId,
                        orderPrices, indentValue,
                        printProductItemCommentInCheque && compound.Comment != null ? compound.Comment.Comment : null,
                        alergenGroupsCombined, foodValue);
                    result.Add(productInfo);
                    result.AddRange(productInfo.Modifiers);
                    continue;
                }

                {
                    // A two-component compound gives a row for the compound itself with no
                    // allergen data, then one row per component.
                    var componentInfo = new DeliveryOrderItemInfo(compound, categorizedDiscounts, guestId, orderPrices, indentValue,
                        printProductItemCommentInCheque && compound.Comment != null ? compound.Comment.Comment : null,
                        null, null);
                    result.Add(componentInfo);
                    result.AddRange(componentInfo.Modifiers);
                }

                {

                    var dishIds = compound.CommonModifiers.Concat(compound.PrimaryComponent.Modifiers).Select(m => m.Dish.Id)
                        .StartWith(new[] { compound.PrimaryComponent.Dish.Id })
                        .ToArray();
                    var allergenGroups = ServiceFactory.Instance.AllergenGroup.GetAllergenGroupsForProducts(dishIds);
                    var alergenGroupsCombined = allergenGroups.Select(a => a.Name).Distinct().JoinWithComma();
                    var alergenGroupCodes = allergenGroups.Select(a => a.Code).Distinct().JoinWithComma();
                    var foodValue = compound.PrimaryComponent.Dish.GetFoodValue(compound.ProductSize);

                    // Component rows get no comment; the comment appears only on the compound row
                    // above.
                    var componentInfo = new DeliveryOrderItemInfo(compound, compound.PrimaryComponent, categorizedDiscounts, guestId, orderPrices, indentValue,
                        alergenGroupsCombined, alergenGroupCodes, foodValue);
                    result.Add(componentInfo);
                    result.AddRange(componentInfo.Modifiers);
                }

                {
                    // The secondary component shares the common modifiers but adds its own
                    // modifiers and its own dish.
                    var dishIds = compound.CommonModifiers.Concat(compound.SecondaryComponent.Modifiers).Select(m => m.Dish.Id)
                        .StartWith(new[] { compound.SecondaryComponent.Dish.Id })
                        .ToArray();
                    var allergenGroups = ServiceFactory.Instance.AllergenGroup.GetAllergenGroupsForProducts(dishIds);
                    var alergenGroupsCombined = allergenGroups.Select(a => a.Name).Distinct().JoinWithComma();
                    var alergenGroupCodes = allergenGroups.Select(a => a.Code).Distinct().JoinWithComma();
                    var foodValue = compound.SecondaryComponent.Dish.GetFoodValue(compound.ProductSize);

                    var componentInfo = new DeliveryOrderItemInfo(compound, compound.SecondaryComponent, categorizedDiscounts,
                        guestId, orderPrices, indentValue,
                        alergenGroupsCombined, alergenGroupCodes, foodValue);
                    result.Add(componentInfo);
                    result.AddRange(componentInfo.Modifiers);
                }
            }
            return result;
        }

        /// <summary>
        /// Filled only in the constructor with the discounts that are not categorized.
        /// </summary>
        private readonly List<DiscountInfo> discounts = new List<DiscountInfo>();

        public TotalSumsInfo TotalSumsInfo { get; }
        public IReadOnlyCollection<DeliveryGuest> EntriesByGuests { get; }
        public IReadOnlyCollection<DiscountInfo> Discounts => discounts;
        public IReadOnlyCollection<PaymentInfo> Payments { get; }
        public IReadOnlyCollection<VatInfo> Vats { get; }
        public IReadOnlyCollection<IncludedVatInfo> IncludedVats { get; }
        /// <summary>
        /// Null when the order had no fiscal cheque numbers.
        /// </summary>
        public IReadOnlyCollection<FiscalChequeNumbers> FiscalChequeNumbers { get; }
    }
}
