/*
 * Keeps the orders the current user may see as rows that follow live order changes, and filters
 * them with a text search. The constructor hooks permission changes and the order-change stream,
 * loads every visible order into an id-keyed set, and wraps that set in a search collection.
 * Permission changes rebuild the whole set, while order events add, refresh or drop single rows,
 * and every path decides visibility through ShowOrder. SearchString reaches the search collection
 * through a change callback, and a dependency tracker derives the two empty flags.
 */
using Brarovo.CashServer.Services;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework;
using Brarovo.Framework.Common.ObjectPaths;
using Brarovo.Framework.Common.Search;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.Extensions;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CurrentCafeSessionOrders;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Reactive;
using System.Windows;
using JetBrains.Annotations;

namespace IxteMex.Model.CurrentCafeSessionOrders
{
    #region [Entry]
    internal sealed class CurrentCafeSessionOrdersScreenModel : DisposableModelBase<CurrentCafeSessionOrdersScreenModel>,
                                                                ICurrentCafeSessionOrdersScreenModel
    {
        #region Properties

        public IReadOnlyObservableCollection<ICurrentCafeSessionOrderModel> FilteredOrders
        {
            get { return filteredOrders; }
        }
        private readonly StringSearchCollection<ICurrentCafeSessionOrderModel> filteredOrders;

        /// <summary>
        /// Holds every visible row, keyed by order Id, which is how TryGetById finds the row an
        /// incoming change belongs to.
        /// </summary>
        private readonly EntityObservableSet<ICurrentCafeSessionOrderModel> orderModels = new EntityObservableSet<ICurrentCafeSessionOrderModel>();

        #endregion Properties

        #region Constructor

        public CurrentCafeSessionOrdersScreenModel()
        {
            // This is a plain event subscription, not one registered with AddDisposable, so
            // DisposeCore has to remove it explicitly.
            ModelFactory.ActiveSession.CurrentUserPermissions.CollectionChanged += PermissionsChanged;
            // The subscription is registered with AddDisposable, so it ends when the model is
            // disposed.
            AddDisposable(UiFrontEntityChanged<IBaseOrderEntity>.UiDispatcherObservable.Subscribe(e => OnOrderChanged(e.Entity, e.EventType)));
            orderModels.AddRange(Services.FrontEntities.GetAll<IBaseOrderEntity>(ShowOrder).Select(o => new CurrentCafeSessionOrderModel(o)));

            // The search collection is created only after orderModels is filled, and it is
            // disposed together with the model.
            filteredOrders = AddDisposable(StringSearchCollection<ICurrentCafeSessionOrderModel>.Create(orderModels, searchAlgorithm));
            // Tracking starts last, because the IsSearchResultEmpty rule reads FilteredOrders,
            // which is assigned on the line before.
            StartTracking(Tracker);
        }

        protected override void DisposeCore()
        {
            ModelFactory.ActiveSession.CurrentUserPermissions.CollectionChanged -= PermissionsChanged;
            base.DisposeCore();
        }

        #endregion Constructor

        #region Handlers

        private void PermissionsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // A permission change can change which orders pass CheckPermissions, so the set is
            // rebuilt from all orders instead of patched, and every row is a new object.
            orderModels.Clear();
            orderModels.AddRange(Services.FrontEntities.GetAll<IBaseOrderEntity>(ShowOrder).Select(o => new CurrentCafeSessionOrderModel(o)));
        }

        private void OnOrderChanged(IBaseOrderEntity order, EntityEventType eventType)
        {
            if (order == null)
                throw new ArgumentNullException("order");

            // Example: a shown order that becomes DELETED is found here, fails ShowOrder and is
            // removed, and the second branch then skips it. An unknown order that passes ShowOrder
            // gets a fresh row.
            var orderModel = orderModels.TryGetById(order.Id);
            // A delete event, or an order that is no longer shown (deleted, or hidden by its
            // status, session or waiter), drops an existing row; the row is not updated first.
            if (orderModel != null && (eventType == EntityEventType.Removed || !ShowOrder(order)))
                orderModels.Remove(orderModel);
            // A still-visible order updates its row or gets a new one.
            if (eventType != EntityEventType.Removed && order.Status != OrderStatus.DELETED && ShowOrder(order))
            {
                if (orderModel == null)
                    orderModels.Add(new CurrentCafeSessionOrderModel(order));
                else
                    orderModel.Update(order);
            }
        }

        private bool ShowOrder([CanBeNull] IBaseOrderEntity order)
        {
            bool show = true;
            if (order == null || order.Status == OrderStatus.DELETED)
                return false;
            show &= CheckPermissions(order);
            // Orders with a session always pass this check. An order with an empty SessionId
            // passes only while its status is NEW or BILL, so an empty-session order in any other
            // status stays hidden even when permissions allow it.
            show &= (order.SessionId != Guid.Empty || (order.SessionId == Guid.Empty && (order.Status == OrderStatus.NEW || order.Status == OrderStatus.BILL)));
            return show;
        }

