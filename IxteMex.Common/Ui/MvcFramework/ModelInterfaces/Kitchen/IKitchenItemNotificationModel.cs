/*
 * Describes one item-change notification: the changed item, flags for product, modifier, comment
 * and added, the previous status name and a combined dish-and-modifiers text.
 */
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen
{
    public interface IKitchenItemNotificationModel
    {
        IKitchenOrderItemModel UpdatedItem { get; }

        bool IsProduct { get; }

        bool IsModifier { get; }

        bool IsComment { get; }

        bool IsAdded { get; }

        /// <summary>
        /// Kept as text, so the previous status can be shown after the item itself has moved on to
        /// its new status.
        /// </summary>
        string OldStatusName { get; }

        string DishWithModifiersString { get; }
    }
}
