/*
 * A compound-style modifier attached to a single component rather than to the whole compound.
 * Parent returns that component.
 */
using IxteMex.Common.Core.Collections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface IOrderItemComponentModifierModel
        : IOrderItemCompoundModifierModelBase
        , IOrderItemCompoundModifierViewModel
        , ITreeItem<IOrderItemModel>
        , IHasAllergenGroups
    {
        IOrderItemComponentModel Parent { get; }
    }
}