        private bool CheckPermissions([NotNull] IBaseOrderEntity order)
        {
            // The first two cases split common orders by whether the current user is their waiter:
            // the user's own orders need CAN_HAVE_ORDERS, and other waiters' orders need
            // CAN_ACCESS_OTHERS_TABLES.
            if (order is ICommonOrder && ReferenceEquals(order.Waiter, CurrentUser) && CurrentUser.Allowed(Permission.CAN_HAVE_ORDERS))
                return true;

            if (order is ICommonOrder && !ReferenceEquals(order.Waiter, CurrentUser) && CurrentUser.Allowed(Permission.CAN_ACCESS_OTHERS_TABLES))
                return true;

            // A delivery order is shown if the user holds any one of these five permissions; an
            // order that matches none of the cases is hidden.
            if (order is IDeliveryOrder && CurrentUser.AllowedAny(
                Permission.CAN_EDIT_DELIVERY,
                Permission.CAN_APPROVE_DELIVERY,
                Permission.CAN_CLOSE_DELIVERY,
                Permission.DELIVERY_CANCEL_DELIVERY_ORDER,
                Permission.CAN_SET_ACTUAL_DELIVERY_TIME))
                return true;

            return false;
        }

        #endregion Handlers

        #region Search

        /// <summary>
        /// One frozen algorithm is shared by every instance, and rows are matched against these
        /// texts, including the number as text and the product list string built by the row model.
        /// </summary>
        private static readonly SearchAlgorithm<ICurrentCafeSessionOrderModel> searchAlgorithm = new SearchAlgorithm<ICurrentCafeSessionOrderModel>()
            .AddProperty(o => o.Number.ToString())
            .AddProperty(o => o.Type)
            .AddProperty(o => o.Status)
            .AddProperty(o => o.ProductState.ConvertToString())
            .AddProperty(o => o.ProductListStringView)
            .Freeze();

        /// <summary>
        /// The change callback is static, so it forwards to the instance, which hands the new text
        /// to the search collection to re-filter the rows.
        /// </summary>
        public static readonly DependencyProperty SearchStringProperty = Register((CurrentCafeSessionOrdersScreenModel o) => o.SearchString, SearchStringChanged_UpdateCache);
        private void SearchStringChanged()
        {
            filteredOrders.SetSearchString(SearchString);
        }

        private static void SearchStringChanged_UpdateCache(CurrentCafeSessionOrdersScreenModel self, DpChangedEventArgs<string> e)
        {
            self.SearchStringChanged();
        }

        public string SearchString
        {
            get { return (string)GetValue(SearchStringProperty); }
            set { SetValue(SearchStringProperty, value); }
        }

        private static readonly DependencyPropertyKey IsSearchStringEmptyPropertyKey = RegisterReadOnly((CurrentCafeSessionOrdersScreenModel o) => o.IsSearchStringEmpty);
        public static readonly DependencyProperty IsSearchStringEmptyProperty = IsSearchStringEmptyPropertyKey.DependencyProperty;
        public bool IsSearchStringEmpty
        {
            get { return (bool)GetValue(IsSearchStringEmptyProperty); }
        }

        private static readonly DependencyPropertyKey IsSearchResultEmptyPropertyKey = RegisterReadOnly((CurrentCafeSessionOrdersScreenModel o) => o.IsSearchResultEmpty);
        public static readonly DependencyProperty IsSearchResultEmptyProperty = IsSearchResultEmptyPropertyKey.DependencyProperty;
        public bool IsSearchResultEmpty
        {
            get { return (bool)GetValue(IsSearchResultEmptyProperty); }
        }
        #endregion Search

        #region Cells computing

        /// <summary>
        /// The result counts as empty only while search text is set. With an empty SearchString the
        /// flag stays false even when there are no orders, and with text typed and no matching rows
        /// it turns true. It is re-evaluated through IsSearchStringEmpty and the FilteredOrders
        /// path.
        /// </summary>
        private static readonly DependenciesTracker<CurrentCafeSessionOrdersScreenModel> Tracker = new DependenciesTracker<CurrentCafeSessionOrdersScreenModel>()

            .AddDependency(
                IsSearchStringEmptyPropertyKey,
                m => string.IsNullOrEmpty(m.SearchString),
                SearchStringProperty)

            .AddDependency(
                IsSearchResultEmptyPropertyKey,
                m => !m.IsSearchStringEmpty && m.FilteredOrders.Count == 0,
                IsSearchStringEmptyProperty,
                ObjectPath.Create((CurrentCafeSessionOrdersScreenModel m) => m.FilteredOrders));
        #endregion Cells computing
    }
}
#endregion [Entry]
