/*
 * Root contract for every node in the order tree: an entity with a Guid id and a tree item of
 * IOrderItemModel that can be cancelled and disposed. It carries names, position, capability
 * flags, price update hooks, deletion and selection state and flags for time-paid services.
 */
using System;
using System.Reactive.Disposables;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IOrderItemModel : Brarovo.Framework.Data.IEntity, Brarovo.Framework.Data.IWithId<Guid>, ITreeItem<IOrderItemModel>, ICancelable, IDisposable
    {
        string Name { get; }
        string LocalizedName { get; }
        int Position { get; }
        bool IsTimePayService { get; }
        bool IsWriteOffAvailable { get; }
        void UpdatePredefinedPriceIfNeed();
        void UpdateSalePrice(Brarovo.CashServer.Services.Data.PriceList.IOrderPrices orderPrices = null);
        /// <summary>
        /// Takes a nullable Guid, so null is accepted as well as an id.
        /// </summary>
        void SetPriceListDocumentId(Guid? priceListDocumentId);
        /// <summary>
        /// Deleted has only a getter, so SetDeleted is the member here that marks an item deleted.
        /// </summary>
        void SetDeleted();
        bool CanAddOne { get; }
        bool CanRemoveOne { get; }
        bool CanCopyOne { get; }
        bool CanChangeAmount { get; }
        bool CanDelete { get; }
        bool Deleted { get; }
        /// <summary>
        /// Order is settable, so an item can be attached to an order model after it is created.
        /// </summary>
        IOrderModel Order { get; set; }
        bool InMultipleSelection { get; set; }
        bool Selected { get; }
        bool CanStartTimePayService { get; }
        bool CanStopTimePayService { get; }
        bool CanChangeTimePayServiceTimeLimit { get; }
    }
}
