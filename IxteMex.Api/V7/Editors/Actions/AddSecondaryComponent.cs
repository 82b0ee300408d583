/*
 * Adds a secondary component to a compound order item by creating a new identifier and handing
 * everything else to the predefined-id action's core logic.
 */
extern alias IxteMexApiV7;
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Data;
using IxteMexApiV7::IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V7.Editors.Actions
{
    /// <summary>
    /// Добавление компонента блюда в заказ.
    /// Если <see cref="PredefinedPrice"/> = null, будет указана стандартная цена.
    /// </summary>
    partial class AddSecondaryComponent
    {
        private static ActionResult<ICompoundItemComponentBuilder> Apply(decimal? predefinedPrice, IProduct product, IBaseOrderBuilder order, ICompoundOrderItemBuilder compoundItem, SessionContext context)
        {
            // A fresh Guid on each call gives every added component its own identifier.
            var predefinedId = Guid.NewGuid();
            // Delegating to ApplyCore lets this action share the building logic with
            // AddSecondaryComponentWithPredefinedId and return its result unchanged.
            return AddSecondaryComponentWithPredefinedId.ApplyCore(predefinedId, predefinedPrice, product, order, compoundItem, context);
        }
    }
}
