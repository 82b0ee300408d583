/*
 * A zero-amount modifier tied to a single component, returned through Parent.
 */
using IxteMex.Common.Core.Collections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface IOrderItemZeroAmountComponentModifierModel
        : IOrderItemZeroAmountModifierModelBase
        , IOrderItemCompoundModifierViewModel
        , ITreeItem<IOrderItemModel>
    {
        IOrderItemComponentModel Parent { get; }
    }
}
