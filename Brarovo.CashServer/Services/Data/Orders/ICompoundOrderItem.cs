using System.Collections.Generic;
using Brarovo.CashServer.Services.RmsEntityRazorWrappers;

namespace Brarovo.CashServer.Services.Data.Orders
{
    ///<summary>
    ///Order item for pizza order or something like that
    ///</summary>
    public interface ICompoundOrderItem: ICookingOrderItem
    {
        ///<summary>
        ///Actual modifier schema
        ///</summary>
        IModifierSchema ModifierSchema { get; }

        ///<summary>
        ///Left or single component of this order
        ///</summary>
        ICompoundItemComponent PrimaryComponent { get; }

        ///<summary>
        ///Right component of half/half order
        ///</summary>
        ICompoundItemComponent SecondaryComponent { get; }

        ///<summary>
        ///Common modifiers
        ///</summary>
        IReadOnlyList<IChoiceBindingEntry> CommonModifiers { get; }

        ///<summary>
        ///Simple splittable modifiers, fixed by very first order
        ///</summary>
        IReadOnlyList<IFixedSimpleChoiceBinding> FixedSplittableSimpleModifiers { get; }

        ///<summary>
        ///Group splittable modifiers, fixed by very first order
        ///</summary>
        IReadOnlyList<IFixedGroupChoiceBinding> FixedSplittableGroupModifiers { get; }

        ///<summary>
        ///Simple common modifiers, fixed by very first order
        ///</summary>
        IReadOnlyList<IFixedSimpleChoiceBinding> FixedCommonSimpleModifiers { get; }

        ///<summary>
        ///Group common modifiers, fixed by very first order
        ///</summary>
        IReadOnlyList<IFixedGroupChoiceBinding> FixedCommonGroupModifiers { get; }
    }
}
