/*
 * Mix node attached to a product item that links to its parent product, carries a state and is
 * refreshed through Update with a deleted flag.
 */
using System;
using System.Reactive.Disposables;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IOrderItemMixModel : IOrderItemModel, Brarovo.Framework.Data.IEntity, Brarovo.Framework.Data.IWithId<Guid>, ITreeItem<IOrderItemModel>, ICancelable, IDisposable, IPrintedOrderItem
    {
        IOrderItemProductModel ParentProduct { get; }
        void Update(bool deleted);
        Brarovo.CashServer.Services.Data.OrderProductState State { get; }
    }
}
