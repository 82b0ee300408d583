/*
 * Builds a comparable snapshot of an order for payment: header fields plus a flat entry list
 * grouped by guest. GetItems joins guests to their root items, expands children and drops hidden
 * free modifiers, then sorts the guests by rank. The constructor flattens that result, passing
 * each guest's OrderGuestInfo to StartWith ahead of the guest's entries. Equals and GetHashCode
 * use the same fields and both leave out TabName.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Data;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment
{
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
		    // Type and Waiter get non-null fallbacks here, and GetHashCode relies on that when it
		    // calls GetHashCode on them.
		    Type = order.OrderType?.Name ?? OrderScreenLocalResources.UnspecifiedOrderTypeLabel;
		    Number = order.Number;
		    Waiter = order.Waiter?.Name ?? string.Empty;
		    TableNumber = order.Tables.First.Num;
		    TabName = order.TabName;

		    Items = GetItems(order, orderPrices)
			    .SelectMany(x => x.Items.Select(i => i.EntryInfo)
				    .StartWith<IOrderItemInfoBase>(new IOrderItemInfoBase[] { new OrderGuestInfo(x.Guest) }))
			    .ToList();
	    }

	    public override bool Equals(object obj)
	    {
		    return (obj is OrderInfo b) && Equals(b);
	    }

	    private bool Equals(OrderInfo other)
	    {
		    // SequenceEqual makes order count, so the same entries in a different guest order
		    // compare unequal.
		    return OpenTime.Equals(other.OpenTime)
		           && string.Equals(Type, other.Type)
		           && Number == other.Number
		           && string.Equals(Waiter, other.Waiter)
		           && TableNumber == other.TableNumber
		           && Items.SequenceEqual(other.Items);
	    }

	    public override int GetHashCode()
	    {
		    var hashCode = OpenTime.GetHashCode();
		    hashCode = hashCode * 397 ^ Type.GetHashCode();
		    hashCode = hashCode * 397 ^ Number;
		    hashCode = hashCode * 397 ^ Waiter.GetHashCode();
		    hashCode = hashCode * 397 ^ TableNumber;
		    // Each item's hash is folded in turn, so the result also depends on item order.
		    hashCode = Items.Aggregate(hashCode, (current, item) => current * 397 ^ item.GetHashCode());

		    return hashCode;
	    }

	    public static List<(IBaseOrderGuest Guest, IReadOnlyCollection<(IDishOrderEntry OrderEntry, OrderEntryInfo EntryInfo)> Items)> GetItems(IBaseOrder order, IOrderPrices orderPrices)
		{
			// GroupJoin keeps every guest, giving an empty collection when no item matches, and
			// drops any item whose GuestId matches no guest.
			return order.Guests
				.GroupJoin(order.Items,
					guest => guest.Id,
					item => item.GuestId,
					(guest, itemsByGuest) => (Guest: guest, Items: GetGuestItems(itemsByGuest, orderPrices)))
				.OrderBy(x => x.Guest.OrderRank)
				.ToList();
	    }

		private static IReadOnlyCollection<(IDishOrderEntry OrderEntry, OrderEntryInfo EntryInfo)> GetGuestItems(
            IEnumerable<IRootOrderItem> items, IOrderPrices orderPrices)
        {
            // A choice binding entry is dropped when IsPayFreeModifierThatMustBeHidden says so.
            // That check uses the parent amount, the entry's own cost and a default amount taken
            // from the parent order item if present, else from the parent order entry. All other
            // entries pass, and an entry without a size gets a null size name.
            return items
                .WithIncludedChildrenAndParentAmount()
                .Where(x => !(x.OrderEntry is IChoiceBindingEntry b)
                            || !b.IsPayFreeModifierThatMustBeHidden(
                                x.ParentAmount,
                                orderPrices[b].Cost,
                                x.ParentOrderItem != null
                                    ? b.GetDefaultAmount(x.ParentOrderItem)
                                    : b.GetDefaultAmount(x.ParentOrderEntry)))
                .Select(dish =>
                    (dish.OrderEntry,
                        new OrderEntryInfo(dish.OrderEntry.Amount, dish.OrderEntry.GetEntryLocalizedName(), dish.ProductSize?.Name,
                            orderPrices[dish.OrderEntry].Cost, dish.OrderEntry.Dish.IsForPurchase, dish.OrderEntry.Id, dish.OrderEntry.Dish.CanSetOpenPrice)))
                .ToList();
        }
    }
}
