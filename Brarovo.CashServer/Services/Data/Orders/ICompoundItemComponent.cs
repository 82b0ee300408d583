using System;
using System.Collections.Generic;

namespace Brarovo.CashServer.Services.Data.Orders
{
    ///<summary>
    ///Part of compound order item (left or right portion in pizza for example)
    ///</summary>
    public interface ICompoundItemComponent : ICookingDishOrderEntry
    {
        ///<summary>
        ///Cloned from
        ///</summary>
        Guid CopiedFromItemId { get; }

        ///<summary>
        ///List of all modifiers (including modifier #2 if it exists and shares all modifier positions with modifier #3)
        ///</summary>
        IReadOnlyList<IChoiceBindingEntry> Modifiers { get; }

        ///<summary>
        ///List of modifier binding additions to correctly recount prices
        ///</summary>
        IReadOnlyList<IModifierSchemaAddition> ModifierBindingAdditions { get; }
    }
}
