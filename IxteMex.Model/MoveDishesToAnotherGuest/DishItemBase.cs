/*
 * Adds the amount handling shared by dish models that are tied to one DishEntryBase. A new model
 * starts with the entry's TotalAmount. Split moves part of that amount into a fresh model of the
 * same entry, and Merge adds another model's amount back. The interface Update checks its
 * arguments and hands off to the subclass Update, which builds the price and the children.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.MoveDishesToAnotherGuest;

namespace IxteMex.Model.MoveDishesToAnotherGuest
{
    /// <summary>
    /// Базовый класс для блюда
    /// </summary>
	[DebuggerDisplay("{Id}: {Name}")]
    internal abstract class DishItemBase<T> : DishListItemBase, IDishItem
        where T : DishEntryBase
    {
        public abstract bool CanSplit { get; }
		public abstract bool FractionAmountForbidden { get; }

		protected abstract void Update(IBaseOrderEntity order, IOrderPrices prices, IDictionary<IDishOrderEntry, decimal> discounts, DateTime now);

		protected T Entry { get; }
        public override bool HasDiscounts => Entry.HasDiscounts;

        public IDishEntry DishEntry => Entry;
        public IDishItem SplittedFrom { get; }

	    protected DishItemBase(T entry, IDishListItem parentItem, IDishItem splittedFrom) 
            : base(entry.Name, parentItem)
	    {
		    if (entry == null)
			    throw new ArgumentNullException(nameof(entry));

			Entry = entry;
		    Amount = entry.TotalAmount;
		    SplittedFrom = splittedFrom;
	    }

        void IDishItem.Update(IBaseOrderEntity order, IOrderPrices prices, IDictionary<IDishOrderEntry, decimal> discounts, DateTime now)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (prices == null)
                throw new ArgumentNullException(nameof(prices));
            if (discounts == null)
                throw new ArgumentNullException(nameof(discounts));

            Update(order, prices, discounts, now);
        }

		public IDishItem Split(decimal amountToSplit)
		{
			// The split part must be strictly less than Amount, so the remainder here stays above
			// zero. For example, with Amount 3, Split(1) leaves 2 here and returns a new item of
			// 1.
			if (amountToSplit >= Amount)
				throw new ArgumentOutOfRangeException(nameof(amountToSplit));

			Amount -= amountToSplit;

			// The new item has no parent and points to the first item of the split chain, so a
			// piece split from a split piece still refers to the original row. Its Amount is set
			// after construction, replacing the entry's TotalAmount.
			var splittedItem = (DishItemBase<T>)Entry.CreateModel(null, SplittedFrom ?? this);
			splittedItem.Amount = amountToSplit;

			return splittedItem;
		}

		public void Merge(IDishItem item)
		{
			if (item == null)
				throw new ArgumentNullException(nameof(item));

			// Only the amount is added; the other item's entry is not compared.
			Amount += item.Amount;
		}
	}
}
