/*
 * Keeps a UI list of the preliminary orders that are not deleted, sorted and limited to 97
 * entries, together with a flag that tells whether the list should be shown. The constructor
 * builds a pipeline from a set keyed by id through sorting to the capped view. Unless the order's
 * builder has an OriginName, it then loads the current orders and subscribes to entity changes,
 * which add, update or remove entries in the keyed set. The ShowPreliminaryOrdersList flag is
 * recomputed by a dependency tracker from the screen-enabled flag, the order's products and the
 * order's edit mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Windows;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.PreliminaryOrders;
using Brarovo.Data;
using IxteMex.Common.Ui;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.PreliminaryOrders;
using Brarovo.Framework.Common;
using ObjectPath = Brarovo.Framework.Common.ObjectPaths.ObjectPath;

namespace IxteMex.Model.PreliminaryOrders
{
    internal sealed class PreliminaryOrdersListModel :
        DisposableModelBase<PreliminaryOrdersListModel>, IPreliminaryOrdersListModel
    {
        private static readonly DependenciesTracker<PreliminaryOrdersListModel> Tracker;

        private readonly IOrderModel order;

        /// <summary>
        /// Keyed by preliminary order id, so change events can find an existing entry.
        /// </summary>
        private readonly IdObservableSet<Guid, IPreliminaryOrderNumberModel> preliminaryOrdersInternal;
        /// <summary>
        /// The view seen by consumers: the sorted set trimmed to its first 97 items.
        /// </summary>
        private readonly ReadOnlyTakeObservableCollection<IPreliminaryOrderNumberModel> preliminaryOrders;
        
        private sealed class PreliminaryOrdersComparer : IComparer<IPreliminaryOrderNumberModel>
        {
            private PreliminaryOrdersComparer()
            {
            }

            /// <summary>
            /// Orders sort by creation time first. If two orders were created at the same moment,
            /// their Ids decide, so their relative order does not change between sorts.
            /// </summary>
            public int Compare(IPreliminaryOrderNumberModel x, IPreliminaryOrderNumberModel y)
            {
                var diff = x.PreliminaryOrder.CreateTime.CompareTo(y.PreliminaryOrder.CreateTime);
                return diff == 0 ? x.Id.CompareTo(y.Id) : diff;
            }

            public static readonly IComparer<IPreliminaryOrderNumberModel> Comparer = new PreliminaryOrdersComparer();
        }

        private static readonly DependencyProperty IsPreliminaryOrdersScreenEnabledProperty;
        /// <summary>
        /// In the shown code this is set only to true, once the preliminary-orders service signals
        /// that the screen is enabled.
        /// </summary>
        private bool IsPreliminaryOrdersScreenEnabled
        {
            get { return (bool) GetValue(IsPreliminaryOrdersScreenEnabledProperty); }
            set { SetValue(IsPreliminaryOrdersScreenEnabledProperty, value); }
        }

        private static readonly DependencyPropertyKey ShowPreliminaryOrdersListPropertyKey;
        public static readonly DependencyProperty ShowPreliminaryOrdersListProperty;

        public bool ShowPreliminaryOrdersList
        {
            get { return (bool) GetValue(ShowPreliminaryOrdersListProperty); }
            private set { SetValue(ShowPreliminaryOrdersListPropertyKey, value); }
        }

        static PreliminaryOrdersListModel()
        {
            // Both flags start as false, so the list is hidden until the tracker computes
            // otherwise.
            IsPreliminaryOrdersScreenEnabledProperty = Register(o => o.IsPreliminaryOrdersScreenEnabled, false);

            ShowPreliminaryOrdersListPropertyKey = RegisterReadOnly(o => o.ShowPreliminaryOrdersList, false);
            ShowPreliminaryOrdersListProperty = ShowPreliminaryOrdersListPropertyKey.DependencyProperty;

            var orderPath = ObjectPath.Create((PreliminaryOrdersListModel m) => m.order);

            // The list is shown only when the screen is enabled, the order has no products yet,
            // and the order is not in DeliveryEdit mode. The value is recomputed when the enabled
            // flag, the ProductsWithCompounds collection or the Mode property changes.
            Tracker = new DependenciesTracker<PreliminaryOrdersListModel>()
                .AddDependency(
                    ShowPreliminaryOrdersListPropertyKey,
                    m => m.IsPreliminaryOrdersScreenEnabled && 
                        m.order.ProductsWithCompounds.Count == 0 && 
                        m.order.Mode != OrderEditMode.DeliveryEdit,
                    IsPreliminaryOrdersScreenEnabledProperty,
                    orderPath.Combine<OrderModel>(o => o.ProductsWithCompounds),
                    orderPath.Combine(OrderModel.ModeProperty));
        }

        public PreliminaryOrdersListModel(IOrderModel order)
        {
            if (order == null)
            {
                throw new ArgumentNullException("order");
            }
            this.order = order;

            // The collection pipeline is built before the early return below, so PreliminaryOrders
            // is never null, even when it stays empty.
            preliminaryOrdersInternal = new IdObservableSet<Guid, IPreliminaryOrderNumberModel>();
            var preliminaryOrdersSorting = AddDisposable(
                ReadOnlySortingObservableCollection<IPreliminaryOrderNumberModel>.Create(
                    preliminaryOrdersInternal, PreliminaryOrdersComparer.Comparer));
            preliminaryOrders = ReadOnlyTakeObservableCollection<IPreliminaryOrderNumberModel>.Create(
                preliminaryOrdersSorting, 97);

            
            // If the builder has an OriginName, nothing is loaded or subscribed and tracking never
            // starts, so the list stays empty and ShowPreliminaryOrdersList stays false.
            if (order.Builder.OriginName != null)
            {
                return;
            }

            // The subscription comes before the initial load. An event for an order that is
            // already loaded updates its model instead of adding a second entry.
            AddDisposable(UiFrontEntityChanged<IPreliminaryOrder>.UiDispatcherObservable
                    .Subscribe(args => OnPreliminaryOrderChanged(args.Entity, args.EventType)));

            // Only orders not marked Deleted are loaded at the start.
            preliminaryOrdersInternal.AddRange(
                Services.FrontEntities.GetAll<IPreliminaryOrder>(o => !o.Deleted)
                    .Select(o => new PreliminaryOrderNumberModel(o)));
            // The flag is a dependency property, so it is set through the UI dispatcher scheduler,
            // on the thread that owns it.
            AddDisposable(Services.PreliminaryOrders.PreliminaryOrdersScreenEnabledObservable
                .ObserveOn(UiDispatcher.DispatcherScheduler)
                .Subscribe(_ => IsPreliminaryOrdersScreenEnabled = true));

            // Tracking starts last, once the order and the subscriptions are in place.
            StartTracking(Tracker);
        }

        public IReadOnlyObservableCollection<IPreliminaryOrderNumberModel> PreliminaryOrders
        {
            get { return preliminaryOrders; }
        }

        /// <summary>
        /// An order that is removed or flagged as deleted leaves the set, and an unknown id is
        /// ignored. Any other event updates the existing model or adds a new one.
        /// </summary>
        private void OnPreliminaryOrderChanged(IPreliminaryOrder preliminaryOrder, EntityEventType eventType)
        {
            var numberModel = preliminaryOrdersInternal.TryGetById(preliminaryOrder.Id);
            if (eventType == EntityEventType.Removed || preliminaryOrder.Deleted)
            {
                if (numberModel != null)
                {
                    preliminaryOrdersInternal.Remove(numberModel);
                }
            }
            else
            {
                // The cast holds because only PreliminaryOrderNumberModel instances are ever added
                // to the set in this class.
                if (numberModel != null)
                {
                	((PreliminaryOrderNumberModel) numberModel).Update(preliminaryOrder);
                }
                else
                {
                    preliminaryOrdersInternal.Add(new PreliminaryOrderNumberModel(preliminaryOrder));
                }
            }
        }
    }
}
