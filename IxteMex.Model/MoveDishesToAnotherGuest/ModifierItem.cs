/*
 * Wraps a modifier entry as a dish list item under a parent, with its amount, price and discount
 * flag fixed at construction.
 */
using Brarovo.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.MoveDishesToAnotherGuest;
using System.Diagnostics;
using IModifierItem = IxteMex.Common.Ui.MvcFramework.ModelInterfaces.MoveDishesToAnotherGuest.IModifierItem;

namespace IxteMex.Model.MoveDishesToAnotherGuest
{
    [DebuggerDisplay("{Id}: {Name}")]
    internal sealed class ModifierItem : DishListItemBase, IModifierItem
    {
        private readonly decimal price;
        private readonly bool hasDiscounts;

        public override decimal Price { get { return price; } }
        public override bool HasDiscounts { get { return hasDiscounts; } }

        public ModifierItem(ModifierEntry entry, decimal parentAmount, int parentLinkedItemsCount, IDishListItem parent)
            : base(entry.Name, parent)
        {
            Amount = entry.RelativeAmount;
            // Price is either unit price times entry amount times the parent's linked item count
            // (2 × 1 × 3 = 6) or relative cost times the parent's amount (0.5 × 4 = 2).
            price = entry.IsAmountIndependentOfParentAmount 
                ? entry.Price * entry.Amount * parentLinkedItemsCount 
                : entry.RelativeCost * parentAmount;
            hasDiscounts = entry.HasDiscounts;
        }
    }
}
