/*
 * Describes one component of a compound kitchen item: an id, a primary flag, the product, its
 * modifiers, an amount and a flag for cooking started by a waiter.
 */
using System;
using System.Collections.Generic;

using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen
{
    public interface IKitchenOrderItemCompoundComponentModel
    {
        Guid Id { get; }

        /// <summary>
        /// Matches the PrimaryComponent and SecondaryComponent slots on
        /// IKitchenOrderItemCompoundModel.
        /// </summary>
        bool IsPrimary { get; }

        IProductModel Product { get; }

        IEnumerable<IKitchenOrderItemModifierModel> Modifiers { get; }

        decimal Amount { get; }

        bool СookingWasStartedByWaiter { get; }
    }
}
