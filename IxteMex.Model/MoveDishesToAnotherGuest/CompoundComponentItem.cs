/*
 * Builds the display item for one compound-dish component at a given parent amount. It scales the
 * amount and price from a CompoundComponentEntry and turns the entry's modifiers into ModifierItem
 * children.
 */
namespace IxteMex.Model.MoveDishesToAnotherGuest
{
    using System;
    using System.Diagnostics;
    using System.Linq;

    using Brarovo.CashServer.Services.Data.PriceList;

    using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.MoveDishesToAnotherGuest;

    [DebuggerDisplay("{Id}: {Name}")]
    internal sealed class CompoundComponentItem : DishListItemBase, ICompoundComponentItem
    {
        private readonly decimal price;

        private readonly bool isPrimaryComponent;

        private readonly bool hasDiscounts;

        private readonly ICompoundItem parent;

        public bool IsPrimaryComponent
        {
            get { return this.isPrimaryComponent; }
        }

        public override decimal Price
        {
            get { return this.price; }
        }

        public override bool HasDiscounts
        {
            get { return this.hasDiscounts; }
        }

        public CompoundComponentItem(CompoundComponentEntry entry, IOrderPrices prices, decimal parentAmount, ICompoundItem parentItem)
            : base(entry.Name, parentItem)
        {
            if (prices == null)
            {
                throw new ArgumentNullException(nameof(prices));
            }
            if (parentItem == null)
            {
                throw new ArgumentNullException(nameof(parentItem));
            }

            // Relative amount times parent amount, e.g. 2 × 3 = 6.
            Amount = entry.RelativeAmount*parentAmount;
            // Inside a combo the component is priced at zero. Otherwise the per-unit cost is
            // scaled by the parent amount, e.g. 3 × 3 = 9.
            this.price = IsComboPart ? 0 : entry.GetPrice(prices) * parentAmount;

            this.isPrimaryComponent = entry.IsPrimaryComponent;
            this.parent = parentItem;
            this.hasDiscounts = entry.HasDiscounts;

            // Modifiers attach to the compound item itself when it is a full compound item, and
            // otherwise to this component.
            SetComponents(
                entry.Modifiers.Select(
                    p => new ModifierItem(p, entry.RelativeAmount*this.parent.Amount, 1, parent.IsFullCompoundItem ? parent : this)));
        }
    }
}
