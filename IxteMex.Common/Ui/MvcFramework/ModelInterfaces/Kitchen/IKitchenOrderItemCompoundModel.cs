/*
 * Describes a compound kitchen order item made of a primary and a secondary component, plus
 * modifiers common to both and a modifier schema name. It extends the cooking-model contract, so
 * it also has a status, timing and action-log display.
 */
using System;
using System.Collections.Generic;

using Brarovo.CashServer.Services;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen
{
    public interface IKitchenOrderItemCompoundModel : IKitchenOrderItemCookingModel, IKitchenOrderItemModel, ICookingUnit, IDisposable, IActionLogDisplayable
    {
        string ModifierSchemaName { get; }

        /// <summary>
        /// Modifiers that belong to the compound as a whole, separate from the Modifiers on each
        /// component.
        /// </summary>
        IEnumerable<IKitchenOrderItemModifierModel> CommonModifiers { get; }

        IKitchenOrderItemCompoundComponentModel PrimaryComponent { get; }

        IKitchenOrderItemCompoundComponentModel SecondaryComponent { get; }
    }
}
