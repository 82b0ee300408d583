using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using IxteMex.Common.Core.Collections;
using IxteMex.Common.MVCFramework.ModelInterfaces.DocumentsCirculation;
using Brarovo.Framework.Common;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    /// <summary>
    /// Keeps opened orders, closed orders and documents for the terminal, each as a full collection
    /// beside a narrower "current" or "visible" view.
    /// </summary>
    public interface IAllOrdersModel
    {
        IReadOnlyObservableCollection<IClosedOrderInfoModel> CurrentClosedOrders { get; }
        /// <summary>
        /// Each event pairs a Guid with the new cooking state of one product in an order.
        /// </summary>
        IObservable<EventArgs<Guid, OrderProductState>> CookingItemStateChanges { get; }
        /// <summary>
        /// Fires with the info model of an opened order as it leaves the opened orders.
        /// </summary>
        IObservable<Orders.IOpenedOrderInfoModel> RemovingFromOpenedOrders { get; }
        IReadOnlyObservableCollection<IClosedOrderInfoModel> ClosedOrders { get; }

        /// <summary>
        /// Отображать ли гостей при создании нового заказа.
        /// </summary>
        bool NeedDisplayGuests(IBaseOrder baseOrder);

        /// <summary>
        /// Closed orders are looked up by Guid id; the Current variant checks only the current
        /// closed set.
        /// </summary>
        bool ClosedOrdersContainsId(Guid id);
        IClosedOrderInfoModel GetClosedOrderById(Guid id);
        bool CurrentClosedOrdersContainsId(Guid id);

        /// <summary>
        /// OpenedOrders holds every opened order the model tracks, and CurrentOpenedOrders a
        /// narrower set drawn from it.
        /// </summary>
        IReadOnlyObservableCollection<Orders.IOpenedOrderInfoModel> OpenedOrders { get; }
        IReadOnlyObservableCollection<Orders.IOpenedOrderInfoModel> CurrentOpenedOrders { get; }

        /// <summary>
        /// Видимые текущему пользователю заказы. При интеграции с онлайн-заказом из таких заказов исключаются
        /// заказы, если с момента их появления не прошло установленное в скафандре количество секунд.
        /// Если параметр "Продолжительность кэширования ВПО, секунд" = 0, то фильтрация не используется.
        /// </summary>
        IReadOnlyObservableCollection<Orders.IOpenedOrderInfoModel> CurrentUserVisibleOrders { get; }

        /// <summary>
        /// Возвращает одноразовый объект для работы с заказом.
        /// </summary>
        IOrderModel GetOrderDisposable(IBaseOrderEntity baseOrder);

        /// <summary>
        /// Заказы, для которых новый заказ с номенклатурой текущего заказа требуется создать
        /// и для которых требуется провести последующие действия с новым заказом, в зависимости от конфигурации MenuItem.
        /// </summary>
        HashSet<Guid> NeedActionOnNewOrder { get; }

        bool HaveCurrentClosedOrders { get; }

        /// <summary>
        /// Можно ли для выбранного ресторанного раздела создавать новые заказы в зале
        /// В случае если можно создать заказ той же номенклатуры нажатием плитки, то такой заказ создавать нельзя
        /// потому, что мы после попытки не выбрать заказ (например, при посылке заказа через принтер) не даем пользователю возможности создать нужный ему заказ другого типа
        /// </summary>
        bool CanCreateNewOrder { get; }

        /// <summary>
        /// The order selected on screen; it may be null when nothing is selected.
        /// </summary>
        Orders.IOpenedOrderInfoModel SelectedOrderInfo { get; set; }
        bool NoOrdersInProcessing { get; set; }

        /// <summary>
        /// Проверяет есть ли хотя бы один тип заказа, у которого ClientOrderPrint равен true
        /// </summary>
        bool AnyOrderTypeForRegularOrdersExists { get; }

        /// <summary>
        /// Открывает новый или возвращает существующий заказ доставки, самовывоза или в долг
        /// </summary>
        ILockHolder<IBaseOrderBuilder> GetFirstOrCreateNewFastFoodOrder(
            Func<IRestaurantSection, Maybe<IOrderType>> getOrderType,
            ILockedObjectsToken lockedObjectsToken = null);

        /// <summary>
        /// Создает новый заказ со стола
        /// </summary>
        ILockHolder<IBaseOrderEntity> CreateOrder(IWaiterModel waiter, TablesList tables, int position, int guestCount,
            IOrderType orderType, OrderIdAndNum groupOrderInfo = null, Guid? parentOrderId = default(Guid?));

        /// <summary>
        /// Создает новый банкетный заказ
        /// </summary>
        ILockHolder<IBaseOrderEntity> CreateBanquetOrder(IWaiterModel waiter, TablesList tables, int position,
            int guestCount,
            IOrderType orderType,
            OrderIdAndNum groupOrderInfo = null);

        /// <summary>
        /// Стандартное создание заказа на доставку, самовывоз или в долг
        /// </summary>
        /// <param name="orderType">Тип заказа, в который происходит сохранение заказа.</param>
        /// <param name="tabName">Имя счета.</param>
        /// <param name="waiter">Официант.</param>
        /// <param name="position">Положение заказа во вкладке.</param>
        ILockHolder<IBaseOrderBuilder> CreateDefaultFastFoodOrder(IOrderType orderType,
            string tabName = null, IWaiterModel waiter = null, int position = -1);

        /// <summary>
        /// Adds the order if its id is new, otherwise updates the existing entry, so calling it
        /// twice with one order leaves a single entry.
        /// </summary>
        Orders.IOpenedOrderInfoModel AddOrUpdateOrder(IBaseOrderEntity baseOrder);
        IClosedOrderInfoModel AddOrUpdateClosedOrder(IBaseOrderEntity baseOrder);
        /// <summary>
        /// Removal goes by Guid id, and closed orders use a separate method, so an id is removed
        /// only from the collection named.
        /// </summary>
        void RemoveOpenedOrder(Guid id);
        void RemoveClosedOrder(Guid id);
        void RemoveDocument(IDocument document);
        void NotifyCookingItemStateChanged(Orders.IOrderInfoItem product);
        bool OpenedOrdersContainsId(Guid id);
        /// <summary>
        /// Recomputes where the order sits among the opened orders after its position changed.
        /// </summary>
        void UpdatePositionAtOpenedOrders(IOrderModel order);
        Orders.IOpenedOrderInfoModel GetOpenedOrderInfoById(Guid id);
        /// <summary>
        /// The Try form is for lookups where the id may be absent.
        /// </summary>
        Orders.IOpenedOrderInfoModel TryGetOpenedOrderInfoById(Guid id);

        #region Документооборот

        IReadOnlyObservableCollection<IDocumentInfoModel> Documents { get; }

        /// <summary>
        /// Документы, видимые текущему пользователю. При интеграции с онлайн-заказом из таких документов исключаются документы, если с момента их появления не прошло установленное в скафандре количество секунд.
        /// Если параметр "Продолжительность кэширования ВПО, секунд" = 0, то фильтрация не используется.
        /// </summary>
        IReadOnlyObservableCollection<IDocumentInfoModel> CurrentUserVisibleDocuments { get; }

        /// <summary>
        /// Adds or updates a document in Documents, as AddOrUpdateOrder does for orders.
        /// </summary>
        void AddOrUpdateDocument(IDocumentEntity document);
        bool HasDocument(IDocumentEntity document);
        #endregion
    }
}
