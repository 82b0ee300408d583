/*
 * Common base for comment nodes in the order tree, tied to a cooking order item builder and a
 * parent, with comment text and state.
 */
using System;
using System.Reactive.Disposables;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IOrderItemCommentModelBase : IOrderItemModel, Brarovo.Framework.Data.IEntity, Brarovo.Framework.Data.IWithId<Guid>, ITreeItem<IOrderItemModel>, ICancelable, IDisposable
    {
        Brarovo.CashServer.Services.EntityBuilders.Orders.ICookingOrderItemBuilder CookingOrderItem { get; }
        IOrderItemModel Parent { get; }
        /// <summary>
        /// Comment and State have no setters, so Update is the only member here that takes new
        /// comment data.
        /// </summary>
        void Update(Brarovo.CashServer.Services.Data.IProductOrderItemComment comment);
        string Comment { get; }
        Brarovo.CashServer.Services.Data.OrderProductState State { get; }
    }
}
