/*
 * Comment node for a compound item: a comment model base whose only extra member links it to the
 * compound it belongs to.
 */
using System;
using System.Reactive.Disposables;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IOrderItemCompoundCommentModel : IOrderItemCommentModelBase, IOrderItemModel, Brarovo.Framework.Data.IEntity, Brarovo.Framework.Data.IWithId<Guid>, ITreeItem<IOrderItemModel>, ICancelable, IDisposable
    {
        IOrderItemCompoundModel Compound { get; }
    }
}
