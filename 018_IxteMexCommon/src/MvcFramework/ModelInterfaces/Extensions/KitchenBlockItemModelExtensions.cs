/*
 * Reduces a sequence of kitchen block items to those that stand as separate order positions:
 * products, independent modifiers, compounds, and compound components flagged as single. The
 * private iterator does this selection lazily, and the two public methods build on it, one
 * projecting each kept block item to its order item, the other keeping only block items whose
 * order item is not deleted.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces.Extensions
{
    using System.Collections.Generic;
    using System.Linq;

    using Kitchen;

    public static class KitchenBlockItemModelExtensions
    {
        private static IEnumerable<IKitchenBlockOrderItemModel> GetSeparateBlockItems(this IEnumerable<IKitchenBlockItemModel> blockItems)
        {
            foreach (var item in blockItems)
            {
                if (item is IKitchenBlockProductModel || item is IKitchenBlockIndependentModifierModel ||
                    item is IKitchenBlockCompoundModel)
                {
                    yield return (IKitchenBlockOrderItemModel) item;
                }

                // A component that is not flagged single is skipped, so it shows up only through
                // its compound.
                var singleComponents = item as IKitchenBlockCompoundComponentModel;
                if (singleComponents != null && singleComponents.IsSingle)
                {
                    yield return singleComponents;
                }
            }
        }

        public static IEnumerable<IKitchenOrderItemModel> GetSeparateOrderItems(this IEnumerable<IKitchenBlockItemModel> blockItems)
        {
            return blockItems.GetSeparateBlockItems().Select(item => item.OrderItem);
        }

        public static IEnumerable<IKitchenBlockOrderItemModel> GetFocusableBlockItems(this IEnumerable<IKitchenBlockItemModel> blockItems)
        {
            return blockItems.GetSeparateBlockItems().Where(item => !item.OrderItem.Deleted);
        }
    }
}
