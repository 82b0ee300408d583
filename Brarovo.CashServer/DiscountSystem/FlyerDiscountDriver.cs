/*
 * Assigns a flyer discount to the cheapest whole units of flyer-program dishes in an order, and
 * clears it again. HandleOrderChange picks units through FlyerOrderItem.SelectItems, clears the
 * discount from items already holding a flyer discount of the same type, then marks each picked
 * unit. A multi-unit line is split so that the discount sits on a one-unit copy, which Split
 * builds and AddItem inserts right after the source while renumbering guest ranks. CancelDiscount
 * only clears the discount references.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;

namespace Brarovo.CashServer.DiscountSystem
{
	public sealed class FlyerDiscountDriver : IDiscountDriver
	{
        public static readonly FlyerDiscountDriver Instance = new FlyerDiscountDriver();
        
        private FlyerDiscountDriver()
		{
		}

		public void ProcessDiscount( IBaseOrderBuilder orderBuilder, IAppliedDiscountItem item, ILockedObjectsToken token )
		{
            
		}

		public void CancelDiscount( IBaseOrderBuilder orderBuilder, IAppliedDiscountItem appliedDiscountItem )
		{
		    // The applied item's Discount must be an IFlyerDiscountItem; any other type makes the
		    // cast throw InvalidCastException.
		    CancelDiscount(orderBuilder, 
                (IFlyerDiscountItem) appliedDiscountItem.Discount);
		}

		public static void CancelDiscount( IBaseOrderBuilder orderBuilder, IFlyerDiscountItem discountItem )
        {
            foreach (var builder in GetItemsByDiscountType(orderBuilder, discountItem.Type))
            {
                builder.FlyerDiscount = null;
            }
        }

        public static void HandleOrderChange(IBaseOrderBuilder orderBuilder, IFlyerDiscountItem discountItem)
        {
            var items = GetItemsByDiscountType(orderBuilder, discountItem.Type);
            // Selection runs before the clearing loop below, so units that still hold a flyer
            // discount win ties in the sort and keep it when costs and amounts are equal.
            var flyerOrderItems = FlyerOrderItem.SelectItems(orderBuilder, discountItem);

            foreach (var builder in items)
            {
                builder.FlyerDiscount = null;
            }

            foreach (var flyerOrderItem in flyerOrderItems)
            {
                var item = flyerOrderItem.OrderItem;
                // Several picked entries can share one line, and NeedSplit was fixed when they
                // were built, so the live Amount check keeps the last unit from being split off.
                // Example: a line of 3 picked three times splits into 2 plus a one-unit copy, then
                // 1 plus another copy, and the third pass marks the remaining one-unit line
                // itself.
                if (flyerOrderItem.NeedSplit && item.Amount > flyerOrderItem.FlyerAmount)
                {
                    item = SplitItem(orderBuilder, item, flyerOrderItem.FlyerAmount);
                }
                item.FlyerDiscount = discountItem;
            }
        }

	    private sealed class FlyerOrderItem
	    {
	        private FlyerOrderItem(IProductOrderItemBuilder orderItem, int flyerAmount)
	        {
	            OrderItem = orderItem;

	            FlyerAmount = flyerAmount;
	            NeedSplit = orderItem.Amount > flyerAmount;
	        }

	        public IProductOrderItemBuilder OrderItem { get; private set; }

	        public int FlyerAmount { get; private set; }

	        public bool NeedSplit { get; private set; }
            
            public static ICollection<FlyerOrderItem> SelectItems(IBaseOrderBuilder orderBuilder, IFlyerDiscountItem discountItem)
	        {
	            var flyerItems = new List<FlyerOrderItem>();
	            var orderPrices = ServiceFactory.Instance.PriceList.CalculateOrGetFixedPriceInfos(orderBuilder);
                foreach (IProductOrderItemBuilder item in orderBuilder.Items.OfType<IProductOrderItemBuilder>())
	            {
	                // Only whole units count: an amount of 2.5 yields two entries, 0.5 yields
	                // none, and each entry stands for one unit.
	                var mealOfferCount = Math.Truncate(item.Amount);

	                if (ServiceFactory.Instance.PriceList.IsFlyerProgram(
	                    item.Dish, item.ProductSize, item.PriceListDocumentId) &&
	                    mealOfferCount >= decimal.One &&
                        !item.IsDeleted())
	                {
	                    for (var i = decimal.One; i <= mealOfferCount; i++)
	                    {
	                        flyerItems.Add(new FlyerOrderItem(item, 1));
	                    }
	                }
	            }

	            // Sorted ascending by rounded unit price, so the cheapest units come first.
	            flyerItems.Sort((x, y) => CompareFlyerOrderItems(x, y, orderPrices));
	            // At most one unit in two gets the discount, further capped by FlyersCount; for
	            // example 5 flyer units with FlyersCount 3 give min(2, 3) = 2, so the two cheapest
	            // units are taken. The discount must be a FlyerDiscountItem, otherwise the cast
	            // throws.
	            var count = Math.Min(flyerItems.Count/2, ((FlyerDiscountItem)discountItem).FlyersCount);
                return flyerItems.GetRange(0, count);
	        }
	    }

        private static ICollection<IProductOrderItemBuilder> GetItemsByDiscountType(IBaseOrderBuilder orderBuilder, IBaseDiscountType discountType)
        {
            // ToList copies the matching builders into a new list, so the result does not change
            // while callers work on the order.
            return orderBuilder.Items
                .OfType<IProductOrderItemBuilder>()
                .Where(item => item.FlyerDiscount != null && 
                    discountType.Equals(item.FlyerDiscount.Type))
                .ToList();
        }

        private static IProductOrderItemBuilder SplitItem(IBaseOrderBuilder orderBuilder, IProductOrderItemBuilder item, decimal amountNew)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            var newItem = Split(item, amountNew);
            AddItem(orderBuilder, newItem, item);
            
            return newItem;
        }

        private static void AddItem(IBaseOrderBuilder orderBuilder, IProductOrderItemBuilder item, IProductOrderItemBuilder afterItem)
        {
            var parentBuilderIndex = orderBuilder.Items.IndexOf(afterItem);

            // The source must already be in the order, since the copy's position and rank are
            // taken from it.
            if (parentBuilderIndex < 0)
            {
                throw new BrarovoException("Item not in order: " + afterItem + " not in " + orderBuilder.ToBaseOrder());
            }

            // The new item takes the rank right after its source; the loop below then shifts every
            // other item of the same guest at or above that rank, keeping
            // ranks unique per guest.
            item.OrderRank = afterItem.OrderRank + 1;

            orderBuilder.Items.Insert(parentBuilderIndex + 1, item);

            // Example: a source of rank 3 gives the copy rank 4, and that guest's items ranked 4
            // and 5 become 5 and 6.
            for (var i = 0; i < orderBuilder.Items.Count; i++)
            {
                if (!ReferenceEquals(orderBuilder.Items[i], item) && orderBuilder.Items[i].GuestId == item.GuestId && orderBuilder.Items[i].OrderRank >= item.OrderRank)
                {
                    orderBuilder.Items[i].OrderRank++;
                }
            }
        }
        
        /// <summary>
        /// Compares per-unit price: total cost with children divided by amount, rounded with the
        /// currency's money rounding, so differences below the rounding step count as equal. Ties
        /// go to the smaller amount, then to the item that already has a flyer discount.
        /// </summary>
        private static int CompareFlyerOrderItems(FlyerOrderItem x, FlyerOrderItem y, IOrderPrices orderPrices)
        {
            var xCost = x.OrderItem.CalculateCostWithChildren(orderPrices) / x.OrderItem.Amount;
            var yCost = y.OrderItem.CalculateCostWithChildren(orderPrices) / y.OrderItem.Amount;

            var costCompare = CurrencyHelper.CurrencySpecificMoneyRound(xCost).CompareTo(CurrencyHelper.CurrencySpecificMoneyRound(yCost));
            if (costCompare != 0)
            {
                return costCompare;
            }

            var amountCompare = x.OrderItem.Amount.CompareTo(y.OrderItem.Amount);
            if (amountCompare != 0)
            {
                return amountCompare;
            }

            if (x.OrderItem.FlyerDiscount != null && y.OrderItem.FlyerDiscount == null)
            {
                return -1;
            }
            
            if (y.OrderItem.FlyerDiscount != null && x.OrderItem.FlyerDiscount == null)
            {
                return 1;
            }
            
            return 0;
        }

        private static IProductOrderItemBuilder Split(IProductOrderItemBuilder origin, decimal amountNew)
        {
            if (origin == null)
            {
                throw new ArgumentNullException("origin");
            }
            // amountNew must lie between zero and the original amount, inclusive.
            if (origin.Amount < amountNew || amountNew < decimal.Zero)
            {
                throw new ArgumentOutOfRangeException("amountNew", amountNew, "Invalid amount for split");
            }

            // The copy starts as a duplicate of the original, so both amounts are reset: the
            // original keeps the rest and the copy gets amountNew.
            var newItemBuilder = ServiceFactory.Instance.Orders.GetCopyOfOrderItem(origin.ToProductOrderItem(), false);
            ServiceFactory.Instance.Orders.ChangeCookingItemAmount(origin, origin.Amount - amountNew);
            ServiceFactory.Instance.Orders.ChangeCookingItemAmount(newItemBuilder, amountNew);

            var removingEntries = new List<IChoiceBindingEntryBuilder>();
            for (int i = 0; i < newItemBuilder.ChoiceBindingEntries.Count; i++)
            {
                IChoiceBindingEntryBuilder originChoiceBindingEntrie = origin.ChoiceBindingEntries[i];
                IChoiceBindingEntryBuilder newChoiceBindingEntrie = newItemBuilder.ChoiceBindingEntries[i];

                // Entries are paired by index with the original's list. origin.Amount is already
                // reduced here, and adding the copy's amount restores the old total; the first
                // share goes back to the original entry and the second to the copy.
                var amounts = DecimalUtils.SplitWeight(originChoiceBindingEntrie.Amount, origin.Amount, origin.Amount + newItemBuilder.Amount);
                originChoiceBindingEntrie.Amount = amounts[0];
                if (amounts[1] == decimal.Zero)
                {
                    removingEntries.Add(newChoiceBindingEntrie);
                }
                else
                {
                    newChoiceBindingEntrie.Amount = amounts[1];
                }
            }

            // Removal waits until the loop ends, since removing inside it would shift the copy's
            // indexes away from the original's.
            foreach (var removingEntry in removingEntries)
            {
                newItemBuilder.ChoiceBindingEntries.Remove(removingEntry);
            }
            
            return newItemBuilder;
        }
    }
}
