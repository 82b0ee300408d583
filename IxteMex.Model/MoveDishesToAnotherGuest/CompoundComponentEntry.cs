/*
 * Captures one component of a compound dish together with its priced modifiers, its discount and
 * its amount relative to the parent dish. The constructor reads everything up front from the
 * component, the order prices and the discount map. The item side then uses RelativeAmount,
 * GetPrice and Modifiers to rebuild the component for any parent amount. Equals decides whether
 * two components match.
 */
namespace IxteMex.Model.MoveDishesToAnotherGuest
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Brarovo.CashServer.Services.Data.Orders;
    using Brarovo.CashServer.Services.Data.PriceList;
    using Brarovo.CashServer.Services.Extensions;
    using Brarovo.Framework.Common;

    internal sealed class CompoundComponentEntry : IEquatable<CompoundComponentEntry>
    {
        private readonly ICompoundItemComponent item;

        private readonly bool isPrimaryComponent;

        private readonly decimal parentAmount;

        private readonly List<ModifierEntry> modifiers;

        private readonly decimal discount;

        private readonly bool hasDiscounts;

        public CompoundComponentEntry(ICompoundItemComponent item,
                                      IOrderPrices prices,
                                      IDictionary<IDishOrderEntry, decimal> discounts,
                                      bool isPrimaryComponent,
                                      decimal parentAmount)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }
            if (prices == null)
            {
                throw new ArgumentNullException(nameof(prices));
            }
            if (discounts == null)
            {
                throw new ArgumentNullException(nameof(discounts));
            }

            this.item = item;
            this.isPrimaryComponent = isPrimaryComponent;
            this.parentAmount = parentAmount;

            // A component listed in the map counts as discounted even when its mapped discount is
            // zero. A missing component gets discount 0.
            this.hasDiscounts = discounts.ContainsKey(item);
            this.discount = discounts.GetOrDefault(item, 0m);
            // Only modifiers with a nonzero cost are kept. They are sorted by Rank, and each is
            // given the component's amount, its prices and its own discount or 0.
            this.modifiers =
                item.Modifiers.Where(p => prices[p].Cost != 0)
                    .OrderBy(p => p.Rank)
                    .Select(p => new ModifierEntry(p, item.Amount, prices[p], discounts.GetOrDefault(p, 0m)))
                    .ToList();
        }

        public string Name
        {
            get { return item.GetEntryLocalizedName(); }
        }

        public bool IsPrimaryComponent
        {
            get { return this.isPrimaryComponent; }
        }

        /// <summary>
        /// Component amount per one unit of parent, e.g. 3 / 1.5 = 2. A parentAmount of zero throws
        /// DivideByZeroException.
        /// </summary>
        public decimal RelativeAmount
        {
            get { return this.item.Amount / this.parentAmount; }
        }

        public IReadOnlyCollection<ModifierEntry> Modifiers
        {
            get { return this.modifiers; }
        }

        public bool HasDiscounts
        {
            get { return hasDiscounts; }
        }

        #region Implementation of IEquatable<in CompoundComponentEntry>

        public bool Equals(CompoundComponentEntry other)
        {
            if (other == null)
            {
                return false;
            }

            // Matches on dish id, the ordered modifier lists compared with ModifierEntry's
            // equality, and the discount value. Amounts are not compared.
            return this.item.Dish.Id == other.item.Dish.Id
                   && this.modifiers.SequenceEqual(other.modifiers)
                   && this.discount == other.discount;
        }

        #endregion

        public decimal GetPrice(IOrderPrices orderPrices)
        {
            // Cost per one unit of parent, e.g. cost 6 with parentAmount 2 gives 3. The item side
            // multiplies this back by its own parent amount.
            return orderPrices[item].Cost/parentAmount;
        }
    }
}
