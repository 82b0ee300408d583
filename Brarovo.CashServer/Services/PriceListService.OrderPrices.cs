/*
 * Prices orders: each root order item is expanded into dish entries (the item itself plus its
 * rate-schedule entries or modifiers), and each entry is mapped to its payable amount, unit price
 * and rounded sum. CalculateOrGetFixedPriceInfos picks fresh calculation or stored fixed prices
 * from the order status, while the public CalculateOrderPrices variants always calculate fresh.
 * Fresh calculation runs from the item list through a per-item type switch into per-type
 * overloads, sharing one price category and one combo lookup per call. Within a product's modifier
 * group, the free-of-charge allowance is handed out across the modifiers in a fixed sort order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using log4net;

using Brarovo.CashServer.Data.PriceList;

using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;

namespace Brarovo.CashServer.Services
{
    #region Types

    internal sealed partial class PriceListService : ServiceBase, IPriceListService, IInitable, IDisposable
    {
        #region Methods

        /// <summary>
        /// Получить элементы-блюда из указанной <see cref="IRootOrderItem"/> для их последующего разворачивания в позиции меню.
        /// </summary>
        /// <param name="item">Элемент заказа, из которого получить блюда, описанные <see cref="IDishOrderEntry"/>, для последующего их разворачивания.</param>
        /// <returns>Коллекция позиций меню, входящих в <paramref name="item"/> и которые далее необходимо развернуть в позиции меню.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="item"/> is <see langword="null"/></exception>
        /// <exception cref="NotSupportedException">Presented in <paramref name="item"/> item type is not supported.</exception>
        private static IEnumerable<IDishOrderEntry> GetAllDishOrderEntriesFromItem(IRootOrderItem item)
        {
            // Because the method is an iterator, this check and the NotSupportedException below
            // run only when enumeration starts, not when the method is called.
            if (item == null) throw new ArgumentNullException("item");

            // The first matching case wins, so an item implementing several of these interfaces is
            // treated as a time-pay service before a product, and as a product before a compound
            // item.
            switch (item)
            {
                case ITimePayServiceOrderItem timePayServiceItem:
                    yield return timePayServiceItem;
                    foreach (IRateScheduleEntry rateScheduleEntry in timePayServiceItem.RateScheduleEntries)
                    {
                        yield return rateScheduleEntry;
                    }
                    yield break;

                case IProductOrderItem productItem:
                    yield return productItem;
                    foreach (IChoiceBindingEntry choiceBindingEntry in productItem.ChoiceBindingEntries)
                    {
                        yield return choiceBindingEntry;
                    }
                    yield break;

                // A compound item itself is not yielded; only its components and modifiers are, in
                // the order primary, primary modifiers, secondary, secondary modifiers, then
                // common modifiers.
                case ICompoundOrderItem compoundItem:
                    yield return compoundItem.PrimaryComponent;
                    foreach (IChoiceBindingEntry modifier in compoundItem.PrimaryComponent.Modifiers)
                    {
                        yield return modifier;
                    }
                    // The secondary component is optional, so a compound with only a primary
                    // yields just that component, its modifiers and the common modifiers.
                    if (compoundItem.SecondaryComponent != null)
                    {
                        yield return compoundItem.SecondaryComponent;
                        foreach (IChoiceBindingEntry modifier in compoundItem.SecondaryComponent.Modifiers)
                        {
                            yield return modifier;
                        }
                    }
                    foreach (IChoiceBindingEntry modifier in compoundItem.CommonModifiers)
                    {
                        yield return modifier;
                    }
                    yield break;

                default:
                    throw new NotSupportedException("Unsupported order item type: " + item.GetType().Name);
            }
        }

        public IOrderPrices CalculateOrGetFixedPriceInfos(IBaseOrder order)
        {
            if (order == null) throw new ArgumentNullException("order");

            IReadOnlyDictionary<IDishOrderEntry, IOrderEntryPrices> orderEntryPrices;
            // Since && binds tighter than ||, this reads as NEW || (CLOSED && not storned): new
            // orders and closed unstorned orders are repriced from the price list, and every other
            // status uses prices stored on the entries.
            var calculateOnTheFly = order.Status == OrderStatus.NEW || order.Status == OrderStatus.CLOSED && !order.IsStorned();
            if (calculateOnTheFly)
            {
                orderEntryPrices = CalculateOrderEntryPrices(order.Items, order);
            }
            else
            {
                // Orders in other states use GetFixedOrderEntryPrices when AreAllPricesFixed
                // holds, and GetMixedOrderEntryPrices otherwise.
                orderEntryPrices = AreAllPricesFixed(order) ? GetFixedOrderEntryPrices(order) : GetMixedOrderEntryPrices(order);
            }

            return new OrderPrices(orderEntryPrices);
        }

        public IOrderPrices CalculateOrderPricesIgnoringPredefinedPrice(IEnumerable<IRootOrderItem> items, IBaseOrder order)
        {
            // Passing true makes every entry price ignore IDishOrderEntry.PredefinedPrice, which
            // is the only difference from CalculateOrderPrices.
            return new OrderPrices(CalculateOrderEntryPrices(items, order, true));
        }

        public IOrderPrices CalculateOrderPrices(IEnumerable<IRootOrderItem> items, IBaseOrder order)
        {
            return new OrderPrices(CalculateOrderEntryPrices(items, order));
        }
        
        /// <summary>
        /// A pair with a non-null modifier prices only that modifier of the product item; a null
        /// modifier prices the whole item.
        /// </summary>
        public IOrderPrices CalculateOrderPrices(IEnumerable<(IRootOrderItem, IChoiceBindingEntry)> items, IBaseOrder order)
        {
            return new OrderPrices(CalculateOrderEntryPrices(items, order));
        }

        public IOrderPrices GetFixedOrderPrices(IBaseOrder order)
        {
            if (order == null) throw new ArgumentNullException("order");

            return new OrderPrices(GetFixedOrderEntryPrices(order));
        }

        /// <summary>
        /// totalSum is the unit price times the payable amount, rounded by the currency rule, so a
        /// price of 12.50 and a payable amount of 3 give 37.50 before rounding. Every caller in
        /// this file passes false for midpointRoundingTowardsZero.
        /// </summary>
        private static KeyValuePair<IDishOrderEntry, IOrderEntryPrices> CalculateOrderEntryPrices(IDishOrderEntry orderEntry,
                                                                                                  decimal payableAmount,
                                                                                                  decimal priceWithCategory,
                                                                                                  bool midpointRoundingTowardsZero)
        {
            if (orderEntry == null) throw new ArgumentNullException("orderEntry");

            var totalPrice = priceWithCategory;
            var totalSum = CurrencyHelper.CurrencySpecificMoneyRound(totalPrice * payableAmount, midpointRoundingTowardsZero);
            return new KeyValuePair<IDishOrderEntry, IOrderEntryPrices>(orderEntry, new OrderEntryPrices(payableAmount, totalPrice, totalSum));
        }
        
        private KeyValuePair<IDishOrderEntry, IOrderEntryPrices> GetFixedOrderEntryPrices(IDishOrderEntry orderEntry,
                                                                                          decimal payableAmount,
                                                                                          bool midpointRoundingTowardsZero)
        {
            if (orderEntry == null) throw new ArgumentNullException("orderEntry");

            // Entries without a fixed price cannot go through this path, so callers must ensure
            // FixedPrice is set.
            if (!orderEntry.FixedPrice.HasValue) throw new ArgumentException($"Price of order entry {orderEntry.GetEntryName()} hasn't been fixed.");

            var totalPrice = orderEntry.FixedPrice.Value;
            var totalSum = CurrencyHelper.CurrencySpecificMoneyRound(totalPrice * payableAmount, midpointRoundingTowardsZero);
            return new KeyValuePair<IDishOrderEntry, IOrderEntryPrices>(orderEntry, new OrderEntryPrices(payableAmount, totalPrice, totalSum));
        }

        /// <summary>
        /// Calculate price for every entry in order using price category and pricing time specified in order.
        /// </summary>
        /// <param name="order">Order which entries price to calculate</param>
        /// <param name="updatePredefinedPrice">Ignore <see cref="IDishOrderEntry.PredefinedPrice"/> if true</param>
        private IReadOnlyDictionary<IDishOrderEntry, IOrderEntryPrices> CalculateOrderEntryPrices(
            IEnumerable<IRootOrderItem> items,
            IBaseOrder order,
            bool updatePredefinedPrice = false)
        {
            // Pairing each item with a null modifier routes it through the whole-item pricing
            // branch of the dispatcher.
            return CalculateOrderEntryPrices(items.Select(x => (x, (IChoiceBindingEntry) null)), order, updatePredefinedPrice);
        }
        
        private IReadOnlyDictionary<IDishOrderEntry, IOrderEntryPrices> CalculateOrderEntryPrices(
            IEnumerable<(IRootOrderItem orderItem, IChoiceBindingEntry modifier)> items,
            IBaseOrder order,
            bool updatePredefinedPrice = false)
        {
            if (items == null) throw new ArgumentNullException("items");

            // The combo lookup and price category are computed once per call and shared by all
            // items.
            var comboItemLookup = BuildComboItemLookup(order);
            var result = new Dictionary<IDishOrderEntry, IOrderEntryPrices>();
            var priceCategory = order.GetPriceCategory();

            foreach (var (item, modifier) in items)
            {
                // The order-level pricing time overrides each item's print time; only when the
                // order has none does each item use its own print time.
                var orderEntryPricingTime = order.PricingTime ?? item.PrintTime;
                // Per-item results are lazy iterators, so price lookups and their exceptions
                // happen here while they are added to the result.
                result.AddRange(CalculateOrderEntryPrices(item, priceCategory, orderEntryPricingTime, modifier, updatePredefinedPrice, comboItemLookup));
            }
            return result;
        }

        /// <summary>
        /// Строит словарь "id узла комбо-блюда" → (группа комбо, id размера ИЛИ null для обычного комбо).
        /// </summary>
        private static Dictionary<Guid, (Guid groupId, Guid? sizeId)> BuildComboItemLookup(IBaseOrder order)
        {
            // Each key is the id of an order item used inside a combo, and each value is its combo
            // group plus the combo size id.
            var lookup = new Dictionary<Guid, (Guid groupId, Guid? sizeId)>();

            // If the same item id appears in several combos, the indexer assignment below lets the
            // last combo enumerated win.
            foreach (var combo in order.Combos)
            {
                foreach (var groupItem in combo.OrderRootItemsByGroups)
                {
                    // groupItem.Key = (GroupId, ItemName), groupItem.Value = ItemId (Guid используемого комбо-блюда)
                    lookup[groupItem.Value] = (groupItem.Key.GroupId, combo.Size?.Id);
                }
            }

            return lookup;
        }

        /// <summary>
        /// Calculate entry prices for <paramref name="item"/> using price category <paramref name="priceCategory"/> and pricing time <paramref name="itemPricingTime"/>.
        /// </summary>
        /// <param name="updatePredefinedPrice">Ignore <see cref="IDishOrderEntry.PredefinedPrice"/> if true</param>
        private IEnumerable<KeyValuePair<IDishOrderEntry, IOrderEntryPrices>> CalculateOrderEntryPrices(
                                                                                                 IRootOrderItem item,
                                                                                                 IClientPriceCategory priceCategory,
                                                                                                 DateTime? itemPricingTime,
                                                                                                 IChoiceBindingEntry modifier,
                                                                                                 bool updatePredefinedPrice = false,
        Dictionary<Guid, (Guid groupId, Guid? sizeId)> comboItemLookup = null)
        {
            if (item == null) throw new ArgumentNullException("item");

            // The modifier and combo lookup are used only for product and compound items; time-pay
            // services ignore both.
            switch (item)
            {
                case ITimePayServiceOrderItem timePayServiceItem:
                    return CalculateOrderEntryPrices(timePayServiceItem, priceCategory, itemPricingTime, updatePredefinedPrice);

                case IProductOrderItem productItem:
                    // With a modifier, only that modifier is priced and the product itself gets no
                    // entry in the result.
                    return modifier == null
                               ? CalculateOrderEntryPrices(productItem, priceCategory, itemPricingTime, updatePredefinedPrice, comboItemLookup)
                               : CalculateOrderEntryPrices(productItem, modifier, priceCategory, itemPricingTime, updatePredefinedPrice);

                case ICompoundOrderItem compoundItem:
                    return CalculateOrderEntryPrices(compoundItem, priceCategory, itemPricingTime, updatePredefinedPrice, comboItemLookup);

                default:
                    throw new NotSupportedException("item");
            }
        }

        private IReadOnlyDictionary<IDishOrderEntry, IOrderEntryPrices> CalculateOrderEntryPrices(
            IProductOrderItem parentOrderItem,
            IChoiceBindingEntry modifier,
            IClientPriceCategory priceCategory,
            DateTime? pricingTime,
            bool updatePredefinedPrice)
        {
            // This path handles one modifier on its own, so its group's full free-of-charge
            // allowance is applied without subtracting what other modifiers in the group have
            // used.
            if (modifier == null) throw new ArgumentNullException("modifier");
            if (parentOrderItem == null) throw new ArgumentNullException("parentOrderItem");

            // Get free of charge amount for modifier parent group
            int? freeOfChargeAmountForGroup = parentOrderItem.FixedGroupModifiers
                .SingleOrDefault(mod => mod.ProductGroup == modifier.ParentGroupModifer)?.FreeOfChargeAmount;

            // The modifier price is looked up against the parent's product size, so the same
            // modifier can cost differently on different sizes.
            var price = GetPriceWithCategory(modifier, parentOrderItem.ProductSize, priceCategory, pricingTime, updatePredefinedPrice);
            // The parent amount is taken as 1 here, not the product's actual amount.
            var payableAmount = GetPayableAmount(modifier, 1, freeOfChargeAmountForGroup);

            var calculatedPrices = CalculateOrderEntryPrices(modifier, payableAmount, price, false);

            return new Dictionary<IDishOrderEntry, IOrderEntryPrices>
            {
                {calculatedPrices.Key, calculatedPrices.Value}
            };
        }

        /// <summary>
        /// Time-pay services are priced without a product size: first the service at its own
        /// amount, then each rate-schedule entry at that entry's amount.
        /// </summary>
        private IEnumerable<KeyValuePair<IDishOrderEntry, IOrderEntryPrices>> CalculateOrderEntryPrices(ITimePayServiceOrderItem item, 
            IClientPriceCategory priceCategory,
            DateTime? pricingTime, 
            bool updatePredefinedPrice)
        {
            yield return CalculateOrderEntryPrices(item, item.Amount, GetPriceWithCategory(item, null, priceCategory, pricingTime, updatePredefinedPrice), false);
            foreach (var rateScheduleEntry in item.RateScheduleEntries)
            {
                yield return CalculateOrderEntryPrices(rateScheduleEntry, rateScheduleEntry.Amount, GetPriceWithCategory(rateScheduleEntry, null, priceCategory, pricingTime, updatePredefinedPrice), false);
            }
        }

        private IEnumerable<KeyValuePair<IDishOrderEntry, IOrderEntryPrices>> CalculateOrderEntryPrices(
            IProductOrderItem item, IClientPriceCategory priceCategory, DateTime? pricingTime, bool updatePredefinedPrice,
            Dictionary<Guid, (Guid groupId, Guid? sizeId)> comboItemLookup)
        {
            // Price of this order item without modifiers
            var priceWithCategory = GetComboAwarePrice(item, priceCategory, pricingTime, updatePredefinedPrice, comboItemLookup);
            // The product entry is yielded first, and its price comes from GetComboAwarePrice so
            // the combo lookup can affect it.
            yield return CalculateOrderEntryPrices(item, item.Amount, priceWithCategory, false);

            // Each modifier group has its own free-of-charge allowance, so allowances never carry
            // over between groups.
            foreach (var group in item.ChoiceBindingEntries.GroupBy(m => m.ParentGroupModifer))
            {
                // Get Free of charge amount for modifier parent group
                var freeOfChargeAmountForGroup = item.FixedGroupModifiers.SingleOrDefault(mod => mod.ProductGroup == group.Key)?.FreeOfChargeAmount;

                // Modifiers are ordered by price descending, then by how far their relative amount
                // exceeds the default amount, then by dish id. The free allowance is therefore
                // offered to the most expensive modifiers first, with ties resolved
                // deterministically.
                var calcPriceTuples = group.Select(m => (choiceBinding: m, priceWithCategory: GetPriceWithCategory(m, item.ProductSize, priceCategory, pricingTime, updatePredefinedPrice)))
                                           .OrderByDescending(x => x.priceWithCategory)
                                           .ThenBy(x => x.choiceBinding.CalculateRelativeAmount(item.Amount) - DefaultAmountHelper.GetDefaultAmount(x.choiceBinding, item))
                                           .ThenBy(x => x.choiceBinding.Dish.Id);

                foreach (var calcPriceTuple in calcPriceTuples)
                {
                    // Zero-priced modifiers get a payable amount of zero without calling
                    // GetPayableAmount. Because they sort last, they only take allowance left over
                    // after priced modifiers.
                    var payableAmount = calcPriceTuple.priceWithCategory != decimal.Zero
                                            ? GetPayableAmount(calcPriceTuple.choiceBinding, item.Amount, freeOfChargeAmountForGroup)
                                            : decimal.Zero;

                    // The free units are the modifier amount minus the payable amount. They are
                    // divided by the parent amount unless the modifier's amount does not depend on
                    // the parent, so they are counted per single parent unit. A parent amount of
                    // zero on the dependent branch throws DivideByZeroException.
                    var relativeAmount = calcPriceTuple.choiceBinding.IsAmountIndependentOfParentAmount()
                                             ? calcPriceTuple.choiceBinding.Amount - payableAmount
                                             : (calcPriceTuple.choiceBinding.Amount - payableAmount) / item.Amount;

                    // The allowance is counted in whole units. For example, an amount of 5 with 2
                    // payable on a parent amount of 2 gives (5 − 2) / 2 = 1.5 and throws.
                    if (!relativeAmount.IsIntegral()) throw new InvalidOperationException($"Modifier “{calcPriceTuple.choiceBinding.GetEntryName()}” ({calcPriceTuple.choiceBinding.Id}) has fractional free amount {relativeAmount}, payable amount = {payableAmount}, total amount = {calcPriceTuple.choiceBinding.Amount}, parent amount = {item.Amount}");
                    // Lowering the allowance passes only what is left to the next modifier in the
                    // sort. If GetPayableAmount returns 0 for a modifier of amount 2 on a parent
                    // of 1, an allowance of 2 drops to 0. A null allowance, meaning no fixed
                    // group, stays null.
                    freeOfChargeAmountForGroup -= (int)relativeAmount;

                    yield return CalculateOrderEntryPrices(calcPriceTuple.choiceBinding, payableAmount, calcPriceTuple.priceWithCategory, false);
                }
            }
        }
        #endregion
    }

    #endregion
}
