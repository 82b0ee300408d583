using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Data.PriceList;
using Brarovo.CashServer.Services.Config;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// The tax part of the price list service: the taxes of each order entry, calculated from its
    /// prices, tax category and discounts, or read from the sums fixed on it.
    /// </summary>
    internal sealed partial class PriceListService
    {
        public IOrderTaxes CalculateOrGetFixedTaxInfos(IBaseOrder order, IOrderPrices prices, IReadOnlyCollection<IAppliedDiscountItem> discounts)
        {
            if (order == null) throw new ArgumentNullException("order");

            IReadOnlyDictionary<IDishOrderEntry, IOrderEntryTaxes> orderEntryTaxes;
            // The same choice as for the prices: new orders, and closed orders that were not
            // storned, are taxed again; otherwise the sums fixed on the entries are used, mixed
            // with calculated ones when only some entries are fixed.
            var calculateOnTheFly = order.Status == OrderStatus.NEW || order.Status == OrderStatus.CLOSED && !order.IsStorned();
            if (calculateOnTheFly)
            {
                orderEntryTaxes = CalculateOrderEntryTaxes(order.Items, order, prices, discounts);
            }
            else
            {
                orderEntryTaxes = GetAllDishOrderEntries(order).All(entry => entry.FixedAllTaxesSum.HasValue && entry.FixedVat != null)
                    ? GetFixedOrderEntryTaxes(order, prices, discounts)
                    : GetMixedOrderEntryTaxes(order, prices, discounts);
            }

            return new OrderTaxes(orderEntryTaxes);
        }

        public IOrderTaxes CalculateOrderTaxes(IEnumerable<IRootOrderItem> items, IBaseOrder order, IOrderPrices prices, IReadOnlyCollection<IAppliedDiscountItem> discounts)
        {
            return new OrderTaxes(CalculateOrderEntryTaxes(items, order, prices, discounts));
        }

        public IOrderTaxes CalculateOrderTaxes(IEnumerable<(IRootOrderItem Item, IChoiceBindingEntry Modifier)> items, IBaseOrder order, IOrderPrices prices, IReadOnlyCollection<IAppliedDiscountItem> discounts)
        {
            return new OrderTaxes(CalculateOrderEntryTaxes(items, order, prices, discounts));
        }

        public IOrderTaxes GetFixedOrderTaxes(IBaseOrder order, IOrderPrices prices, IReadOnlyCollection<IAppliedDiscountItem> discounts)
        {
            if (order == null) throw new ArgumentNullException("order");

            return new OrderTaxes(GetFixedOrderEntryTaxes(order, prices, discounts));
        }

        /// <summary>
        /// The taxation system of the group for the order's type and the entry's cooking place.
        /// </summary>
        private static TaxationSystem GetTaxationSystem(IGroup group, IBaseOrder order, ICookingPlaceType cookingPlaceType)
        {
            return group.GetTaxationSystem(cookingPlaceType, order.OrderType);
        }

        private IReadOnlyDictionary<IDishOrderEntry, IOrderEntryTaxes> CalculateOrderEntryTaxes(IEnumerable<IRootOrderItem> items, IBaseOrder order,
            IOrderPrices prices, IReadOnlyCollection<IAppliedDiscountItem> discounts)
        {
            if (items == null) throw new ArgumentNullException("items");

            return CalculateOrderEntryTaxes(items.Select(x => (x, (IChoiceBindingEntry)null)), order, prices, discounts);
        }

        /// <summary>
        /// Taxes every entry of the items, in the order the prices are calculated; an item paired
        /// with a modifier yields that modifier's taxes only.
        /// </summary>
        private IReadOnlyDictionary<IDishOrderEntry, IOrderEntryTaxes> CalculateOrderEntryTaxes(IEnumerable<(IRootOrderItem Item, IChoiceBindingEntry Modifier)> items,
            IBaseOrder order, IOrderPrices prices, IReadOnlyCollection<IAppliedDiscountItem> discounts)
        {
            if (items == null) throw new ArgumentNullException("items");
            if (order == null) throw new ArgumentNullException("order");
            if (prices == null) throw new ArgumentNullException("prices");
            if (discounts == null) throw new ArgumentNullException("discounts");

            var currentGroup = Services.Config.Group.Current;
            Func<ICookingPlaceType, TaxationSystem> getTaxationSystem = cookingPlaceType => GetTaxationSystem(currentGroup, order, cookingPlaceType);

            var result = new Dictionary<IDishOrderEntry, IOrderEntryTaxes>();
            void Add(KeyValuePair<IDishOrderEntry, IOrderEntryTaxes> entryTax) => result.Add(entryTax.Key, entryTax.Value);

            foreach (var (item, modifier) in items)
            {
                var pricingTime = order.PricingTime ?? item.PrintTime;
                switch (item)
                {
                    case ITimePayServiceOrderItem timePayServiceItem:
                    {
                        var taxationSystem = getTaxationSystem(timePayServiceItem.CookingPlaceType);
                        // The rate periods are taxed with the service's category.
                        var taxCategory = GetTaxCategory(timePayServiceItem, null, pricingTime, order.OrderType, taxationSystem);
                        Add(CalculateOrderEntryTaxes(timePayServiceItem, order, prices[timePayServiceItem], false, taxCategory, taxationSystem, discounts));
                        foreach (var rateScheduleEntry in timePayServiceItem.RateScheduleEntries)
                        {
                            Add(CalculateOrderEntryTaxes(rateScheduleEntry, order, prices[rateScheduleEntry], false, taxCategory, taxationSystem, discounts));
                        }
                        continue;
                    }

                    case IProductOrderItem productItem:
                    {
                        if (modifier == null)
                        {
                            var taxationSystem = getTaxationSystem(productItem.CookingPlaceType);
                            var taxCategory = GetTaxCategory(productItem, productItem.ProductSize, pricingTime, order.OrderType, taxationSystem);
                            Add(CalculateOrderEntryTaxes(productItem, order, prices[productItem], false, taxCategory, taxationSystem, discounts));
                        }

                        // Each modifier takes the taxation system of its own cooking place.
                        foreach (var m in productItem.ChoiceBindingEntries.Where(m => modifier == null || m == modifier))
                        {
                            var modifierTaxationSystem = getTaxationSystem(m.GetCookingPlaceType());
                            var modifierTaxCategory = GetTaxCategory(m, productItem.ProductSize, pricingTime, order.OrderType, modifierTaxationSystem);
                            Add(CalculateOrderEntryTaxes(m, order, prices[m], false, modifierTaxCategory, modifierTaxationSystem, discounts));
                        }
                        continue;
                    }

                    case ICompoundOrderItem compoundItem:
                        result.AddRange(CalculateOrderEntryTaxes(compoundItem, order, pricingTime, getTaxationSystem, prices, discounts));
                        continue;

                    default:
                        throw new NotSupportedException("item");
                }
            }

            return result;
        }

        /// <summary>
        /// Taxes one entry from its calculated prices. All costs are after the entry's discounts:
        /// VAT included in the price is taken out of the discounted cost, VAT on top is added to
        /// the cost less the discounts given before VAT; local taxes come from the order service.
        /// For example, a cost of 120 at 20% holds 20 of VAT when included and adds 24 on top.
        /// These VAT bases follow OrderService's included VAT and LocalTaxContainer (our choice).
        /// </summary>
        private KeyValuePair<IDishOrderEntry, IOrderEntryTaxes> CalculateOrderEntryTaxes(IDishOrderEntry orderEntry, IBaseOrder order,
            IOrderEntryPrices entryPrices, bool midpointRoundingTowardsZero, ITaxCategory taxCategory, TaxationSystem taxationSystem,
            IReadOnlyCollection<IAppliedDiscountItem> discounts)
        {
            if (orderEntry == null) throw new ArgumentNullException("orderEntry");
            if (entryPrices == null) throw new ArgumentNullException("entryPrices");

            var isVatIncluded = orderEntry.IsTaxIncluded(order, OrderTaxTypeIncluded.Vat);
            var vatPercent = taxCategory?.VatPercent ?? 0m;
            var (discountBeforeVat, discountAfterVat) = Services.Orders.GetDiscountSums(order, orderEntry, discounts);
            var localTaxes = Services.Orders.GetLocalTaxesData(orderEntry, order, taxCategory, entryPrices, discounts, midpointRoundingTowardsZero);

            var vatTotal = localTaxes != null
                ? localTaxes.Vat.Total
                : CurrencyHelper.CurrencySpecificMoneyRound(isVatIncluded
                    ? MoneyUtils.GetVatSum(entryPrices.Cost - discountBeforeVat - discountAfterVat, vatPercent)
                    : MoneyUtils.GetPercentOfSum(entryPrices.Cost - discountBeforeVat, vatPercent), midpointRoundingTowardsZero);
            var excludedVat = isVatIncluded ? 0m : vatTotal;
            var excludedLocalTaxes = localTaxes?.GetExcludedTaxesSum(false, true) ?? 0m;

            return new KeyValuePair<IDishOrderEntry, IOrderEntryTaxes>(orderEntry,
                CreateOrderEntryTaxes(entryPrices.PayableAmount, entryPrices.Cost, discounts.GetDiscountSumFor(orderEntry), vatTotal, excludedVat,
                    excludedVat + excludedLocalTaxes, localTaxes, taxCategory, taxationSystem));
        }

        /// <summary>
        /// Taxes one entry from the price and sums fixed on it; the amount is the payable one.
        /// </summary>
        private KeyValuePair<IDishOrderEntry, IOrderEntryTaxes> GetFixedOrderEntryTaxes(IDishOrderEntry orderEntry, decimal payableAmount,
            bool midpointRoundingTowardsZero, TaxationSystem taxationSystem, IBaseOrder order, IReadOnlyCollection<IAppliedDiscountItem> discounts)
        {
            if (orderEntry == null) throw new ArgumentNullException("orderEntry");
            if (!orderEntry.FixedPrice.HasValue) throw new ArgumentException($"Price of order entry {orderEntry.GetEntryName()} hasn't been fixed.");

            var cost = CurrencyHelper.CurrencySpecificMoneyRound(orderEntry.FixedPrice.Value * payableAmount, midpointRoundingTowardsZero);
            var vatTotal = orderEntry.FixedVatSum ?? 0m;
            var excludedVat = orderEntry.IsTaxIncluded(order, OrderTaxTypeIncluded.Vat) ? 0m : vatTotal;
            var taxCategory = GetTaxCategory(orderEntry, null, null, order.OrderType, taxationSystem);

            return new KeyValuePair<IDishOrderEntry, IOrderEntryTaxes>(orderEntry,
                CreateOrderEntryTaxes(payableAmount, cost, discounts.GetDiscountSumFor(orderEntry), vatTotal, excludedVat,
                    orderEntry.FixedAllTaxesSum ?? excludedVat, orderEntry.FixedLocalTaxes, taxCategory, taxationSystem));
        }

        /// <summary>
        /// The unit prices are the discounted costs per payable unit (0 for no payable amount), as
        /// the cheque builders add the discount per unit back to them; splitting the sums this way
        /// is our choice, as no file shows it.
        /// </summary>
        private static OrderEntryTaxes CreateOrderEntryTaxes(decimal payableAmount, decimal cost, decimal discountSum, decimal vatTotal,
            decimal excludedVat, decimal excludedAllTaxes, IOrderEntryLocalTax localTaxes, ITaxCategory taxCategory, TaxationSystem taxationSystem)
        {
            var costWithoutDiscounts = cost - discountSum;
            var costWithVat = costWithoutDiscounts + excludedVat;
            var costWithAllTaxes = costWithoutDiscounts + excludedAllTaxes;
            Func<decimal, decimal> perUnit = sum => payableAmount == 0m ? 0m : sum / payableAmount;

            return new OrderEntryTaxes(localTaxes, perUnit(costWithVat), costWithVat, perUnit(costWithAllTaxes), costWithAllTaxes,
                costWithoutDiscounts, discountSum, new TaxSumEntry(perUnit(vatTotal), vatTotal), taxCategory, taxationSystem);
        }
    }
}
