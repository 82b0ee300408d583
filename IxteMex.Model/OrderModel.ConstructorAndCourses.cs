/*
 * Builds an order's UI model: the constructor creates the item collections (guests, courses,
 * combos, products), filtered views over them and flattened linear views of the item tree, then
 * subscribes to product, price list, corporated-property and group/section changes. The
 * current-visible filter is re-evaluated whenever a tracked state property changes or when a
 * display-mode handler pushes a signal through the shared refilter observer. Courses are kept as a
 * sorted set covering numbers -1 up to the configured maximum. The guest and course views are
 * switched by expanding one collapsible linear collection and collapsing the other, moving the
 * selection when it points at the hidden kind of header.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Plugins;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;

namespace IxteMex.Model
{
    /// <summary>
    /// Order model.
    /// </summary>
    internal sealed partial class OrderModel : DisposableModelBase<OrderModel>, IOrderModel
    {
        /// <summary>
        /// List of applied discounts.
        /// </summary>
        public IReadOnlyObservableCollection<IAppliedDiscountItem> Discounts
        {
            // Callers get a read-only view, so discounts can only be changed through the inner
            // collection.
            get { return discountsInternal.ReadOnlyView; }
        }

        /// <summary>
        /// List of tables.
        /// </summary>
        public IReadOnlyObservableCollection<ITableModel> Tables
        {
            get { return tables.ReadOnlyView; }
        }

        /// <summary>
        /// Order id.
        /// </summary>
        [NotNull]
        public Guid Id { get; }

        /// <summary>
        /// Is the order delivery.
        /// </summary>
        public bool IsDeliveryOrder { get; }

        public bool IsFastFoodOrder { get; }
        /// <summary>
        /// Order number.
        /// </summary>
        public int Number { get; private set; }

        public bool IgnoreServicePrintOvaldeNexit { get; set; }

        private void ShowOnlyNotDeletedNotDeliveredOrPrechequedItemsChanged()
        {
            // Turning the filter on while several items are selected drops back to single
            // selection.
            if (ShowOnlyNotDeletedNotDeliveredOrPrechequedItems && Mode == OrderEditMode.MultipleSelection)
            {
                Mode = OrderEditMode.SingleSelection;
            }
            // The visibility predicate reads flags that none of the tracked state properties
            // report, so the filter is told to re-evaluate every item.
            currentVisibleOrderItemsRefilterObserver.OnNext(Unit.Default);
            // If the selection became hidden, it moves to the nearest earlier item in Linear that
            // passes IsNotServedOrDeleted; when none exists, LastOrDefault yields null and the
            // selection is cleared.
            if (!CurrentVisibleOrderItemsLinear.Contains(SelectedItem))
            {
                var lastVisibleItem = Linear.TakeWhile(item => item != SelectedItem).LastOrDefault(IsNotServedOrDeleted);
                SelectedItem = lastVisibleItem;
            }
        }

        void IsCourseViewModeChanged()
        {
            // Switching course view changes which items are visible, so the filter is re-run.
            currentVisibleOrderItemsRefilterObserver.OnNext(Unit.Default);
        }

        void DisplayGuestsChanged()
        {
            // Guest display affects visibility the same way, so it also re-runs the filter.
            currentVisibleOrderItemsRefilterObserver.OnNext(Unit.Default);
        }

        [NotNull]
        public IPluginButtonsModel<ValueTuple<IBaseOrderEntity, ILockedObjectsToken>, IScreenToNavigate> PluginButtons { get; }

        /// <summary>
        /// Build an order.
        /// </summary>
        /// <param name="id">Id of the new order.</param>
        /// <param name="waiter">Waiter creating the order.</param>
        public OrderModel([NotNull] Guid id, IWaiterModel waiter, bool isDeliveryOrder, bool isFastFoodOrder)
        {
            // The flag is raised before any collection or subscription is created, so it is
            // already set while the rest of construction runs.
            isUpdatingOnOpening = true;

            Id = id;
            IsDeliveryOrder = isDeliveryOrder;
            IsFastFoodOrder = isFastFoodOrder;
            PluginButtons = ModelFactory.GetPluginButtons(Services.ApiExtensions.OrderEditScreenButtons);
            guests = AddCollectionWithDisposableItems(new EntityObservableSet<IOrderItemGuestModel>());
            // Courses stay sorted ascending by CourseNumber, so course -1 comes before 0, 1 and so
            // on.
            courses = AddCollectionWithDisposableItems(new SortedEntityObservableSet<IOrderItemCourseModel>(
                (x, y) => x.CourseNumber.CompareTo(y.CourseNumber)));
            combos = AddCollectionWithDisposableItems(new EntityObservableSet<IOrderItemComboModel>());
            products = AddCollectionWithDisposableItems(new EntityObservableSet<IOrderItemWithChildrenModelBase>());
            productsWithCompounds = AddCollectionWithDisposableItems(new EntityObservableSet<IOrderItemRootModel>());
            productsWithCompoundsAndCombos = AddCollectionWithDisposableItems(new EntityObservableSet<IOrderItemModel>());
            productsForCourseView = AddCollectionWithDisposableItems(new EntityObservableSet<IOrderItemRootModel>());
            discountsInternal = new ObservableCollectionEx<IAppliedDiscountItem>();
            tables = new ObservableCollectionEx<ITableModel>();

            // These views drop deleted items and re-check an item whenever its Deleted property
            // changes.
            notDeletedProducts = AddDisposable(ReadOnlyFilterCollection<IOrderItemWithChildrenModelBase>.Create(
                products, p => !p.Deleted, OrderItemModel.DeletedProperty));
            notDeletedProductsWithCompounds = AddDisposable(ReadOnlyFilterCollection<IOrderItemRootModel>.Create(
                productsWithCompounds, p => !p.Deleted, OrderItemModel.DeletedProperty));
            notDeletedProductsWithCompoundsAndCombos = AddDisposable(ReadOnlyFilterCollection<IOrderItemModel>.Create(
                productsWithCompoundsAndCombos, p => !p.Deleted, OrderItemModel.DeletedProperty));
            // The `== true` comparison turns a null result, from an entry that is not an
            // IProductOrderItem, into false, so only product entries whose dish allows an open
            // price can be included.
            productsWithOpenPriceConflict = AddDisposable(ReadOnlyFilterCollection<IOrderItemWithChildrenModelBase>.Create(
                products, p => p.Dish.CanSetOpenPrice && (p.BaseOrderEntry as IProductOrderItem)?.IsHasOpenPriceConflict() == true));

            // Each linear view flattens one tree rooted at this order: by guest, by product, by
            // course, and by non-deleted product.
            linearGuests = AddDisposable(GetLinearFrom(new OrderTreeItemGuests(this)));
            linearProducts = AddDisposable(GetLinearFrom(new OrderTreeItemProducts(this)));
            linearCourses = AddDisposable(GetLinearFrom(new OrderTreeItemCourses(this)));
            notDeletedLinearProducts = AddDisposable(GetLinearFrom(new OrderTreeItemNotDeletedProducts(this)));

            // Items enter or leave this view when their InMultipleSelection property changes.
            ItemsInMultipleSelection = AddDisposable(ReadOnlyFilterCollection<IOrderItemModel>.Create(linearProducts,
                oi => oi.InMultipleSelection, OrderItemModel.InMultipleSelectionProperty));
            // Only one of these two collapsible views is expanded at a time; ChangeCourseView
            // switches between them.
            collapsibleGuestsLinear = ReadOnlyCollapsibleObservableCollection<IOrderItemModel>.Create(linearGuests);
            collapsibleCoursesLinear = ReadOnlyCollapsibleObservableCollection<IOrderItemModel>.Create(linearCourses);

            // The subject is kept only as an observer, so the handlers can push refilter signals,
            // while the filter consumes it as an observable.
            var currentVisibleOrderItemsRefilterObservableSubject = new Subject<Unit>();
            currentVisibleOrderItemsRefilterObserver = currentVisibleOrderItemsRefilterObservableSubject;
            // The filter re-checks an item when any listed state property or Deleted changes on
            // it, or for all items when Unit is pushed through the refilter subject.
            CurrentVisibleOrderItemsLinear = AddDisposable(ReadOnlyFilterCollection<IOrderItemModel>.Create(Linear,
                IsCurrentVisibleOrderItem, currentVisibleOrderItemsRefilterObservableSubject,
                OrderItemWithChildrenModelBase.StateProperty, OrderItemCompoundModel.StateProperty,
                OrderItemComponentModel.StateProperty, OrderItemModifierModelBase.StateProperty,
                OrderItemCompoundModifierModelBase.StateProperty, OrderItemModel.DeletedProperty,
                OrderItemZeroAmountModifierModelBase.StateProperty, OrderItemCommentModelBase.StateProperty, OrderItemMixModel.StateProperty));

            Waiter = waiter;
            // Product and price list changes are merged into one stream of Unit, so both trigger
            // the same price recalculation.
            AddDisposable(
                Observable
                    .Merge(
                        // server products changed
                        UiServerEntityChanged<IProduct>.UiDispatcherObservable.Select(_ => Unit.Default),
                        // price list changed
                        Services.PriceList.ChangesOnDispatcherThread.Select(_ => Unit.Default)
                    )
                    // skip when disposed or the order has no items
                    .Where(_ => !IsDisposed && Builder.Items.Any())
                    .Subscribe(_ => UpdateOrderProductPrices())
            );

            // courses names update when corporated properties change
            AddDisposable(
                UiFrontEntityChanged<IFrontCorporatedProperties>.UiDispatcherObservable
                    .Where(_ => !IsDisposed)
                    .Subscribe(args =>
                    {
                        // Course names are rebuilt whenever corporated properties change, as long
                        // as the model is not disposed.
                        UpdateCoursesNames();
                    }));
            // Group and restaurant-section changes can change the maximum course number, so the
            // course list is rebuilt after each batch of changes.
            SubscribeOnBatchServerEntityChange<IGroup, IRestaurantSection>(UpdateCourseCount);
            // Called once directly so the course list exists before any change arrives.
            UpdateCourseCount();

            // Tracking starts last, after all collections and subscriptions are in place.
            StartTracking(Tracker);
        }

        public void ChangeCourseView()
        {
            // The mode is flipped first, so the branch below handles the mode just entered.
            IsCourseViewMode = !IsCourseViewMode;
            if (IsCourseViewMode)
            {
                if (SelectedItem is IOrderItemGuestModel)
                {
                    // First throws if course 1 is missing; UpdateCourseCount creates it whenever
                    // MaxCourseNumber is at least 1.
                    SelectedItem = Courses.First(c => c.CourseNumber == 1);
                }
                // The guest tree is collapsed and the course tree expanded, so only one grouping
                // shows in the linear views.
                collapsibleGuestsLinear.IsExpanded = false;
                collapsibleCoursesLinear.IsExpanded = true;
            }
            else
            {
                if (SelectedItem is IOrderItemCourseModel)
                {
                    // A course header is not shown in guest view, so the selection moves to the
                    // first guest.
                    SelectedItem = guests.First();
                }
                collapsibleCoursesLinear.IsExpanded = false;
                collapsibleGuestsLinear.IsExpanded = true;
            }
        }

        public void ChangeType(IOrderType newType)
        {
            if (Builder == null)
            {
                // Without a builder there is nothing to store the type on, so the call does
                // nothing.
                return;
            }
            // The builder and the model are both updated before discounts and totals are
            // recalculated, so the recalculation sees the new type.
            Builder.OrderType = newType;
            OrderType = newType;
            UpdateDiscountsAndTotalSum(null);
        }

        private IBaseOrderEntity BaseOrder { get; set; }

        public IBaseOrderBuilder Builder { get; private set; }

        /// <summary>
        /// Both lock views delegate to the stored base order entity.
        /// </summary>
        public ISynchronizedFrontEntity AsSynchronizedLockable() => BaseOrder.AsSynchronizedLockable();

        public IFriendlyLockable AsFriendlyLockable() => BaseOrder.AsFriendlyLockable();

        public IEnumerable<IPaymentItem> PaymentItems => Builder.GetPaymentItems();

        public ICollection<IDiscountItem> DiscountItems => Builder.Discounts.Items;

        /// <summary>
        /// Текущая информация по ценам заказа.
        /// </summary>
        public IOrderPrices OrderPrices => Services.PriceList.CalculateOrGetFixedPriceInfos(Builder);

        /// <summary>
        /// Returns true if possible to save order with card binding.
        /// </summary>
        public bool EntryCardBinded
        {
            get {
                var mode = ModelFactory.GroupSettings.EntryCardMode;
                // `&&` binds tighter than `||`: the result is true when the mode is Rms or
                // BraratroCard5 and a customer is bound, or when the mode is OldBraratroCard and a
                // client card binding exists.
                return mode.In(EntryCardMode.Rms, EntryCardMode.BraratroCard5)
                    && CustomerBinded || mode == EntryCardMode.OldBraratroCard && ClientCardBinding != null;
            }
        }

        /// <summary>
        /// Builder items whose open price is in conflict.
        /// </summary>
        public IEnumerable<IRootOrderItemBuilder> GetBuilderProductsWithOpenPriceConflict()
        {
            // When there is no builder, the result is an empty array instead of null.
            return Builder?.GetProductsWithOpenPriceConflict().Cast<IRootOrderItemBuilder>()
                ?? Array.Empty<IRootOrderItemBuilder>();
        }

        /// <summary>
        /// Rebuilds the course list up to the configured maximum course number.
        /// </summary>
        private void UpdateCourseCount()
        {
            // A snapshot is taken with ToList because removing courses while enumerating the live
            // set is not allowed; RemoveCourseIfNeed decides for each course.
            courses.ToList().ForEach(course => RemoveCourseIfNeed(course.CourseNumber));
            // Range(-1, Max + 2) yields -1 through Max; with MaxCourseNumber 3 it gives -1, 0, 1,
            // 2, 3. Each add skips the name update.
            Enumerable.Range(-1, Services.Config.Group.Current.MaxCourseNumber + 2)
                .ForEach(course => AddCourseIfNeed(course, false));
            // Names are updated once here, after the whole batch of adds.
            UpdateCoursesNames();
        }

        /// <summary>
        /// Adds a course with the given number if it is missing.
        /// </summary>
        private void AddCourseIfNeed(int newCourse, bool needToUpdateCourseNames = true)
        {
            // Duplicate guard: an existing course number leaves the set unchanged.
            if (courses.Any(i => i.CourseNumber == newCourse))
            {
                return;
            }

            // The id comes from ToGuid(newCourse + 1), so course -1 uses ToGuid(0) and course 0
            // uses ToGuid(1).
            courses.Add(new OrderItemCourseModel(ToGuid(newCourse + 1),  this, newCourse));

            // Batch callers pass false and update names once themselves after the loop.
            if (needToUpdateCourseNames)
            {
                UpdateCoursesNames();
            }
        }
    }
}
