/*
 * Guest node in the order tree, wrapping a service-side base guest, with three observable product
 * lists, a settable name and a current-guest flag.
 */
using System;
using System.Reactive.Disposables;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IOrderItemGuestModel : IOrderItemModel, Brarovo.Framework.Data.IEntity, Brarovo.Framework.Data.IWithId<Guid>, ITreeItem<IOrderItemModel>, ICancelable, IDisposable
    {
        /// <summary>
        /// Element types widen across the three lists, from items with children to root items to
        /// any order item.
        /// </summary>
        IReadOnlyObservableCollection<IOrderItemWithChildrenModelBase> Products { get; }
        IReadOnlyObservableCollection<IOrderItemRootModel> ProductsWithCompounds { get; }
        IReadOnlyObservableCollection<IOrderItemModel> ProductsWithCompoundsAndCombos { get; }
        Brarovo.CashServer.Services.Data.IBaseOrderGuest BaseOrderGuest { get; }
        void SetName(string name);
        bool IsCurrentGuest { get; }
    }
}
