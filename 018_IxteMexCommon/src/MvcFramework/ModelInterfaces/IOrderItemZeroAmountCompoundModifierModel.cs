/*
 * A zero-amount modifier tied to a whole compound. Like the counted compound modifier, it exposes
 * an IsSplittable flag.
 */
using IxteMex.Common.Core.Collections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface IOrderItemZeroAmountCompoundModifierModel
        : IOrderItemZeroAmountModifierModelBase
        , IOrderItemCompoundModifierViewModel
        , ITreeItem<IOrderItemModel>
    {
        IOrderItemCompoundModel Parent { get; }

        bool IsSplittable { get; }
    }
}
