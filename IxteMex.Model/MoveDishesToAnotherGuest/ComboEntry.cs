/*
 * Represents one combo from an order as an entry for moving dishes between guests. It keeps the
 * combo's id, name, amount and unit price, plus a list of child dish entries. Children are added
 * one at a time through AddItem, each built by DishHelper.CreateDishEntry from the same prices,
 * discounts and time. CreateModel then wraps the entry in a ComboItem, which reads those children.
 * A combo entry never links with another entry and always reports discounts.
 */
namespace IxteMex.Model.MoveDishesToAnotherGuest
{
    using System;
    using System.Collections.Generic;

    using Brarovo.CashServer.Services.Data.Orders;
    using Brarovo.CashServer.Services.Data.PriceList;
    using Brarovo.Framework.Common;

    using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.MoveDishesToAnotherGuest;

    internal sealed class ComboEntry : DishEntryBase, IComboEntry
    {
        private readonly Guid id;

        private readonly decimal amount;

        private readonly string name;

        private readonly decimal price;

        /// <summary>
        /// Filled only by AddItem and exposed read-only through ComboItems, in the order the
        /// children were added.
        /// </summary>
        private readonly List<DishEntryBase> items = new List<DishEntryBase>();

        public ComboEntry(IOrderCombo combo)
            : base(combo.SourceActionId, 0, 1, combo.GuestId, combo.Amount)
        {
            if (combo == null)
            {
                throw new ArgumentNullException(nameof(combo));
            }

            this.id = combo.Id;
            this.amount = combo.Amount;
            this.name = combo.Name;
            this.price = combo.Price;
        }

        public Guid Id
        {
            get { return this.id; }
        }

        public override bool HasDiscounts
        {
            get { return true; }
        }

        public override string Name
        {
            get { return this.name; }
        }

        public decimal Amount
        {
            get { return this.amount; }
        }

        public IReadOnlyCollection<DishEntryBase> ComboItems
        {
            get { return this.items; }
        }

        public void AddItem(IRootOrderItem orderItem, IOrderPrices orderPrices, IDictionary<IDishOrderEntry, decimal> discounts, DateTime now)
        {
            if (orderItem == null)
            {
                throw new ArgumentNullException(nameof(orderItem));
            }
            if (orderPrices == null)
            {
                throw new ArgumentNullException(nameof(orderPrices));
            }
            if (discounts == null)
            {
                throw new ArgumentNullException(nameof(discounts));
            }

            this.items.Add(DishHelper.CreateDishEntry(orderItem, orderPrices, discounts, now));
        }

        /// <summary>
        /// Returns false for any argument, so a combo is never merged with another entry.
        /// </summary>
        public override bool CanLink(DishEntryBase other)
        {
            return false;
        }

        public void LinkCombo(ComboEntry combo)
        {
            if (combo == null)
            {
                throw new ArgumentNullException(nameof(combo));
            }

            // Since CanLink is false for every input, any non-null combo ends here with
            // ArgumentException.
            if (!CanLink(combo))
            {
                throw new ArgumentException();
            }
        }

        public override IDishItem CreateModel(IDishListItem parent, IDishItem splittedFrom = null)
        {
            return new ComboItem(this, parent);
        }

        /// <summary>
        /// Total price of the combo is unit price times amount, e.g. 4.50 × 2 = 9.00. ComboItem
        /// divides this by the entry amount to price a partial move.
        /// </summary>
        public decimal GetFullPrice()
        {
            return this.price * this.amount;
        }
    }
}
