/*
 * Models an order item billed by time, whose children are rate schedule entry models kept in step
 * with a builder. The static constructor builds one dependency tracker that derives the started
 * flag, children price, displayed time and the start, stop, limit and delete permissions from the
 * item's state and its order. Update takes a new builder snapshot inside a BeginUpdate block,
 * reconciles entries by id and recomputes state and cost from a single timestamp. SetTimeLimit
 * works only while CanChangeTimePayServiceTimeLimit is true, and writes the limit to both the
 * model and the builder before recalculating cost.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MVCFramework.ModelInterfaces;
using IxteMex.Localization.Resources;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;

namespace IxteMex.Model
{
    internal sealed class OrderItemTimePayServiceModel : OrderItemWithChildrenModelBase, IOrderItemTimePayServiceModel,
        IMessageTooltipDataModel
    {
        /// <summary>
        /// Built once in the static constructor and attached to each instance by StartTracking in
        /// the constructor.
        /// </summary>
        private static readonly IDependenciesTrackerInheritanceWrapper<OrderItemTimePayServiceModel> Tracker;

        /// <summary>
        /// A null limit means no limit: the start permission then skips its limit check, and
        /// TimeToShow and the cost fall back to the rounded elapsed time.
        /// </summary>
        private static readonly DependencyPropertyKey TimeLimitPropertyKey =
            DependencyPropertyHelper<OrderItemTimePayServiceModel>.RegisterReadOnly(o => o.TimeLimit, default(TimeSpan?));

        public static readonly DependencyProperty TimeLimitProperty = TimeLimitPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey IsStartedPropertyKey =
            DependencyPropertyHelper<OrderItemTimePayServiceModel>.RegisterReadOnly(o => o.IsStarted, false);

        public static readonly DependencyProperty IsStartedProperty = IsStartedPropertyKey.DependencyProperty;

        /// <summary>
        /// Registered without an explicit default; UpdateTimePayServiceCost sets it from the order
        /// services.
        /// </summary>
        private static readonly DependencyPropertyKey TotalElapsedTimePropertyKey =
            DependencyPropertyHelper<OrderItemTimePayServiceModel>.RegisterReadOnly(o => o.TotalElapsedTime);

        public static readonly DependencyProperty TotalElapsedTimeProperty =
            TotalElapsedTimePropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey TimeToShowPropertyKey =
            DependencyPropertyHelper<OrderItemTimePayServiceModel>.RegisterReadOnly(o => o.TimeToShow, TimeSpan.Zero);

        public static readonly DependencyProperty TimeToShowProperty = TimeToShowPropertyKey.DependencyProperty;

        /// <summary>
        /// Owns the entry models: it is registered through AddCollectionWithDisposableItems, and
        /// entries dropped in UpdateEntries are disposed.
        /// </summary>
        private readonly ObservableCollectionEx<IOrderItemTimePayServiceEntryModel> timePayServiceEntriesInternal;

        /// <summary>
        /// Read-only view over the same entries, upcast so they can be exposed as Children.
        /// </summary>
        private readonly ReadOnlyUpCastingObservableCollection<IOrderItemModel, IOrderItemTimePayServiceEntryModel>
            children;

        static OrderItemTimePayServiceModel()
        {
            // The order path and its Mode path let the permissions below be re-evaluated when the
            // item moves to another order or the order's mode changes.
            var orderPath = ObjectPath.CreatePath(OrderProperty);
            var orderModePath = orderPath.Combine(OrderModel.ModeProperty);

            // Paths rooted at the entry collection make the tracker react to changes in any
            // entry's Price or StartTime, not only to adds and removes.
            var childrenPath = ObjectPath.Create<OrderItemTimePayServiceModel>(m => m.timePayServiceEntriesInternal);
            var childPricePath = childrenPath.Combine(OrderItemTimePayServiceEntryModel.PriceProperty);

            // IsStarted is derived from this path and is true as soon as any entry has a non-null
            // StartTime.
            var childStartTimePath = childrenPath.Combine(OrderItemTimePayServiceEntryModel.StartTimeProperty);

            // Deletion also requires State other than Deleted, and amount editing is always false,
            // matching ChangeAmount throwing. Starting needs a live, not deleted item in a
            // single-selection order that has no other started service, with elapsed time below
            // both the global maximum and any limit. TimeToShow, without a limit, is the elapsed
            // time rounded up by CeilDuration; with a limit it is elapsed minus limit, so a
            // 60-minute limit after 40 minutes gives minus 20 minutes.
            Tracker = GetWrapperFor<OrderItemTimePayServiceModel>()
                .OverrideDependency(CanDeletePropertyKey, (m, baseEvaluator) =>
                        m.State != OrderProductState.Deleted && baseEvaluator(),
                    StateProperty)
                .OverrideDependency(CanChangeAmountPropertyKey, (m, baseEvaluator) => false)
                .OverrideDependency(CanAddOnePropertyKey, (m, baseEvaluator) => false)
                .OverrideDependency(CanRemoveOnePropertyKey, (m, baseEvaluator) => false)
                .AddDependency(ChildrenPricePropertyKey, o => o.timePayServiceEntriesInternal.Sum(m => m.Price),
                    childPricePath)
                .AddDependency(IsStartedPropertyKey,
                    m => m.timePayServiceEntriesInternal.Any(rateEntry => rateEntry.StartTime != null),
                    childStartTimePath)
                .AddDependency(CanStartTimePayServicePropertyKey,
                    m => m.State < OrderProductState.Deleted
                         && !m.Deleted
                         && m.Order != null
                         && m.Order.Mode == OrderEditMode.SingleSelection
                         && m.Order.StartedTimePayService == null
                         && m.TotalElapsedTime < CommonConstants.MaximumTimePayServiceDuration
                         && (m.TimeLimit == null ||
                             m.TotalElapsedTime < m.TimeLimit.Value),
                    StateProperty,
                    DeletedProperty,
                    TotalElapsedTimeProperty,
                    TimeLimitProperty,
                    orderModePath,
                    orderPath.Combine(OrderModel.StartedTimePayServiceProperty))
                .AddDependency(CanStopTimePayServicePropertyKey,
                    m => m.IsStarted
                         && m.Order != null
                         && m.Order.Mode == OrderEditMode.SingleSelection,
                    IsStartedProperty,
                    orderModePath)
                .AddDependency(CanChangeTimePayServiceTimeLimitPropertyKey,
                    m =>
                        !m.Deleted
                        && m.Order != null
                        && m.Order.Mode == OrderEditMode.SingleSelection
                        && m.State < OrderProductState.Deleted
                        && (m.IsStarted
                            || m.TotalElapsedTime < CommonConstants.MaximumTimePayServiceDuration),
                    StateProperty,
                    IsStartedProperty,
                    DeletedProperty,
                    TotalElapsedTimeProperty,
                    orderModePath)
                .AddDependency(ShowGuestButtonPropertyKey,
                    m =>
                        !m.Deleted
                        && m.Order.IsCourseViewMode
                        && m.Order.Guests.Count > 1,
                    DeletedProperty,
                    orderPath.Combine(OrderModel.IsCourseViewModeProperty),
                    orderPath.Combine<IOrderModel>(order => order.Guests))
                .AddDependency(ShowPriceBorderPropertyKey,
                    m =>
                        !m.IsStarted
                        && !m.Deleted
                        && (m.Order.Guests.Count == 1 && m.Order.IsCourseViewMode ||
                            !m.Order.IsCourseViewMode),
                    IsStartedProperty,
                    DeletedProperty,
                    orderPath.Combine(OrderModel.IsCourseViewModeProperty),
                    orderPath.Combine<IOrderModel>(order => order.Guests))
                .AddDependency(TimeToShowPropertyKey,
                    m => m.TimeLimit == null
                        ? m.CeilDuration(m.TotalElapsedTime)
                        : m.TotalElapsedTime - m.TimeLimit.Value,
                    TotalElapsedTimeProperty,
                    TimeLimitProperty);
        }

        /// <summary>
        /// TimePayServiceOrderItem must be set before LocalizedName, because BaseOrderItem reads
        /// it. The entry collection must exist before StartTracking, since the tracker's evaluators
        /// read it.
        /// </summary>
        public OrderItemTimePayServiceModel(Guid id, ITimePayServiceOrderItemBuilder orderItem, IOrderModel order)
            : base(id, orderItem, order)
        {
            TimePayServiceOrderItem = orderItem;
            LocalizedName = BaseOrderItem.GetLocalizedName();

            timePayServiceEntriesInternal =
                AddCollectionWithDisposableItems(new ObservableCollectionEx<IOrderItemTimePayServiceEntryModel>());
            children = ReadOnlyUpCastingObservableCollection<IOrderItemModel, IOrderItemTimePayServiceEntryModel>
                .Create(timePayServiceEntriesInternal);

            StartTracking(Tracker);
            InitFinished();
        }

        #region IOrderItemTimePayServiceModel Members

        public ITimePayServiceOrderItemBuilder TimePayServiceOrderItem { get; private set; }

        /// <summary>
        /// Returns the current builder, which Update replaces, so the base class always sees the
        /// latest snapshot.
        /// </summary>
        public override IRootOrderItemBuilder BaseOrderItem
        {
            get { return TimePayServiceOrderItem; }
        }

        public override bool IsTimePayService
        {
            get { return true; }
        }

        public override System.Collections.Generic.IReadOnlyList<IOrderItemModel> Children
        {
            get { return children; }
        }

        public override System.Collections.Generic.IEnumerable<IOrderItemChildWithDishModelBase>
            LinearChildrenWithDish
        {
            get { return timePayServiceEntriesInternal; }
        }

        /// <summary>
        /// Read from the current builder, so rounding in CeilDuration follows the schedule of the
        /// last Update.
        /// </summary>
        private RateSchedule RateSchedule
        {
            get { return TimePayServiceOrderItem.RateSchedule; }
        }

        #endregion

        #region IOrderItemModel Members

        public override bool IsWriteOffAvailable
        {
            get { return false; }
        }

        /// <summary>
        /// Pushes the new order down to every entry so that entries and parent refer to the same
        /// order.
        /// </summary>
        protected override void OrderChanged(IOrderModel previousOrder, IOrderModel currentOrder)
        {
            base.OrderChanged(previousOrder, currentOrder);

            foreach (var model in timePayServiceEntriesInternal)
            {
                model.Order = Order;
            }
        }

        /// <summary>
        /// The amount of a time-billed item is fixed, and CanChangeAmount is forced to false to
        /// match.
        /// </summary>
        public override void ChangeAmount(decimal amount) => throw new NotSupportedException();

        #endregion

        #region Update

        /// <summary>
        /// Throws on a null builder or one whose Id differs from this model's. The work runs inside
        /// BeginUpdate, and one timestamp is shared by the entry updates and the cost calculation
        /// so both use the same moment.
        /// </summary>
        public void Update(ITimePayServiceOrderItemBuilder orderItem,
            OrderStatus baseOrderStatus,
            IOrderPrices orderPrices = null)
        {
            if (orderItem == null)
            {
                throw new ArgumentNullException(nameof(orderItem));
            }

            if (orderItem.Id != Id)
            {
                throw new ArgumentException("Wrong CashServer orderItem id");
            }

            using (BeginUpdate())
            {
                TimePayServiceOrderItem = orderItem;
                Update();

                // The cooking start time is taken from the print time.
                CookingStartTime = PrintTime;
                TimeLimit = TimePayServiceOrderItem.TimeLimit;

                SetOrderItemTableServiceState(baseOrderStatus);

                var entries = TimePayServiceOrderItem.RateScheduleEntries.ToList();
                var now = DateTime.Now;

                UpdateEntries(entries, now);

                UpdateSalePrice(orderPrices);
                UpdateTimePayServiceCost(now);

                LocalizedName = BaseOrderItem.GetLocalizedName();
            }
        }

        /// <summary>
        /// An unprinted item is Added and a printed one PrintedNotCooking. A deleted order turns
        /// only printed items into Deleted, while unprinted ones stay Added.
        /// </summary>
        private void SetOrderItemTableServiceState(OrderStatus baseOrderStatus)
        {
            State = BaseOrderItem.PrintTime == null
                ? OrderProductState.Added
                : OrderProductState.PrintedNotCooking;

            if (baseOrderStatus == OrderStatus.DELETED && State != OrderProductState.Added)
            {
                State = OrderProductState.Deleted;
            }
        }

        /// <summary>
        /// Reconciles entries by Id. Matched entries are updated and taken out of the lookup,
        /// unmatched builders get new models, and whatever is left in the lookup is removed and
        /// disposed. For example, with existing entries A and B and builders B and C, B is updated,
        /// C is added and A is disposed. If two builders share an Id, the second creates a new
        /// model because the first one removed the match. Duplicate Ids among the existing entries
        /// make ToDictionary throw.
        /// </summary>
        private void UpdateEntries(System.Collections.Generic.IEnumerable<IRateScheduleEntryBuilder> entries,
            DateTime now)
        {
            var timePayServiceEntries = timePayServiceEntriesInternal.ToDictionary(entry => entry.Id);

            foreach (var entryBuilder in entries)
            {
                if (timePayServiceEntries.TryGetValue(entryBuilder.Id, out var entryModel))
                {
                    entryModel.Update(entryBuilder, now);
                    timePayServiceEntries.Remove(entryBuilder.Id);
                }
                else
                {
                    var entry = new OrderItemTimePayServiceEntryModel(entryBuilder, this, Order);
                    entry.Update(entryBuilder, now);
                    timePayServiceEntriesInternal.Add(entry);
                }
            }

            timePayServiceEntriesInternal.RemoveAndDispose(timePayServiceEntries.Values);
        }

        /// <summary>
        /// Throws InvalidOperationException when the tracked permission is false. Passing null
        /// clears the limit, and the cost is then recalculated at the current time.
        /// </summary>
        public void SetTimeLimit(TimeSpan? limit)
        {
            if (!CanChangeTimePayServiceTimeLimit)
            {
                throw new InvalidOperationException();
            }

            TimeLimit = limit;
            TimePayServiceOrderItem.TimeLimit = limit;
            UpdateTimePayServiceCost(DateTime.Now);
        }

        /// <summary>
        /// The billed span is TimeLimit or, if there is none, the elapsed time rounded up. A zero
        /// span gives a sum of 0 without calling GetSumForTimeLimit; for example, no limit and zero
        /// elapsed time round to zero. The result goes to both the builder's Cost and the model's
        /// Price.
        /// </summary>
        private void UpdateTimePayServiceCost(DateTime now)
        {
            TotalElapsedTime = Services.Orders.GetTotalElapsedTime(TimePayServiceOrderItem, now);
            var limit = TimeLimit ?? CeilDuration(TotalElapsedTime);
            var sum = limit == TimeSpan.Zero
                ? 0
                : Services.Orders.GetSumForTimeLimit(TimePayServiceOrderItem, Order.Builder, now, limit);
            TimePayServiceOrderItem.Cost = sum;
            Price = sum;
        }

        /// <summary>
        /// Zero stays zero. Any other duration is rounded by the extension using the schedule's
        /// minimum duration and step, capped by the global maximum.
        /// </summary>
        private TimeSpan CeilDuration(TimeSpan duration)
        {
            return duration == TimeSpan.Zero
                ? TimeSpan.Zero
                : duration.CeilDuration(
                    RateSchedule.MinimumDuration,
                    RateSchedule.DurationStep,
                    CommonConstants.MaximumTimePayServiceDuration);
        }

        #endregion

        #region Interaction Logic

        /// <summary>
        /// Empty override, so state changes trigger no extra handling for this item.
        /// </summary>
        protected override void OnStateChanged(DpChangedEventArgs<OrderProductState> e)
        {
        }

        #endregion

        #region IMessageTooltipDataModel

        /// <summary>
        /// The time limit is formatted into the localized format, and a null limit is passed
        /// through as a null argument. Selectively applied discounts go on a new line only when
        /// present.
        /// </summary>
        public string GetTooltipMessage()
        {
            var builder = new StringBuilder().AppendFormat(OrderScreenLocalResources.TimeLimitFormat, TimeLimit);
            if (SelectivelyAppliedDiscounts != null)
            {
                builder.Append(Environment.NewLine);
                builder.Append(SelectivelyAppliedDiscounts);
            }

            return builder.ToString();
        }

        #endregion

        /// <summary>
        /// Changed only through Update or SetTimeLimit; the setter is private.
        /// </summary>
        public TimeSpan? TimeLimit
        {
            get { return (TimeSpan?) GetValue(TimeLimitProperty); }
            private set { this.SetValue(TimeLimitPropertyKey, value); }
        }

        /// <summary>
        /// Has no setter because the tracker derives it from the entries' start times.
        /// </summary>
        public bool IsStarted
        {
            get { return (bool) GetValue(IsStartedProperty); }
        }

        public TimeSpan TotalElapsedTime
        {
            get { return (TimeSpan) GetValue(TotalElapsedTimeProperty); }
            private set { this.SetValue(TotalElapsedTimePropertyKey, value); }
        }

        /// <summary>
        /// Read-only and derived by the tracker from TotalElapsedTime and TimeLimit.
        /// </summary>
        public TimeSpan TimeToShow
        {
            get { return (TimeSpan) GetValue(TimeToShowProperty); }
        }
    }
}
