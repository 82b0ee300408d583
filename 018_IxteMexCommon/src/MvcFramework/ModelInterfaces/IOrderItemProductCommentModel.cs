/*
 * A comment owned by a product. Product returns that product alongside the inherited Parent.
 */
using IxteMex.Common.Core.Collections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface IOrderItemProductCommentModel
        : IOrderItemCommentModelBase
        , ITreeItem<IOrderItemModel>
    {
        IOrderItemProductModel Product { get; }
    }
}
