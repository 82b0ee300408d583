using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services.EntityBuilders.Orders {
    /// <summary>
    /// This class holds 2 compound item components and describes a dish, whose parts are cooked
    /// in 2 different locations. It holds common modifier,
    /// that are applyed to both of the components. Also, this class holds modifiers, that are
    /// common to both of the components, but are fixed in the modification schema in each
    /// of the components. It's not impossible for these modifiers to have different Amount
    /// parameters and fixedVat, but that's hardly ever the case. Also, common fixed modifiers are always
    /// not splittable. Grouping of the fixed common modifiers seems to be
    /// pretty odd, though it's possible (without any problems with common modifiers accounting).
    /// Such group modifiers are always in a fixed group and are always fixed in other modifiers
    /// of the group, that are splitted to each component. Splittable fixed modifiers, on the contrary,
    /// only exist within a compound order item component, and must not be added to common ones.
    /// To find out if such modifier is group or simple, there we have to check, whether its modifier
    /// group is in <see cref="IProductOrderItem.FixedGroupModifiers"/> list or not.
    /// </summary>
    public interface ICompoundOrderItemBuilder : ICookingOrderItemBuilder, ICompoundOrderItem {
        /// <summary>
        /// Read-only schema; the fixed lists below are judged against it.
        /// </summary>
        IModifierSchema ModifierSchema { get; }
        ICompoundItemComponentBuilder PrimaryComponent { get; set; }
        ICompoundItemComponentBuilder SecondaryComponent { get; set; }
        /// <summary>
        /// Modifiers applied to both components at once.
        /// </summary>
        IList<IChoiceBindingEntryBuilder> CommonModifiers { get; }
        /// <summary>
        /// Splittable fixed modifiers are kept per component, apart from the common fixed lists
        /// below.
        /// </summary>
        IList<IFixedSimpleChoiceBinding> FixedSplittableSimpleModifiers { get; }
        IList<IFixedGroupChoiceBinding> FixedSplittableGroupModifiers { get; }
        IList<IFixedSimpleChoiceBinding> FixedCommonSimpleModifiers { get; }
        IList<IFixedGroupChoiceBinding> FixedCommonGroupModifiers { get; }

        ICompoundOrderItem ToCompoundOrderItem();

        /// <summary>
        /// Overwrites this builder's values from an existing compound item.
        /// </summary>
        void Update(ICompoundOrderItem compoundOrderItem);
    }
}
