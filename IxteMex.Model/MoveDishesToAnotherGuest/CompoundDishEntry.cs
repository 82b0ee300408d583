/*
 * Builds the movable entry for a compound order item, a dish made of a primary component and an
 * optional secondary component. The constructor works out the name and keeps only the priced
 * modifiers. It wraps each component in a CompoundComponentEntry and links the source item, so
 * that item's id and amount count toward the total. CanLink then decides whether another entry can
 * be folded into this one, and CreateModel turns the entry into a CompoundItem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.MoveDishesToAnotherGuest;
using Brarovo.Framework.Common;
using CommonDictionaryHelper = Brarovo.Framework.Common.DictionaryHelper;
using LocalResources = IxteMex.Localization.Resources.OrderScreenLocalResources;

namespace IxteMex.Model.MoveDishesToAnotherGuest
{
	/// <summary>
	/// Комбинированное блюдо
	/// </summary>
	internal sealed class CompoundDishEntry : DishEntryBase
	{
        public override string Name { get; }
        public override bool HasDiscounts { get; }
		public bool CanSplit { get; }
		public IReadOnlyCollection<ModifierEntry> Modifiers { get; }

		public CompoundComponentEntry PrimaryItem { get; }
		public CompoundComponentEntry SecondaryItem { get; }

		/// <summary>
		/// The base gets the primary component's price and per-item discount only when there is no
		/// secondary component. With two components it gets 0 for both, so base linking then
		/// effectively compares only the schema id.
		/// </summary>
		public CompoundDishEntry(ICompoundOrderItem item, IOrderPrices prices, IDictionary<IDishOrderEntry, decimal> discounts)
			: base(item.ModifierSchema.Id, item.SecondaryComponent != null ? 0 : prices[item.PrimaryComponent].Price, item.SecondaryComponent != null ? 0 : discounts.GetOrDefault(item.PrimaryComponent, 0m), item.GuestId)
		{
            if (item == null)
                throw new ArgumentNullException(nameof(item));
			if (prices == null)
				throw new ArgumentNullException(nameof(prices));
			if (discounts == null)
				throw new ArgumentNullException(nameof(discounts));

            var size = item.TryGetOrderItemSize();
            Name = size != null ? string.Format(LocalResources.ProductNameWithSizeFormat, item.GetLocalizedName(), size.Name) : item.GetLocalizedName();
		    CanSplit = item.ModifierSchema.IsSplittable;
		    var amount = item.GetAmount();
		    // Only modifiers with a non-zero cost are kept, sorted by Rank. Each gets the item's
		    // amount, its prices and its discount, or 0 when the discount map has no entry for it.
		    Modifiers = item.CommonModifiers
                .Where(p => prices[p].Cost != 0)
                .OrderBy(p => p.Rank)
                .Select(p => new ModifierEntry(p, amount, prices[p], discounts.GetOrDefault(p, 0m)))
                .ToList();

			// A discount is reported only for a single-component dish; with a secondary component
			// the flag stays false even if the primary component has a discount.
			HasDiscounts = item.SecondaryComponent == null && discounts.ContainsKey(item.PrimaryComponent);

			PrimaryItem = new CompoundComponentEntry(item.PrimaryComponent, prices, discounts, true, amount);
			SecondaryItem = item.SecondaryComponent != null ? new CompoundComponentEntry(item.SecondaryComponent, prices, discounts, false, amount) : null;

			Link(item);
		}

        /// <summary>
        /// Можно ли объединить с другим блюдом?
        /// </summary>
        public override bool CanLink(DishEntryBase other)
		{
			var target = other as CompoundDishEntry;
			if (target == null)
				return false;

			// The secondary component is compared only when this entry has one.
			return base.CanLink(other) &&
			       Modifiers.SequenceEqual(target.Modifiers) &&
			       PrimaryItem.Equals(target.PrimaryItem) &&
			       (SecondaryItem == null || SecondaryItem.Equals(target.SecondaryItem));
		}

		public override IDishItem CreateModel(IDishListItem parent, IDishItem splittedFrom = null)
		{
			return new CompoundItem(this, parent, splittedFrom);
		}
	}
}
