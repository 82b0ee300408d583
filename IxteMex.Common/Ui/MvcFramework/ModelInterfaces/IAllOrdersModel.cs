using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DocumentsCirculation;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    [UsedImplicitly]
    public interface IAllOrdersModel
    {
        /// <summary>
        /// Emits the item id with its new cooking state, fed by NotifyCookingItemStateChanged.
        /// </summary>
        IObservable<EventArgs<Guid, OrderProductState>> CookingItemStateChanges { get; }

        /// <summary>
        /// Emits an opened order as it is removed, so subscribers can release what they hold for
        /// it.
        /// </summary>
        IObservable<IOpenedOrderInfoModel> RemovingFromOpenedOrders { get; }

        IReadOnlyObservableCollection<IClosedOrderInfoModel> ClosedOrders { get; }

        /// <summary>
        /// Decides from the order alone whether the guest count should be shown for it.
        /// </summary>
        bool NeedDisplayGuests(IBaseOrder baseOrder);

        bool ClosedOrdersContainsId(Guid id);

        IClosedOrderInfoModel GetClosedOrderById(Guid id);

        /// <summary>
        /// Checks only the current closed orders, which may be a subset of ClosedOrders.
        /// </summary>
        bool CurrentClosedOrdersContainsId(Guid id);

        IReadOnlyObservableCollection<IOpenedOrderInfoModel> OpenedOrders { get; }

        /// <summary>
        /// Subset of OpenedOrders; CurrentUserVisibleOrders narrows further to what the current
        /// user may see.
        /// </summary>
        IReadOnlyObservableCollection<IOpenedOrderInfoModel> CurrentOpenedOrders { get; }

        IReadOnlyObservableCollection<IOpenedOrderInfoModel> CurrentUserVisibleOrders { get; }

        /// <summary>
        /// The returned order model is disposable; the caller owns it and must dispose it when
        /// finished.
        /// </summary>
        IOrderModel GetOrderDisposable(IBaseOrderEntity baseOrder);

        IReadOnlyObservableCollection<IClosedOrderInfoModel> CurrentClosedOrders { get; }

        /// <summary>
        /// Возвращает заглушку или новый быстрый заказ на той секции, которая выбрана в системе
        /// на текущий момент.
        /// </summary>
        /// <param name="getOrderType">Метод, выдающий <see cref="IOrderType"/> для секции.</param>
        /// <param name="lockedObjectsToken">Токен блокировок, которыми в данный момент владеет вызывающая сторона.</param>
        /// <returns>В lock-контейнере возвращается заглушка или новый заказ.</returns>
        ILockHolder<IBaseOrderBuilder> GetFirstOrCreateNewFastFoodOrder(Func<IRestaurantSection, Maybe<IOrderType>> getOrderType, ILockedObjectsToken lockedObjectsToken = null);

        /// <summary>
        /// Создает новый или переиспользует существующий (столиковый) заказ на указанном столике.
        /// </summary>
        /// <param name="waiter">
        /// Официант-владелец заказа.
        /// </param>
        /// <param name="tables">
        /// Список столиков, к которым привязывается заказ.
        /// </param>
        /// <param name="position">
        /// Позиция нового заказа в интерфейсе. Заказы сортируются по этому полю, а потом по номеру.
        /// Чем больше позиция, тем ниже будет отображен заказ.
        /// </param>
        /// <param name="guestCount">
        /// Кол-во гостей в заказе
        /// </param>
        /// <param name="orderType">
        /// Тип создаваемого заказа.
        /// </param>
        /// <param name="parentOrderId">ID родительского заказа</param>
        /// <returns>В lock-контейнере возвращается новый или переиспользованный заказ.</returns>
        ILockHolder<IBaseOrderEntity> CreateOrder(IWaiterModel waiter, TablesList tables, int position,
            int guestCount, IOrderType orderType, OrderIdAndNum groupOrderInfo = null, Guid? parentOrderId = default);

        /// <summary>
        /// Создает новый или переиспользует существующий (столиковый) banquet заказ на указанном столике.
        /// </summary>
        /// <param name="waiter">
        /// Официант-владелец заказа.
        /// </param>
        /// <param name="tables">
        /// Список столиков, к которым привязывается заказ.
        /// </param>
        /// <param name="position">
        /// Позиция нового заказа в интерфейсе. Заказы сортируются по этому полю, а потом по номеру.
        /// Чем больше позиция, тем ниже будет отображен заказ.
        /// </param>
        /// <param name="guestCount">
        /// Кол-во гостей в заказе
        /// </param>
        /// <param name="orderType">
        /// Тип создаваемого заказа.
        /// </param>
        /// <returns>В lock-контейнере возвращается новый или переиспользованный заказ.</returns>
        ILockHolder<IBaseOrderEntity> CreateBanquetOrder(IWaiterModel waiter, TablesList tables,
            int position, int guestCount, IOrderType orderType, OrderIdAndNum groupOrderInfo = null);

        /// <summary>
        /// Создает новый или переиспользует существующий fastfood заказ на указанном столике.
        /// </summary>
        /// <param name="orderType">
        /// Тип создаваемого заказа.
        /// </param>
        /// <param name="tabName">
        /// Название заказа.
        /// </param>
        /// <param name="waiter">
        /// Официант-владелец заказа. Если null, то текущий.
        /// </param>
        /// <param name="position">
        /// Позиция нового заказа в интерфейсе. Заказы сортируются по этому полю, а потом по номеру.
        /// Чем больше позиция, тем ниже будет отображен заказ.
        /// </param>
        /// <returns>В lock-контейнере возвращается новый или переиспользованный заказ.</returns>
        ILockHolder<IBaseOrderBuilder> CreateDefaultFastFoodOrder(IOrderType orderType, string tabName = null, IWaiterModel waiter = null,
            int position = -1);

        /// <summary>
        /// Returns the info model for the order whether it was added or an existing one was
        /// updated.
        /// </summary>
        IOpenedOrderInfoModel AddOrUpdateOrder(IBaseOrderEntity baseOrder);

        IClosedOrderInfoModel AddOrUpdateClosedOrder(IBaseOrderEntity baseOrder);

        void RemoveOpenedOrder(Guid id);

        void RemoveClosedOrder(Guid id);

        void RemoveDocument(IDocument document);

        void NotifyCookingItemStateChanged(IOrderInfoItem product);

        bool OpenedOrdersContainsId(Guid id);

        /// <summary>
        /// Call after an order's position changes so the opened-order list re-sorts by position,
        /// then number.
        /// </summary>
        void UpdatePositionAtOpenedOrders(IOrderModel order);

        IOpenedOrderInfoModel GetOpenedOrderInfoById(Guid id);

        /// <summary>
        /// Unlike GetOpenedOrderInfoById, this variant is meant for lookups where the order may be
        /// absent.
        /// </summary>
        IOpenedOrderInfoModel TryGetOpenedOrderInfoById(Guid id);

        #region Documents

        IReadOnlyObservableCollection<IDocumentInfoModel> Documents { get; }

        IReadOnlyObservableCollection<IDocumentInfoModel> CurrentUserVisibleDocuments { get; }

        void AddOrUpdateDocument(IDocumentEntity document);

        bool HasDocument(IDocumentEntity document);

        #endregion

        /// <summary>
        /// Mutable set exposed directly; callers add and remove ids of new orders still awaiting an
        /// action.
        /// </summary>
        HashSet<Guid> NeedActionOnNewOrder { get; }

        bool HaveCurrentClosedOrders { get; }

        bool CanCreateNewOrder { get; }

        IOpenedOrderInfoModel SelectedOrderInfo { get; set; }

        /// <summary>
        /// Settable so callers can flag when no order is being processed.
        /// </summary>
        bool NoOrdersInProcessing { get; set; }

        bool AnyOrderTypeForRegularOrdersExists { get; }
    }
}
