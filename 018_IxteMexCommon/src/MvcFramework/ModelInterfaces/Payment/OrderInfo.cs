/*
 * Builds a comparable snapshot of an order for payment screens: open time, type, number, waiter,
 * table number, tab name and a flat item list. GetItems pairs each guest with that guest's root
 * items, sorts guests by rank, and turns entries into OrderEntryInfo values after dropping
 * modifiers that must be hidden; the constructor then flattens that into one list. Equals and
 * GetHashCode work on values, including the item sequence in its order, and both leave out the tab
 * name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Payment {
    public sealed class OrderInfo
    {
        public DateTime OpenTime { get; }

        public string Type { get; }

        public int Number { get; }

        public string Waiter { get; }

        public int TableNumber { get; }

        public string TabName { get; }

        public IReadOnlyCollection<IOrderItemInfoBase> Items { get; }

        public OrderInfo(IBaseOrder order, IOrderPrices orderPrices)
        {
            OpenTime = order.OpenTime;
            // A missing order type becomes the localized unspecified label and a missing waiter an
            // empty string, which GetHashCode relies on when it hashes both strings.
            Type = order.OrderType?.Name ?? OrderScreenLocalResources.UnspecifiedOrderTypeLabel;
            Number = order.Number;
            Waiter = order.Waiter?.Name ?? string.Empty;
            TableNumber = order.Tables.First.Num;
            TabName = order.TabName;
            // StartWith puts an OrderGuestInfo ahead of each guest's items: two guests with two
            // and one items give five entries, in the order guest, item, item, guest, item.
            Items = GetItems(order, orderPrices)
                .SelectMany(x => x.Items.Select(i => i.Item2).StartWith<IOrderItemInfoBase>(new OrderGuestInfo(x.Guest)))
                .ToList();
        }

        public override bool Equals(object obj)
        {
            OrderInfo orderInfo = obj as OrderInfo;
            // Null or any object that is not an OrderInfo gives false before the typed comparison
            // runs.
            return orderInfo != null && Equals(orderInfo);
        }

        private bool Equals(OrderInfo other)
        {
            return OpenTime.Equals(other.OpenTime) && string.Equals(Type, other.Type) && Number == other.Number
                       && string.Equals(Waiter, other.Waiter) && TableNumber == other.TableNumber
                       && Items.SequenceEqual(other.Items);
        }

        public override int GetHashCode()
        {
            int result = OpenTime.GetHashCode();
            result = result * 397 ^ Type.GetHashCode();
            result = result * 397 ^ Number;
            result = result * 397 ^ Waiter.GetHashCode();
            result = result * 397 ^ TableNumber;
            result = Items.Aggregate(result, (current, item) => current * 397 ^ item.GetHashCode());

            return result;
        }

        /// <summary>
        /// This is an inner join, so guests with no items and items whose GuestId matches no guest
        /// are both left out; sorting by OrderRank happens after the join.
        /// </summary>
        public static List<(IBaseOrderGuest Guest, IReadOnlyCollection<(IDishOrderEntry OrderEntry, OrderEntryInfo Item2)> Items)>
            GetItems(IBaseOrder order, IOrderPrices orderPrices) =>
            order
                .Guests
                .Join(order.Items.GroupBy(i => i.GuestId),
                    guest => guest.Id,
                    itemsByGuest => itemsByGuest.Key,
                    (guest, itemsByGuest) => (guest, items: GetGuestItems(itemsByGuest, orderPrices)))
                .OrderBy(x => x.guest.OrderRank)
                .ToList();

        private static IReadOnlyCollection<(IDishOrderEntry OrderEntry, OrderEntryInfo)> GetGuestItems(IEnumerable<IRootOrderItem> items,
            IOrderPrices orderPrices)
        {
            return items
                .WithIncludedChildrenAndParentAmount()
                .Where(x =>
                {
                    IChoiceBindingEntry entry = x.OrderEntry as IChoiceBindingEntry;
                    if (entry == null)
                    {
                        // Товары отображать всегда
                        return true;
                    }

                    // The default amount is measured against the parent order item when there is
                    // one, otherwise against the parent entry; together with the parent amount and
                    // the price-list cost it decides whether the modifier is hidden.
                    bool isParentItem = x.ParentOrderItem != null;

                    int defaultAmount = isParentItem
                        ? entry.GetDefaultAmount(x.ParentOrderItem)
                        : entry.GetDefaultAmount(x.ParentOrderEntry);

                    bool isModifierHiddenOnCashier = entry.IsPayFreeModifierThatMustBeHidden(
                        x.ParentAmount,
                        orderPrices[entry].Cost,
                        defaultAmount);

                    return !isModifierHiddenOnCashier;
                })
                .Select(dish =>
                    (dish.OrderEntry, new OrderEntryInfo(
                        dish.OrderEntry.Amount,
                        dish.OrderEntry.GetEntryLocalizedName(),
                        dish.ProductSize?.Name,
                        orderPrices[dish.OrderEntry].Cost,
                        dish.OrderEntry.Dish.IsForPurchase,
                        dish.OrderEntry.Id)))
                .ToList();
        }
    }
}
