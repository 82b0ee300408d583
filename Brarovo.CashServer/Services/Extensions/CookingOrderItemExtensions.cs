/*
 * Clears the "copied from" item ids on a cooking order item builder and on the nested builders
 * reached through WithAllChildren, so the item no longer points back to the item it was copied
 * from.
 */
using System;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;

namespace Brarovo.CashServer.Services.Extensions
{
    public static class CookingOrderItemExtensions
    {
        public static void ResetCopiedFromIds(this ICookingOrderItemBuilder cookingItem)
        {
            if (cookingItem == null)
                throw new ArgumentNullException(nameof(cookingItem));
            
            // The root item is cleared explicitly before its children are walked.
            cookingItem.CopiedFromItemId = Guid.Empty;
            foreach (var orderItem in cookingItem.WithAllChildren())
            {
                // Only dish entries and compound components carry the id here; any other child
                // builder is passed over unchanged.
                switch (orderItem)
                {
                    case IChoiceBindingEntryBuilder dish:
                        dish.CopiedFromItemId = Guid.Empty;
                        break;
                    case ICompoundItemComponentBuilder component:
                        component.CopiedFromItemId = Guid.Empty;
                        break;
                }
            }
        }
    }
}
