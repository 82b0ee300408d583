/*
 * Derives an amount and an ordering rank for any kitchen order item by matching its concrete
 * interface, falling back to zero for kinds it does not recognise.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces.Extensions
{
    using Kitchen;

    
    public static class KitchenOrderItemModelExtensions
    {
        public static decimal GetAmount(this IKitchenOrderItemModel orderItem)
        {
            switch (orderItem)
            {
                case IKitchenOrderItemProductModel productModel:
                    return productModel.Amount;
                case IKitchenOrderItemModifierModel modifierModel:
                    return modifierModel.Amount;
                case IKitchenOrderItemCompoundModel compoundModel:
                    // A compound's amount is the sum of its components, e.g. primary 2 with no
                    // secondary gives 2 + 0 = 2.
                    return compoundModel.PrimaryComponent.Amount + (compoundModel.SecondaryComponent?.Amount ?? 0);
                default:
                    return 0;
            }
        }

        public static int GetOrderRank(this IKitchenOrderItemModel item)
        {
            // A modifier reports its owner's OrderRank rather than one of its own; any other item
            // gets 0.
            return
                item is IKitchenOrderItemCookingModel cookingItem ? cookingItem.OrderRank :
                item is IKitchenOrderItemModifierModel modifierItem ? modifierItem.Owner.OrderRank : 0;
        }
    }
}
