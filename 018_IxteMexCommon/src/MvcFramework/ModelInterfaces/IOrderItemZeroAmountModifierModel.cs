using IxteMex.Common.Core.Collections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    /// <summary>
    /// Zero-amount modifier under a product line.
    /// </summary>
    public interface IOrderItemZeroAmountModifierModel
        : IOrderItemZeroAmountModifierModelBase
        , IOrderItemCompoundModifierViewModel
        , ITreeItem<IOrderItemModel>
    {
        /// <summary>
        /// Оболочка для группы модификаторов GroupModifierProductGroup, заполняется модификаторами проданных блюд, которые являются допустимыми модификаторами GroupModifierProductGroup.
        /// </summary>
        IOrderItemGroupModifierModel GroupModifier { get; }

        /// <summary>
        /// The product line that owns this modifier.
        /// </summary>
        IOrderItemProductModel Parent { get; }
    }
}
