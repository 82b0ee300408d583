/*
 * The common shape for block entries that stand for one kitchen order item: a settable containing
 * block, the item, a selection flag, an amount and an animation flag. The compound and independent
 * entries build on this interface.
 */
using System;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen
{
    public interface IKitchenBlockOrderItemModel : IKitchenBlockItemModel, IDisposable
    {
        /// <summary>
        /// Settable, so an entry can be moved to another block or attached after it is created.
        /// </summary>
        IKitchenBlock ParentBlockItem { get; set; }

        IKitchenOrderItemModel OrderItem { get; }

        bool IsSelected { get; }

        /// <summary>
        /// A decimal, so fractional quantities can be shown.
        /// </summary>
        decimal Amount { get; }

        bool CookingStartedByWaiterStartAnimation { get; }
    }
}
