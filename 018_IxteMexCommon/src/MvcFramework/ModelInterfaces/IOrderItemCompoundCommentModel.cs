/*
 * A comment whose owner is a compound. Compound returns that compound alongside the inherited
 * Parent.
 */
using IxteMex.Common.Core.Collections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface IOrderItemCompoundCommentModel
        : IOrderItemCommentModelBase
        , ITreeItem<IOrderItemModel>
	{
        IOrderItemCompoundModel Compound { get; }
    }
}
