/*
 * Reads the amount, the start-animation flag and the order rank from a kitchen order item by
 * testing its concrete interface in turn. Each method returns a neutral default, 0 or false, when
 * the item matches none of the known types.
 */
using Brarovo.CashServer.Services.Data.Kitchen;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions
{
    public static class KitchenOrderItemModelExtensions
    {
        public static decimal GetAmount(this IKitchenOrderItemModel orderItem)
        {
            if (orderItem is IKitchenOrderItemProductModel product)
            {
                return product.Amount;
            }

            if (orderItem is IKitchenOrderItemModifierModel modifier)
            {
                return modifier.Amount;
            }

            if (orderItem is IKitchenOrderItemCompoundModel compound)
            {
                // A compound's amount is the sum of its components, with a missing secondary
                // counting as 0; for example, primary 2 and no secondary gives 2.
                return compound.PrimaryComponent.Amount + (compound.SecondaryComponent?.Amount ?? 0);
            }

            return 0;
        }

        public static bool GetAnimationStartValue(this IKitchenOrderItemModel orderItem)
        {
            if (orderItem is IKitchenOrderItemProductModel product)
            {
                return ((IKitchenOrderCookingItem)product.KitchenOrderItem).CookingStartedByWaiterStartAnimation;
            }
            if (orderItem is IKitchenOrderItemModifierModel modifier)
            {
                // A modifier takes the flag from its owner's kitchen order item. Each branch casts
                // to IKitchenOrderCookingItem, which throws if that item is of another type.
                return ((IKitchenOrderCookingItem)modifier.Owner.KitchenOrderItem).CookingStartedByWaiterStartAnimation;
            }
            if (orderItem is IKitchenOrderItemCompoundModel compound)
            {
                return ((IKitchenOrderCookingItem)compound.KitchenOrderItem).CookingStartedByWaiterStartAnimation;
            }

            return false;
        }

        public static int GetOrderRank(this IKitchenOrderItemModel item)
        {
            if (item is IKitchenOrderItemCookingModel cookingItem)
            {
                return cookingItem.OrderRank;
            }

            if (item is IKitchenOrderItemModifierModel modifierItem)
            {
                // A modifier has no rank of its own and uses its owner's rank.
                return modifierItem.Owner.OrderRank;
            }

            return 0;
        }
    }
}
