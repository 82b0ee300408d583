/*
 * Declares a mutable component of a compound item, with dish, category, source item id, modifier
 * builders and schema additions.
 */
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using System;

namespace Brarovo.CashServer.Services.EntityBuilders.Orders {
    public interface ICompoundItemComponentBuilder : ICookingDishOrderEntryBuilder, IEntityBuilder, ICompoundItemComponent {
        /// <summary>
        /// Redeclares Dish with a setter, while the inherited IDishOrderEntryBuilder.Dish is
        /// get-only.
        /// </summary>
        IProduct Dish { get; set; }
        IProductCategory Category { get; set; }
        Guid CopiedFromItemId { get; set; }
        IList<IChoiceBindingEntryBuilder> Modifiers { get; }
        IList<IModifierSchemaAddition> ModifierBindingAdditions { get; }

        ICompoundItemComponent ToCompoundItemComponent();
    }
}
