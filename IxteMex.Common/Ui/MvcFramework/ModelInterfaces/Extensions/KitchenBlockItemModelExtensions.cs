/*
 * Flattens kitchen block items into the entries that stand on their own: products, independent
 * modifiers, compounds, and compound components marked IsSingle. The private filter is lazy and
 * keeps the input order. The two public methods build on it: one projects each entry to its order
 * item, the other drops entries whose order item is deleted.
 */
using System.Collections.Generic;
using System.Linq;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions
{
    public static class KitchenBlockItemModelExtensions
    {
        private static IEnumerable<IKitchenBlockOrderItemModel> GetSeparateBlockItems(
            this IEnumerable<IKitchenBlockItemModel> blockItems)
        {
            foreach (var item in blockItems)
            {
                // These three kinds are cast to IKitchenBlockOrderItemModel. Other kinds are
                // skipped, except compound components that are single.
                if (item is IKitchenBlockProductModel || item is IKitchenBlockIndependentModifierModel || item is IKitchenBlockCompoundModel)
                {
                    yield return (IKitchenBlockOrderItemModel)item;
                }

                if (item is IKitchenBlockCompoundComponentModel componentItem && componentItem.IsSingle)
                {
                    yield return componentItem;
                }
            }
        }

        public static IEnumerable<IKitchenOrderItemModel> GetSeparateOrderItems(
            this IEnumerable<IKitchenBlockItemModel> blockItems)
        {
            return blockItems.GetSeparateBlockItems().Select(item => item.OrderItem);
        }

        public static IEnumerable<IKitchenBlockOrderItemModel> GetFocusableBlockItems(
            this IEnumerable<IKitchenBlockItemModel> blockItems)
        {
            return blockItems.GetSeparateBlockItems().Where(item => !item.OrderItem.Deleted);
        }
    }
}
