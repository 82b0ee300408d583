/*
 * Keeps the cash-server UI's in-memory picture of orders and documents and creates new orders.
 * Open and closed orders sit in two sets sorted by open or close time, documents sit in a third
 * set, and filtered read-only views over these sets limit them to the current user or to
 * non-delivery orders. Update reloads everything from the order service, while the Create,
 * AddOrUpdate and Remove methods change single entries between reloads. Reactive subscriptions set
 * up in the constructor refresh discounts, time-dependent values, order-type availability and the
 * whole list, and a static dependency tracker recomputes the derived flags when the watched
 * properties change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Windows;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Data;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;
using Brarovo.Framework.Data;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DocumentsCirculation;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Localization;
using IxteMex.Model.Orders;

namespace IxteMex.Model {
  /// <summary>
  /// Owns its subjects and filtered views through AddDisposable, so they are released together with
  /// the model.
  /// </summary>
  internal sealed class AllOrdersModel : DisposableModelBase<AllOrdersModel>, IAllOrdersModel {
	
    #region dependency tracking macroses

    /// <summary>
    /// Shared by every instance: the static constructor registers the dependency rules here, and
    /// each instance starts using them at the end of its constructor.
    /// </summary>
    private static readonly DependenciesTracker<AllOrdersModel> Tracker = new DependenciesTracker<AllOrdersModel>();

    /// <summary>
    /// These paths are the roots that the CanCreateNewOrder rule combines with specific properties
    /// of group settings, the opened-order list and the session user.
    /// </summary>
    private static readonly ObjectPath.LinearPath GroupSettingsPath = ObjectPath.Create((AllOrdersModel _) => ModelFactory.GroupSettings);
    private static readonly ObjectPath.LinearPath OpenedOrderInfoPath = ObjectPath.Create((AllOrdersModel aom) => aom.CurrentOpenedOrders);
    private static readonly ObjectPath.Path SessionPath = ObjectPath.Create((AllOrdersModel _) => ModelFactory.ActiveSession).Combine(SessionModel.CurrentUserProperty);

    #endregion

    /// <summary>
    /// Read-only flag, true while the filtered closed-order view has at least one entry.
    /// </summary>
    private static readonly DependencyPropertyKey HaveCurrentClosedOrdersPropertyKey = RegisterReadOnly((AllOrdersModel o) => o.HaveCurrentClosedOrders, false);

    public static readonly DependencyProperty HaveCurrentClosedOrdersProperty = HaveCurrentClosedOrdersPropertyKey.DependencyProperty;

    /// <summary>
    /// Computed by CalculateCanCreateNewOrder and kept up to date by the tracker, not set from
    /// outside.
    /// </summary>
    private static readonly DependencyPropertyKey CanCreateNewOrderPropertyKey = RegisterReadOnly((AllOrdersModel o) => o.CanCreateNewOrder, false);

    public static readonly DependencyProperty CanCreateNewOrderProperty = CanCreateNewOrderPropertyKey.DependencyProperty;

    /// <summary>
    /// Changes are routed through SelectedOrderInfoChanged_UpdateCache, which only logs the old and
    /// new values.
    /// </summary>
    public static readonly DependencyProperty SelectedOrderInfoProperty = Register((AllOrdersModel o) => o.SelectedOrderInfo, SelectedOrderInfoChanged_UpdateCache);

    /// <summary>
    /// Plain settable flag that defaults to true; this class itself never sets it.
    /// </summary>
    public static readonly DependencyProperty NoOrdersInProcessingProperty = Register((AllOrdersModel o) => o.NoOrdersInProcessing, true);

    /// <summary>
    /// Set in the constructor and again on every order-type change, through the private setter that
    /// uses the key.
    /// </summary>
    private static readonly DependencyPropertyKey AnyOrderTypeForRegularOrdersExistsPropertyKey = RegisterReadOnly((AllOrdersModel o) => o.AnyOrderTypeForRegularOrdersExists, false);

    public static readonly DependencyProperty AnyOrderTypeForRegularOrdersExistsProperty = AnyOrderTypeForRegularOrdersExistsPropertyKey.DependencyProperty;

	static AllOrdersModel() {
      // Recomputed when the CurrentClosedOrders view changes.
      Tracker.AddDependency(HaveCurrentClosedOrdersPropertyKey, o => o.CurrentClosedOrders.Count > 0,
        ObjectPath.Create((AllOrdersModel aom) => aom.CurrentClosedOrders));

      // Recomputed when the routine, default table or tab mode changes, when the session user
      // changes, or when the tables, waiter, tab name, fast-food flag or not-deleted-products flag
      // of any current opened order changes.
      Tracker.AddDependency(CanCreateNewOrderPropertyKey, aom => aom.CalculateCanCreateNewOrder(),
        GroupSettingsPath.Combine(GroupSettingsModel.RoutineProperty),
        GroupSettingsPath.Combine(GroupSettingsModel.DefaultTableProperty),
        GroupSettingsPath.Combine(GroupSettingsModel.IsTabModeProperty),
        SessionPath,
        OpenedOrderInfoPath.Combine<IOpenedOrderInfoModel>(o => o.Tables),
        OpenedOrderInfoPath.Combine(OpenedOrderInfoModel.WaiterProperty),
        OpenedOrderInfoPath.Combine(OpenedOrderInfoModel.TabNameProperty),
        OpenedOrderInfoPath.Combine(OpenedOrderInfoModel.IsFastFoodOrderProperty),
        OpenedOrderInfoPath.Combine(OpenedOrderInfoModel.HaveNotDeletedProductsProperty));
    }

    /// <summary>
    /// Counts only the current opened orders that pass FastFoodOpenedOrdersFilter.
    /// </summary>
    private bool CalculateCanCreateNewOrder() {
      var openedOrdersWithoutDeleted = CurrentOpenedOrders.Where(orderInfo => orderInfo.FastFoodOpenedOrdersFilter()).ToList();

      // The configured limit is raised to at least 1. With NewOrderMaxCount 0 and one counted
      // order, 1 >= max(0,1) gives false; with a limit of 3 and two orders, creation is allowed
      // only if both orders still have products that are not deleted.
      if(openedOrdersWithoutDeleted.Count >= Math.Max(Services.Config.CashServerConfig.NewOrderMaxCount, 1))
        return false;

      return openedOrdersWithoutDeleted.All(o => o.HaveNotDeletedProducts);
    }

    /// <summary>
    /// Проверяет на наличие уже созданного, но ещё не сохранённого заказа.
    /// Т.к. при создании нового заказа котоме не было выбрано не одного блюда заказ не сохранятся, при повторном нажатии 
    /// на кнопку новый заказ мы проверяем на наличие уже созданного заказа.
    /// Если есть такой заказ, то переход к продолжению его создания.
    /// </summary>
    /// <returns>Заказ, для создания которого ещё небыли выбраны блюда</returns>
    public ILockHolder<IBaseOrderBuilder> GetFirstOrCreateNewFastFoodOrder(Func<IRestaurantSection, Maybe<IOrderType>> getOrderType, ILockedObjectsToken lockedObjectsToken = null) {
      // Uses the same fast-food filter as CalculateCanCreateNewOrder, so it looks at the same
      // orders that the button's enabled state was based on.
      if(getOrderType == null) throw new ArgumentNullException("getOrderType");
      var openedOrdersWithoutDeleted = CurrentOpenedOrders.Where(orderInfo => orderInfo.FastFoodOpenedOrdersFilter()).ToList();

      //MTS-UI: прикрепление создаваемого заказа к официанту, поскольку блюда добавляются к уже созданному заказу
      IOpenedOrderInfoModel orderInfo;
      // In delivery routine or tab mode, MaxBy on the boolean key keeps the orders of the current
      // user when any exist, otherwise all of them, and the last of those is taken. Elsewhere the
      // first filtered order is taken.
      if(ModelFactory.GroupSettings.Routine == CashServerRoutine.Delivery || ModelFactory.GroupSettings.IsTabMode)
        orderInfo = openedOrdersWithoutDeleted.Any() ? openedOrdersWithoutDeleted.MaxBy(order => order.Waiter.User == CurrentUser).Last() : null;
      else
        orderInfo = openedOrdersWithoutDeleted.FirstOrDefault();

      if(orderInfo != null) {
        // If the entity is no longer in the front cache, a brand-new order is created instead.
        var order = Services.FrontEntities.TryGet<IBaseOrderEntity>(orderInfo.Id);
        if(order == null) return CreateNewFastFoodOrder(getOrderType);      

        // With a token supplied, the lock is first requested under that token so that an order the
        // caller already holds can be reused. If that fails, a separate fresh lock is tried.
        if(lockedObjectsToken != null) {
          var orderBuilderLock = order.GetLockSilent(lockedObjectsToken);
          if(orderBuilderLock.IsSuccessLock)
            return orderBuilderLock.WrapWith(orderBuilderLock.Target.Builder);
        }

        // If neither lock succeeds, control falls through and a new order is created rather than
        // reusing a locked one.
        var newLock = order.GetNewLockSilent();
        if(newLock.IsSuccessLock)
          return newLock.WrapWith(newLock.Target.Builder);
      }

      return CreateNewFastFoodOrder(getOrderType);
    }

    private ILockHolder<IBaseOrderBuilder> CreateNewFastFoodOrder(Func<IRestaurantSection, Maybe<IOrderType>> getOrderType) {
      // The caller picks the order type for the fast-food section. An empty result aborts with
      // SilentBrarovoException instead of returning a failed lock.
      var orderTypeMaybe = getOrderType(Services.Orders.TryGetFastFoodSection());
      if(orderTypeMaybe.IsEmpty) throw new SilentBrarovoException();

      // Passing null as the tab name means no tab name is assigned to the new order.
      var lockedOrderBuilder = CreateDefaultFastFoodOrder(orderTypeMaybe.GetValueOrDefault(), null);
      return lockedOrderBuilder;
    }   

    #region Properties

    public IReadOnlyObservableCollection<IOpenedOrderInfoModel> OpenedOrders {
      get { return openedOrderInfos.ReadOnlyView; }
    }

    /// <summary>
    /// The backing store for OpenedOrders and the source of every opened-order view below, sorted
    /// by open time.
    /// </summary>
    private readonly SortedEntityObservableSet<IOpenedOrderInfoModel> openedOrderInfos;

    /// <summary>
    /// The opened orders that pass IsCurrentOpenedOrder.
    /// </summary>
    public IReadOnlyObservableCollection<IOpenedOrderInfoModel> CurrentOpenedOrders { get; }

    /// <summary>
    /// A subset of CurrentOpenedOrders, so a visible order is always also a current one.
    /// </summary>
    public IReadOnlyObservableCollection<IOpenedOrderInfoModel> CurrentUserVisibleOrders { get; }

    public IReadOnlyObservableCollection<IClosedOrderInfoModel> ClosedOrders {
      get { return closedOrders.ReadOnlyView; }
    }

    /// <summary>
    /// The backing store for ClosedOrders, sorted by close time.
    /// </summary>
    private readonly SortedEntityObservableSet<IClosedOrderInfoModel> closedOrders;

    public IReadOnlyObservableCollection<IClosedOrderInfoModel> CurrentClosedOrders { get; }

    public IObservable<IOpenedOrderInfoModel> RemovingFromOpenedOrders {
      get { return removingFromOpenedOrders; }
    }

    /// <summary>
    /// Fired just before an opened order leaves openedOrderInfos, both on single removal and during
    /// a bulk Update.
    /// </summary>
    private readonly ISubject<IOpenedOrderInfoModel> removingFromOpenedOrders;

    public IObservable<EventArgs<Guid, OrderProductState>> CookingItemStateChanges {
      get { return cookingItemStateChanges; }
    }

    /// <summary>
    /// Pushed by NotifyCookingItemStateChanged with the item id and its new state.
    /// </summary>
    private readonly ISubject<EventArgs<Guid, OrderProductState>> cookingItemStateChanges;

    public IReadOnlyObservableCollection<IDocumentInfoModel> Documents {
      get { return documents.ReadOnlyView; }
    }

    /// <summary>
    /// Not sorted, unlike the order sets. Entries are replaced rather than changed in place.
    /// </summary>
    private readonly EntityObservableSet<IDocumentInfoModel> documents;

    public IReadOnlyObservableCollection<IDocumentInfoModel> CurrentUserVisibleDocuments { get; }

    #endregion

    /// <summary>
    /// Ids of newly created orders, added by CreateOrder and CreateDefaultFastFoodOrder but not by
    /// CreateBanquetOrder; this class never removes entries.
    /// </summary>
    public HashSet<Guid> NeedActionOnNewOrder { get; }

    public AllOrdersModel() {
      NeedActionOnNewOrder = new HashSet<Guid>();

      removingFromOpenedOrders = AddDisposable(new Subject<IOpenedOrderInfoModel>());

      cookingItemStateChanges = AddDisposable(new Subject<EventArgs<Guid, OrderProductState>>());

      // Orders are compared by the difference in open time, truncated to whole milliseconds, so
      // earlier orders come first.
      openedOrderInfos = new SortedEntityObservableSet<IOpenedOrderInfoModel>((x, y) => (int)(x.OpenTime - y.OpenTime).TotalMilliseconds);

      // Re-filtered when Waiter or ReserveId changes, the properties that IsCurrentOpenedOrder
      // reads besides the delivery flag.
      CurrentOpenedOrders = AddDisposable(ReadOnlyFilterCollection<IOpenedOrderInfoModel>.Create(openedOrderInfos, IsCurrentOpenedOrder,
        OpenedOrderInfoModel.WaiterProperty, OpenedOrderInfoModel.ReserveIdProperty));

      closedOrders = new SortedEntityObservableSet<IClosedOrderInfoModel>((x, y) => (int)(x.CloseTime - y.CloseTime).TotalMilliseconds);

      // Re-filtered whenever the session's last user changes, since CanCurrentUserOpenOrder
      // depends on the current user, and also when an order's IsBill flag changes.
      CurrentUserVisibleOrders = AddDisposable(ReadOnlyFilterCollection<IOpenedOrderInfoModel>.Create(CurrentOpenedOrders, CanCurrentUserOpenOrder,
        ModelFactory.ActiveSession.LastUserChanged.Select(_ => Unit.Default),
        OpenedOrderInfoModel.IsBillProperty));

      // Hides delivery orders. No re-filter triggers are given, so only the delivery flag decides.
      CurrentClosedOrders = AddDisposable(ReadOnlyFilterCollection<IClosedOrderInfoModel>.Create(closedOrders, IsCurrentClosedOrder));

      documents = new EntityObservableSet<IDocumentInfoModel>();

      // Re-filtered when the session user changes, because document permissions are checked per
      // user.
      CurrentUserVisibleDocuments = AddDisposable(ReadOnlyFilterCollection<IDocumentInfoModel>.Create(documents, CanCurrentUserViewDocument,
        ModelFactory.ActiveSession.LastUserChanged.Select(_ => Unit.Default)));

      // Запускаем периодическое обновление расчёта скидок и итоговых сумм в открытых заказах
      AddDisposable(ModelFactory.DiscountsNotifier.DiscountSettingsOrPeriodChanged
        .Merge(Services.PriceList.ChangesOnDispatcherThread.Select(_ => Unit.Default))
        .Where(_ => !IsDisposed)
        .Subscribe(_ => openedOrderInfos.ForEach(o => o.UpdateDiscountsAndTotalSum())));

      // Подписываемся на события о том, что накопительные скидки посчитаны после какого-либо ответа от плагина
      AddDisposable(Services.BraratroCard51DiscountsCaching.LoyaltyChanges.ObserveOn(UiDispatcher.DispatcherScheduler)
        .Where(_ => !IsDisposed)
        .Subscribe(o => OnOrderLoyaltyChanged(o.First)));

      // Устанавливаем значение свойства AnyOrderTypeForRegularOrdersExists после обновления типов заказа.
      AnyOrderTypeForRegularOrdersExists = Services.ServerEntities.GetAllNotDeleted<IOrderType>().Any(
        ot => !ServiceFactory.Instance.Config.Group.Current.ExcludedOrderTypes.Contains(ot) &&
              ot.OrderServiceType == OrderServiceTypes.Common);

      // Uses the same rule as the initial value above: some not-deleted order type of the common
      // service type that the current group does not exclude.
      AddDisposable(UiServerEntityChanged<IOrderType>.UiDispatcherObservable
        .Where(_ => !IsDisposed)
        .Subscribe(_ => AnyOrderTypeForRegularOrdersExists = Services.ServerEntities.GetAllNotDeleted<IOrderType>(
        ot => !ServiceFactory.Instance.Config.Group.Current.ExcludedOrderTypes.Contains(ot) &&
              ot.OrderServiceType == OrderServiceTypes.Common).Any()));

      //Обновляем заказы при изменении ТабМод
      AddDisposable(UiServerEntityChanged<IGroup>.UiDispatcherObservable
        .Where(_ => !IsDisposed)
        .Select(_ => Services.Config.Group.Current.IsTabMode)
        .DistinctUntilChanged()
        .Subscribe(_ => Update()));

      // Each minute tick passes the current time to every opened order, not only to the filtered
      // views.
      AddDisposable(ModelFactoryBase.Instance.CurrentTime.MinuteNotifications
        .Subscribe(now => openedOrderInfos.ForEach(o => o.UpdateTimeDependentProperties(now))));

      // Started last, because the dependency rules read CurrentOpenedOrders and
      // CurrentClosedOrders, which must already exist.
      StartTracking(Tracker);
    }

    /// <summary>
    /// Closed orders count as current unless they are delivery orders.
    /// </summary>
    private static bool IsCurrentClosedOrder(IClosedOrderInfoModel order) {
      return !order.IsDeliveryOrder;
    }

    /// <summary>
    /// A reserved order, with a non-empty ReserveId, counts only once it has a real waiter,
    /// whatever its delivery flag. Other orders count unless they are delivery orders.
    /// </summary>
    private static bool IsCurrentOpenedOrder(IOpenedOrderInfoModel order) {
      if(order.ReserveId != Guid.Empty) {
        return order.Waiter != ModelFactory.NullWaiter;
      }

      return !order.IsDeliveryOrder;
    }

    /// <summary>
    /// With no current user nothing is visible. Otherwise the user needs either the view permission
    /// or the delete permission for the document's type.
    /// </summary>
    private static bool CanCurrentUserViewDocument(IDocumentInfoModel document) {
      if(CurrentUser == null) {
        return false;
      }

      var documentService = Services.Documents;
      var viewPermission = documentService.GetPermissionFor(document.Document.DocumentType, DocumentAction.View);
      var removePermission = documentService.GetPermissionFor(document.Document.DocumentType, DocumentAction.Delete);

      return CurrentUser.AllowedAny(viewPermission, removePermission);
    }

    /// <summary>
    /// With no user the result is false. Because &amp;&amp; binds tighter than ||, any one of these
    /// grants access: edit rights, a section that lets waiters open others' orders, the same waiter
    /// team, fast-food routine, a fast-food order, or payment-auth permission on a bill.
    /// </summary>
    private static bool CanCurrentUserOpenOrder(IOpenedOrderInfoModel order) => CurrentUser != null && (
      (Services.Orders.HasEditPermissions(order.BaseOrder, CurrentUser) ||
        order.Section.RestaurantSection.WaiterCanOpenOthersOrders ||
        WaiterTeamHelper.IsSameWaiterTeam(CurrentUserWaiterTeam, order.Waiter.User)) ||
        Routine == CashServerRoutine.FastFood || order.IsFastFoodOrder ||
        CurrentUser.Allowed(Permission.CAN_AUTH_PAYMENT) && order.IsBill);

    private void OnSelectedOrderInfoChanged(DpChangedEventArgs<IOpenedOrderInfoModel> e) {
      Log.DebugFormat("Selected order changed from: [{0}] to: [{1}]", e.OldValue, e.NewValue);
    }

    /// <summary>
    /// Loyalty changes can arrive for orders this model does not hold; TryGetById returns null then
    /// and nothing is updated.
    /// </summary>
    private void OnOrderLoyaltyChanged(Guid orderId) {
      openedOrderInfos.TryGetById(orderId)?.UpdateDiscountsAndTotalSum();
    }

    /// <summary>
    /// Создает и сохраняет в БД заказ.
    /// </summary>
    /// <param name="waiter">Официант для которого создается заказ</param>
    /// <param name="tables">Столики</param>
    /// <param name="position">На какую позицию установить заказ в моделе IAllOrdersModel?</param>
    /// <param name="guestCount">Число гостей</param>
    /// <param name="orderType">Тип заказа</param>
    /// <param name="groupOrderInfo">Информация о заказе групповой сделки (BraratroCard v5.1)</param>
    /// <param name="parentOrderId">Идентификатор заказа - родителя для связанных друг с другом заказов</param>
    public ILockHolder<IBaseOrderEntity> CreateOrder(IWaiterModel waiter, TablesList tables, int position, 
      int guestCount, IOrderType orderType, OrderIdAndNum groupOrderInfo = null, Guid? parentOrderId = null) {
      // The null waiter is rejected here but accepted by CreateBanquetOrder, which has no such
      // check.
      if(waiter == ModelFactory.NullWaiter)
        throw new ArgumentException("Waiter cannot be NullWaiter. Use CreateBanquetOrder to create orders without waiter.", "waiter");

      // On a failed lock the failed holder is returned and nothing is added to the model.
      var lockedOrder = CreateOrderInternal(waiter, tables, position, guestCount, orderType, groupOrderInfo, parentOrderId);
      if(!lockedOrder.IsSuccessLock)
        return lockedOrder;

      // Added directly, without the delivery check in AddOrder.
      openedOrderInfos.Add(new OpenedOrderInfoModel(lockedOrder.Target));
      // Marks the order as needing follow-up after creation.
      NeedActionOnNewOrder.Add(lockedOrder.Target.Id);
      return lockedOrder;
    }

    /// <summary>
    /// Создаёт и сохраняет в БД банкетный заказ.
    /// </summary>
    /// <param name="waiter">Официант для которого создается заказ</param>
    /// <param name="tables">Столики</param>
    /// <param name="position">На какую позицию установить заказ в моделе IAllOrdersModel?</param>
    /// <param name="guestCount">Число гостей</param>
    /// <param name="orderType">Тип заказа</param>
    /// <param name="groupOrderInfo">Информация о заказе групповой сделки (BraratroCard v5.1)</param>
    public ILockHolder<IBaseOrderEntity> CreateBanquetOrder(IWaiterModel waiter, TablesList tables, int position, int guestCount,
      IOrderType orderType, OrderIdAndNum groupOrderInfo = null) {
      // Same as CreateOrder but without the null-waiter check and without marking the order in
      // NeedActionOnNewOrder.
      var lockedOrder = CreateOrderInternal(waiter, tables, position, guestCount, orderType, groupOrderInfo);
      if(!lockedOrder.IsSuccessLock) return lockedOrder;

      openedOrderInfos.Add(new OpenedOrderInfoModel(lockedOrder.Target));
      return lockedOrder;
    }

    /// <summary>
    /// Создает и сохраняет в БД экспресс-заказ.
    /// </summary>
    /// <param name="orderType">Тип заказа</param>
    /// <param name="tabName">Название экспресс-заказа</param>
    /// <param name="waiter">Официант для которого создается заказ</param>
    /// <param name="position">На какую позицию установить заказ в моделе IAllOrdersModel?</param>
    public ILockHolder<IBaseOrderBuilder> CreateDefaultFastFoodOrder(IOrderType orderType, string tabName = null, IWaiterModel waiter = null, int position = -1) {
      // The waiter's user is preferred. Without a waiter, the session user is used, and with
      // neither the call aborts silently.
      IUser user = waiter?.User ?? CurrentUser;

      if(user == null) throw new SilentBrarovoException();

      // A failed lock is turned into a failed builder lock, so the caller receives a lock holder
      // rather than an exception.
      var lockedOrderBuilder = Services.Orders.GetNewOrder(user, orderType, CashServerRoutine.FastFood);
      if(!lockedOrderBuilder.IsSuccessLock) return LockableExtensions.GetFailedLock<IBaseOrderBuilder>();
      // -1 means the builder's own position is left unchanged.
      if(position != -1) lockedOrderBuilder.Target.PositionInWaiterOrders = position;
      // Every fast-food order starts with one guest whose name is empty.
      Services.Orders.AddGuest(lockedOrderBuilder.Target, "");

      if(tabName != null) {
        // A null tabName leaves the tab name unset. A blank one becomes the localized order-number
        // text, such as the number of the new order, and any other text is used as given.
        lockedOrderBuilder.Target.TabName = tabName.IsNullOrWhiteSpace() ?
          string.Format(IxteMex.Localization.Resources.ReportLocalResources.OrderNumberFormat, lockedOrderBuilder.Target.Number) : tabName;
      }

      // Saved under the objects already locked by the builder before it is registered in the
      // model, so the model holds only stored orders.
      var order = lockedOrderBuilder.Target.ToBaseOrder();
      order.Save(lockedOrderBuilder.LockedObjects);

      AddOrder(order);
      NeedActionOnNewOrder.Add(order.Id);
      // The caller receives the builder lock and is responsible for releasing it.
      return lockedOrderBuilder;
    }

    /// <summary>
    /// Rejects a null waiter or a null table list, then delegates creation and locking to the
    /// waiter model.
    /// </summary>
    private static ILockHolder<IBaseOrderEntity> CreateOrderInternal(IWaiterModel waiter, TablesList tables, int position, 
      int guestCount, IOrderType orderType, OrderIdAndNum groupOrderInfo = null, Guid? parentOrderId = null) {
      if(waiter == null)
        throw new ArgumentNullException("waiter");

      if(tables == null)
        throw new ArgumentNullException("tables");

      return waiter.CreateCashServerOrder(tables, position, guestCount, orderType, groupOrderInfo, parentOrderId);
    }

    /// <summary>
    /// Очищает все заказы и заново наполняет их данными из БД.
    /// </summary>
    internal void Update() {
      // Takes not-deleted, tracked, non-delivery orders in open-time order. Statuses other than
      // NEW, BILL and CLOSED are dropped by the two filters below.
      var openBaseOrders = Services.Orders.GetAllNotDeletedOrders()
        .Where(order => !(order is IDeliveryOrderEntity))
        .Where(order => order.NeedTrackOrder())
        .OrderBy(order => order.OpenTime).ToList();

      // The sets are rebuilt while this model's dependency tracking is suspended, and tracking is
      // restored when the block ends.
      using(Tracker.WithoutTrackingOf(this)) {
        UpdateOpenedOrders(openBaseOrders.Where(o => o.Status.In(OrderStatus.NEW, OrderStatus.BILL)).ToList());
        UpdateClosedOrders(openBaseOrders.Where(o => o.Status == OrderStatus.CLOSED).ToList());
        // Every document entity is added or replaced. Documents no longer present are not removed
        // here.
        UpdateDocuments(Services.FrontEntities.GetAll<IDocumentEntity>());
      }
    }

    private void UpdateOpenedOrders(ICollection<IBaseOrderEntity> openBaseOrders) {
      // Splits the incoming list three ways. With the set holding {A,B} and the incoming list
      // {B,C}, A is removed, B is updated in place and C is added.
      var baseOrdersToUpdate = openBaseOrders.Where(o => openedOrderInfos.ContainsId(o.Id)).ToDictionary(o => o.Id);
      var orderInfosRemove = openedOrderInfos.Where(o => !baseOrdersToUpdate.ContainsKey(o.Id)).ToList();
      var orderInfosAdd = openBaseOrders.Where(o => !openedOrderInfos.ContainsId(o.Id)).ToList();

      // Selection is cleared first, so SelectedOrderInfo never refers to an order that has left
      // the set.
      if(orderInfosRemove.Contains(SelectedOrderInfo)) {
        SelectedOrderInfo = null;
      }

      // Removal, update and addition happen inside one transaction on the set.
      using(openedOrderInfos.InTransaction()) {
        foreach(var orderInfo in orderInfosRemove) {
          // Observers are told about each order while it is still in the set, before RemoveRange
          // takes it out.
          removingFromOpenedOrders.OnNext(orderInfo);
        }
        openedOrderInfos.RemoveRange(orderInfosRemove);

        foreach(var baseOrder in baseOrdersToUpdate.Values) {
          UpdateOrder(baseOrder);
        }
        // AddOrder skips delivery orders, so not every id added here ends up in the set.
        foreach(var baseOrder in orderInfosAdd) {
          AddOrder(baseOrder);
        }
      }
    }

    private void UpdateClosedOrders(ICollection<IBaseOrderEntity> closedBaseOrders) {
      // Closed orders that are already known are left untouched, unlike opened orders, which are
      // updated in place.
      var baseOrdersNotToChange = closedBaseOrders.Where(o => closedOrders.ContainsId(o.Id)).ToDictionary(o => o.Id);
      var orderInfosRemove = closedOrders.Where(o => !baseOrdersNotToChange.ContainsKey(o.Id)).ToList();
      var orderInfosAdd = closedBaseOrders.Where(o => !closedOrders.ContainsId(o.Id)).ToList();

      using(closedOrders.InTransaction()) {
        orderInfosAdd.ForEach(o => AddOrUpdateClosedOrder(o));
        closedOrders.RemoveRange(orderInfosRemove);
      }
    }

    /// <summary>
    /// Replaces or adds each document inside one transaction on the documents set.
    /// </summary>
    private void UpdateDocuments(IEnumerable<IDocumentEntity> documentOrders) {
      using(documents.InTransaction()) {
        foreach(var document in documentOrders) {
          AddOrUpdateDocument(document);
        }
      }
    }

    /// <summary>
    /// Добавляет открытый заказ из БД AllOrdersModel или обновляет существующий.
    /// </summary>
    /// <param name="baseOrder"> Заказ из БД  </param>
    /// <returns> DTO заказа - элемент списка openedOrderInfos, созданный из заказа и сохраненный в openedOrderInfos  </returns>
    public IOpenedOrderInfoModel AddOrUpdateOrder(IBaseOrderEntity baseOrder) {
      // Dispatches by id. The returned model is not in the set if AddOrder dropped it as a
      // delivery order.
      if(!openedOrderInfos.ContainsId(baseOrder.Id)) {
        return AddOrder(baseOrder);
      }
      else {
        return UpdateOrder(baseOrder);
      }
    }

    /// <summary>
    /// Добавляет или обновляет закрытый заказ в списке имеющихся закрытых заказов.
    /// </summary> 
    /// <param name="baseOrder"> Заказ из БД</param>
    public IClosedOrderInfoModel AddOrUpdateClosedOrder(IBaseOrderEntity baseOrder) {
      // An unknown id is added, and a known one goes through UpdateClosedOrder, which rebuilds it
      // only if the entity instance changed.
      if(!closedOrders.ContainsId(baseOrder.Id)) {
        return AddClosedOrder(baseOrder);
      }
      else {
        return UpdateClosedOrder(baseOrder);
      }
    }

    /// <summary>
    /// Удаляет открытый заказ по идентификатору.
    /// Ничего не делает если заказ не содержится в AllOrdersModel.
    /// </summary>
    public void RemoveOpenedOrder(Guid id) {
      // An unknown id is ignored, while RemoveClosedOrder throws in that case.
      if(!openedOrderInfos.ContainsId(id)) return;
      var order = openedOrderInfos.GetById(id);
      // Selection is cleared before the removal notice and the removal itself, keeping the same
      // order as in UpdateOpenedOrders.
      if(SelectedOrderInfo == order) {
        SelectedOrderInfo = null;
      }
      removingFromOpenedOrders.OnNext(order);
      openedOrderInfos.Remove(order);
    }

    /// <summary>
    /// Удаляет закрытый заказ по идентификатору.
    /// </summary>
    public void RemoveClosedOrder(Guid id) {
      // An unknown id throws ArgumentOutOfRangeException.
      if(!closedOrders.ContainsId(id)) {
        throw new ArgumentOutOfRangeException("id", id, "CurrentClosedOrders does no contain order with specified id");
      }

      var closedOrder = closedOrders.GetById(id);
      closedOrders.Remove(closedOrder);
    }

    /// <summary>
    /// Looks up by the document's id; an unknown document is ignored.
    /// </summary>
    public void RemoveDocument(IDocument document) {
      var documentInfo = documents.TryGetById(document.Id);
      if(documentInfo != null) {
        documents.Remove(documentInfo);
      }
    }

    /// <summary>
    /// Delivery orders get a model that is returned to the caller but not stored.
    /// </summary>
    private IOpenedOrderInfoModel AddOrder(IBaseOrderEntity baseOrder) {
      var order = new OpenedOrderInfoModel(baseOrder);
      if(!order.IsDeliveryOrder) openedOrderInfos.Add(order);
      return order;
    }

    /// <summary>
    /// The guest display flag comes from NeedDisplayGuests, and delivery orders are not stored.
    /// </summary>
    private IClosedOrderInfoModel AddClosedOrder(IBaseOrderEntity baseOrder) {
      var order = new ClosedOrderInfoModel(baseOrder, NeedDisplayGuests(baseOrder));
      if(!order.IsDeliveryOrder) closedOrders.Add(order);
      return order;
    }

    /// <summary>
    /// Changes the existing model in place from the entity, so its position and subscribers stay
    /// the same.
    /// </summary>
    private IOpenedOrderInfoModel UpdateOrder(IBaseOrderEntity baseOrder) {
      var orderInfo = (OpenedOrderInfoModel)openedOrderInfos.GetById(baseOrder.Id);
      orderInfo.Update(baseOrder);
      return orderInfo;
    }

    /// <summary>
    /// Removes and recreates the closed model even when the entity instance is the same, unlike
    /// UpdateClosedOrder.
    /// </summary>
    internal void ForceUpdateClosedOrder(IBaseOrderEntity baseOrder) {
      using(closedOrders.InTransaction()) {
        var closedOrderModel = closedOrders.GetById(baseOrder.Id);
        closedOrders.Remove(closedOrderModel);
        AddClosedOrder(baseOrder);
      }
    }

    private IClosedOrderInfoModel UpdateClosedOrder(IBaseOrderEntity baseOrder) {
      var closedOrder = closedOrders.GetById(baseOrder.Id);
      // Reference comparison: if the same entity instance is already held, the existing model is
      // returned unchanged.
      if(closedOrder.BaseOrder == baseOrder) return closedOrder;

      closedOrders.Remove(closedOrder);
      return AddClosedOrder(baseOrder);
    }

    /// <summary>
    /// A null order throws. Non-delivery orders give true, and delivery orders give their
    /// delivery's SplitBetweenPersons flag.
    /// </summary>
    public bool NeedDisplayGuests(IBaseOrder baseOrder) {
      if(baseOrder == null) throw new ArgumentNullException("baseOrder");

      var split = true;
      var deliveryOrder = baseOrder as IDeliveryOrder;
      if(deliveryOrder != null) {
        split = deliveryOrder.Delivery.SplitBetweenPersons;
      }
      return split;
    }

    /// <summary>
    /// Перехватывает изменение состояния блюда 
    /// </summary>
    /// <param name="orderItem">блюдо</param>
    public void NotifyCookingItemStateChanged(IOrderInfoItem orderItem) {
      // Only publishes the item's id and state to CookingItemStateChanges; the order sets are not
      // changed.
      cookingItemStateChanges.OnNext(new EventArgs<Guid, OrderProductState>(orderItem.Id, orderItem.State));
    }

    public bool OpenedOrdersContainsId(Guid id) {
      return openedOrderInfos.ContainsId(id);
    }

    /// <summary>
    /// Возвращает незакрытый заказ по идентификатору.
    /// </summary>
    /// <param name="id">идентификатор</param>
    /// <returns></returns>
    public IOpenedOrderInfoModel GetOpenedOrderInfoById(Guid id) {
      return openedOrderInfos.GetById(id);
    }

    /// <summary>
    /// Возвращает заказ по идентификатору,
    /// если он не содержится в AllOrdersModel, то метод возвращёт default(T)
    /// </summary>
    /// <param name="id">идентификатор</param>
    /// <returns></returns>
    public IOpenedOrderInfoModel TryGetOpenedOrderInfoById(Guid id) {
      return openedOrderInfos.TryGetById(id);
    }

    public bool CurrentClosedOrdersContainsId(Guid id) {
      // True only when the order is stored and also passes the CurrentClosedOrders filter, so
      // stored delivery orders would give false.
      return closedOrders.ContainsId(id) && CurrentClosedOrders.Contains(closedOrders.GetById(id));
    }

    public bool ClosedOrdersContainsId(Guid id) {
      return closedOrders.ContainsId(id);
    }

    /// <summary>
    /// Returns null for an unknown id, despite the Get prefix in its name.
    /// </summary>
    public IClosedOrderInfoModel GetClosedOrderById(Guid id) {
      return closedOrders.TryGetById(id);
    }

    /// <summary>
    /// Re-sorts one opened order after a change that affects its place in the sort.
    /// </summary>
    public void UpdatePositionAtOpenedOrders(IOrderModel order) {
      var openedOrderInfoModel = openedOrderInfos.GetById(order.Id);
      openedOrderInfos.UpdatePosition(openedOrderInfoModel);
    }

    /// <summary>
    /// Replaces rather than updates: any existing info with this id is removed and a freshly built
    /// one is added.
    /// </summary>
    public void AddOrUpdateDocument(IDocumentEntity document) {

      var visitInfo = documents.TryGetById(document.Id);
      if(visitInfo != null) {
        documents.Remove(visitInfo);
      }

      documents.Add(ModelFactory.GetDocumentInfo(document));
    }

    public bool HasDocument(IDocumentEntity document) {
      return documents.ContainsId(document.Id);
    }

    /// <summary>
    /// Создает в памяти заказ IOrderModel по открытому заказу
    /// </summary>
    /// <param name="baseOrder">Открытый заказ</param>
    /// <returns>Заказ IOrderModel</returns>
    public IOrderModel GetOrderDisposable(IBaseOrderEntity baseOrder) {
      if(baseOrder == null) {
        throw new ArgumentNullException("baseOrder");
      }

      // Only orders with an open status can be turned into an order model; others throw.
      if(!baseOrder.Status.IsOpenStatus()) {
        throw new InvalidOperationException("IOrderModel can be created for 'open status' orders only.");
      }

      // Falls back to the default id when the order has no waiter, and the model factory resolves
      // the waiter from that id.
      var waiter = ModelFactory.GetWaiterById(baseOrder.Waiter.IdOrDefault());
      // The delivery and fast-food flags are fixed at construction, and Update then fills in the
      // rest from the entity.
      var model = new OrderModel(baseOrder.Id, waiter, baseOrder is IDeliveryOrder, baseOrder.IsFastFoodOrder());
      model.Update(baseOrder);
      return model;
    }

    /// <summary>
    /// The static change callback for SelectedOrderInfoProperty, passing the event to the instance.
    /// </summary>
    private static void SelectedOrderInfoChanged_UpdateCache(AllOrdersModel self, DpChangedEventArgs<IOpenedOrderInfoModel> e) {
      self.OnSelectedOrderInfoChanged(e);
    }

    public bool HaveCurrentClosedOrders {
      get { return (bool)GetValue(HaveCurrentClosedOrdersProperty); }
    }

    public bool CanCreateNewOrder {
      get { return (bool)GetValue(CanCreateNewOrderProperty); }
    }

    public IOpenedOrderInfoModel SelectedOrderInfo {
      get { return (IOpenedOrderInfoModel)GetValue(SelectedOrderInfoProperty); }
      set { SetValue(SelectedOrderInfoProperty, value); }
    }
	
    public bool NoOrdersInProcessing {
      get { return (bool)GetValue(NoOrdersInProcessingProperty); }
      set { SetValue(NoOrdersInProcessingProperty, value); }
    }

    /// <summary>
    /// Changed only inside this class, through the read-only key.
    /// </summary>
    public bool AnyOrderTypeForRegularOrdersExists {
      get { return (bool) GetValue(AnyOrderTypeForRegularOrdersExistsProperty); }
      private set { SetValue(AnyOrderTypeForRegularOrdersExistsPropertyKey, value); }
    }
  }
}
