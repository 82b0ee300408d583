/*
 * Top-level order item contract that adds the root order item builder to IOrderItemModel; product,
 * compound, cooking, with-children and time-pay service items all extend it.
 */
using System;
using System.Reactive.Disposables;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IOrderItemRootModel : IOrderItemModel, Brarovo.Framework.Data.IEntity, Brarovo.Framework.Data.IWithId<Guid>, ITreeItem<IOrderItemModel>, ICancelable, IDisposable
    {
        Brarovo.CashServer.Services.EntityBuilders.Orders.IRootOrderItemBuilder BaseOrderItem { get; }
    }
}
