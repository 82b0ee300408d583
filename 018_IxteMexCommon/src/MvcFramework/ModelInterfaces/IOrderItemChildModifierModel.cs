/*
 * A leaf modifier chosen inside a group modifier. GroupModifier leads back to that group, and the
 * choice is tied to it through a fixed child binding.
 */
using IxteMex.Common.Core.Collections;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface IOrderItemChildModifierModel
        : IOrderItemLeafModifierModel
        , IOrderItemModifierModel
        , IOrderItemChildWithDishModelBase
        , ITreeItem<IOrderItemModel>
        , IHasAllergenGroups
    {
        IOrderItemGroupModifierModel GroupModifier { get; }

        IFixedChildChoiceBinding ChoiceBinding { get; }
    }
}
