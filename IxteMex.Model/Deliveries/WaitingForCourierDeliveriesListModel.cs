/*
 * Keeps a live view of deliveries that still need a courier and of couriers with an open personal
 * session, with each courier's on-way or waiting state and waiting statistics. The constructor
 * takes the shared delivery collection, builds two filtered views (non-self-service deliveries on
 * the way, and delivered ones with an actual time) whose change events update per-courier models,
 * and subscribes to personal-session and user-entity streams on the UI dispatcher to add or remove
 * couriers. GetNewCourierModel builds each courier's starting state from the deliveries since the
 * session opened, using GetWaitingTimeBetweenDeliveries to merge busy intervals and find idle
 * time. A static dependency tracker recomputes the counts and averages, and the search string
 * property drives a lazily created text-search view over the waiting deliveries.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Reactive.Linq;
using System.Windows;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Common;
using Brarovo.Data;
using Brarovo.Data.LayoutAndMenu.Model;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;
using Brarovo.Framework.Common.Search;
using IxteMex.Common.Ui.Core;
using IxteMex.Common.Ui.Core.AttachedProperties;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.Templates.ModelInterfaces;
using IxteMex.Common.Ui.Templates.ModelItemsAndTypes;
using IxteMex.Common.Ui.Templates.ModelItemsAndTypes.ServicePartsSearch;
using IxteMex.Localization.Resources;
using IxteMex.Model.Deliveries.Construction;
using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;

namespace IxteMex.Model.Deliveries
{
    internal sealed class WaitingForCourierDeliveriesListModel :
        DisposableModelBase<WaitingForCourierDeliveriesListModel>,
        IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries.IWaitingForCourierDeliveriesListModel
    {
        /// <summary>
        /// Shared delivery collection from the constructor; every filtered view, courier model and
        /// handler here reads from it.
        /// </summary>
        private readonly ObservableCollection<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries.IDeliveryInfoModel> allDeliveries;
        /// <summary>
        /// Built lazily by AllCouriers; the handlers, AddCourierIfNeeded, RemoveCourierIfNeeded and
        /// the averaging methods use this field directly, so AllCouriers must already have been
        /// read when they run.
        /// </summary>
        private ObservableCollection<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries.ICourierModel> allCouriers;
        private readonly IDisposable personalSessionSubscribe;
        private readonly IDisposable userChangedSubscribe;
        /// <summary>
        /// Created on first read of WaitingForCourierDeliveries and disposed with the model through
        /// AddDisposable.
        /// </summary>
        private ReadOnlyFilterCollection<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries.IDeliveryInfoModel> waitingForCourierDeliveries;
        /// <summary>
        /// Text-search view over WaitingForCourierDeliveries, created on demand by
        /// EnsureWaitingForCourierFilteredDeliveriesCollectionCreated.
        /// </summary>
        private StringSearchCollection<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries.IDeliveryInfoModel> waitingForCourierFilteredDeliveries;
        /// <summary>
        /// Configured and frozen in the constructor, before any StringSearchCollection that uses it
        /// can be created.
        /// </summary>
        private readonly SearchAlgorithm<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries.IDeliveryInfoModel> waitingForCourierDeliveriesSearchAlgorithm
            = new SearchAlgorithm<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries.IDeliveryInfoModel>();

        /// <summary>
        /// Links each computed read-only property to the object path that triggers its
        /// recomputation; started per instance by StartTracking.
        /// </summary>
        private static readonly DependenciesTracker<WaitingForCourierDeliveriesListModel> Tracker;

        static WaitingForCourierDeliveriesListModel()
        {
            // Default is the empty string; each change routes through the callback to push the new
            // text into the filtered view.
            WaitingForCourierDeliveriesFilterSearchStringProperty =
                Register(
                    o => o.WaitingForCourierDeliveriesFilterSearchString,
                    string.Empty, 
                    WaitingForCourierDeliveriesFilterSearchStringChanged_UpdateCache);
            // The read-only properties are written only through their private keys, which the
            // tracker below uses.
            CouriersOnWayCountPropertyKey = RegisterReadOnly(o => o.CouriersOnWayCount);
            CouriersOnWayCountProperty = CouriersOnWayCountPropertyKey.DependencyProperty;
            WaitingCouriersCountPropertyKey = RegisterReadOnly(o => o.WaitingCouriersCount);
            WaitingCouriersCountProperty = WaitingCouriersCountPropertyKey.DependencyProperty;
            AverageWaitingTimePropertyKey = RegisterReadOnly(o => o.AverageWaitingTime);
            AverageWaitingTimeProperty = AverageWaitingTimePropertyKey.DependencyProperty;
            AverageWaitingTimePercentPropertyKey = RegisterReadOnly(o => o.AverageWaitingTimePercent);
            AverageWaitingTimePercentProperty = AverageWaitingTimePercentPropertyKey.DependencyProperty;

            // Averages are refreshed from the five-second tick of the current time model, because
            // a courier's waiting time grows without any other change; the two counts are
            // refreshed when the AllCouriers collection or any courier's IsOnWay changes.
            Tracker =
                new DependenciesTracker<WaitingForCourierDeliveriesListModel>()
                    .AddDependency(
                        AverageWaitingTimePropertyKey,
                        o => o.CalculateAverageWaitingTime(),
                        ObjectPath.Create((WaitingForCourierDeliveriesListModel _) => ModelFactory.CurrentTime).Combine(CurrentTimeModel.FiveSecondsElapsedProperty))
                    .AddDependency(
                        AverageWaitingTimePercentPropertyKey,
                        o => o.CalculateAverageWaitingTimePercent(),
                        ObjectPath.Create((WaitingForCourierDeliveriesListModel _) => ModelFactory.CurrentTime).Combine(CurrentTimeModel.FiveSecondsElapsedProperty))
                    .AddDependency(
                        CouriersOnWayCountPropertyKey,
                        o => o.AllCouriers.Count(c => c.IsOnWay),
                        ObjectPath.Create((WaitingForCourierDeliveriesListModel o) => o.AllCouriers).Combine(CourierModel.IsOnWayProperty))
                    .AddDependency(
                        WaitingCouriersCountPropertyKey,
                        o => o.AllCouriers.Count(c => !c.IsOnWay),
                        ObjectPath.Create((WaitingForCourierDeliveriesListModel o) => o.AllCouriers).Combine(CourierModel.IsOnWayProperty));
        }

        /// <summary>
        /// Throws on a null collection; the collection is kept, not copied, so later additions and
        /// status changes flow into every view built here.
        /// </summary>
        public WaitingForCourierDeliveriesListModel(
            ObservableCollection<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries.IDeliveryInfoModel> allDeliveries)
        {
            if (allDeliveries == null)
                throw new ArgumentNullException(nameof(allDeliveries));

            this.allDeliveries = allDeliveries;

            // Only changes to IsSelfService, Status or LastSendTime cause an item to be re-tested;
            // the predicate guarantees LastSendTime is non-null for the OnWay handler.
            var deliveriesWithOnWayStatus =
                ReadOnlyFilterCollection<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries.IDeliveryInfoModel>.Create(
                    allDeliveries,
                    d => !d.IsSelfService && d.Status == DeliveryStatus.OnWay && d.LastSendTime != null,
                    DeliveryInfoModel.IsSelfServiceProperty, DeliveryInfoModel.StatusProperty, DeliveryInfoModel.LastSendTimeProperty);

            // The predicate guarantees ActualTime and LastSendTime are non-null, which the
            // Delivered handler relies on when it reads .Value.
            var deliveriesWithDeliveredStatus =
                ReadOnlyFilterCollection<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries.IDeliveryInfoModel>.Create(
                    allDeliveries,
                    d => !d.IsSelfService && d.Status == DeliveryStatus.Delivered && d.ActualTime != null && d.LastSendTime != null,
                    DeliveryInfoModel.IsSelfServiceProperty, DeliveryInfoModel.StatusProperty, DeliveryInfoModel.ActualTimeProperty, DeliveryInfoModel.LastSendTimeProperty);

            var currentUiCulture = CultureInfo.CurrentUICulture;
            var invariantCulture = CultureInfo.InvariantCulture;
            // The shared common properties are extended with SourceKey matched in full mode, then
            // the algorithm is frozen.
            DeliveriesListModel.InitCommonSearcherAlgorithmProperties(waitingForCourierDeliveriesSearchAlgorithm,
                invariantCulture,
                currentUiCulture)
                .AddProperty(o => o.SourceKey, PropertySearchMode.Full)
                .Freeze();

            // These views are not stored in fields; their CollectionChanged handlers are where
            // courier on-way state is kept in step with delivery statuses.
            deliveriesWithOnWayStatus.CollectionChanged += DeliveriesWithOnWayStatus_CollectionChanged;
            deliveriesWithDeliveredStatus.CollectionChanged += DeliveriesWithDeliveredStatus_CollectionChanged;

            // ObserveOn moves both notification streams onto the UI dispatcher scheduler, so the
            // handlers change allCouriers there.
            personalSessionSubscribe = Services.Users.PersonalSessionsChanged
                .ObserveOn(UiDispatcher.DispatcherScheduler)
                .Subscribe(PersonalSessions_Changed);

            userChangedSubscribe = ServiceFactory.Instance.ServerEntities.GetObserverableFor<IUser>()
                .ObserveOn(UiDispatcher.DispatcherScheduler)
                .Subscribe(UserChanged);

            // Starts the dependency tracker for this instance, after the fields it reads have been
            // set.
            StartTracking(Tracker);
        }

        /// <summary>
        /// Syncs allCouriers with changes to user entities: removal drops the courier, creation
        /// adds it if eligible.
        /// </summary>
        private void UserChanged(EntityChangedEventArgs<IUser> obj)
        {
            var user = obj.Entity;
            switch (obj.EventType)
            {
                case EntityEventType.Removed:
                    RemoveCourierIfNeeded(user);
                    break;
                case EntityEventType.Created:
                    AddCourierIfNeeded(user);
                    break;
                case EntityEventType.Updated:
                    // With the courier permission, the user is added when absent; without it, the
                    // user is removed when present, and the add call that follows a failed removal
                    // returns at the permission check.
                    if (user.Allowed(Permission.CAN_DELIVERY_COURIER) || !RemoveCourierIfNeeded(user))
                        AddCourierIfNeeded(user);
                    break;
                // Any other event type throws ArgumentOutOfRangeException.
                default:
                    throw new ArgumentOutOfRangeException(nameof(obj.EventType), obj.EventType, null);
            }
        }

        /// <summary>
        /// Mean of TotalWaitingTime over all couriers, by ticks; e.g. 10, 20 and 30 minutes give 20
        /// minutes. With no couriers the result is zero.
        /// </summary>
        private TimeSpan CalculateAverageWaitingTime()
        {
            if (allCouriers.Count == 0)
                return new TimeSpan();
            var totalWaitingTime = allCouriers
                .Select(c => c.TotalWaitingTime).Sum();
            return new TimeSpan(totalWaitingTime.Ticks / allCouriers.Count);
        }
        
        /// <summary>
        /// Ratio of total waiting time to total time since session open across all couriers,
        /// formatted with the shared percent format; e.g. 60 minutes waiting out of 240 gives 0.25.
        /// With no couriers the value 0 is formatted.
        /// </summary>
        private string CalculateAverageWaitingTimePercent()
        {
            if (allCouriers.Count == 0)
                return string.Format(BrdLocalResources.DoubleToPercentFormat, 0);
            var totalWaitingTime = allCouriers
                .Select(c => c.TotalWaitingTime).Sum();
            var totalTimeSinceSessionOpen = allCouriers
                .Select(c => c.TimeSinceSessionOpen).Sum();
            
            return string.Format(BrdLocalResources.DoubleToPercentFormat, (double)totalWaitingTime.Ticks/totalTimeSinceSessionOpen.Ticks);
        }

        /// <summary>
        /// On first read, builds a model for each user that has an open personal session and the
        /// courier permission, using the session's open time.
        /// </summary>
        public ObservableCollection<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries.ICourierModel> AllCouriers
        {
            get
            {
                if (allCouriers != null)
                    return allCouriers;
                allCouriers = new ObservableCollection<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries.ICourierModel>();
                foreach (var courierSessionPair in Services.Users.GetAllPersonalSessions().Where(c => c.Key.Allowed(Permission.CAN_DELIVERY_COURIER)))
                {
                    allCouriers.Add(GetNewCourierModel(courierSessionPair.Key, courierSessionPair.Value.OpenTime));
                }

                return allCouriers;
            }
        }

        /// <summary>
        /// Deliveries with status New, not self-service and no courier assigned; the view re-tests
        /// items when Status, IsSelfService or Courier change.
        /// </summary>
        public IReadOnlyObservableCollection<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries.IDeliveryInfoModel> WaitingForCourierDeliveries
        {
            get
            {
                if (waitingForCourierDeliveries != null)
                    return waitingForCourierDeliveries;
                waitingForCourierDeliveries =
                    AddDisposable(
                        ReadOnlyFilterCollection<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries.IDeliveryInfoModel>.Create(
                            allDeliveries,
                            IsWaitingForCourierDelivery,
                            DeliveryInfoModel.StatusProperty, DeliveryInfoModel.IsSelfServiceProperty, DeliveryInfoModel.CourierProperty));
                return waitingForCourierDeliveries;
            }
        }

        /// <summary>
        /// Called from both the property getter and the search-string callback, so whichever runs
        /// first creates the view.
        /// </summary>
        private void EnsureWaitingForCourierFilteredDeliveriesCollectionCreated()
        {
            if (waitingForCourierFilteredDeliveries == null)
                waitingForCourierFilteredDeliveries =
                    AddDisposable(
                        StringSearchCollection<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries.IDeliveryInfoModel>.Create(
                            WaitingForCourierDeliveries,
                            waitingForCourierDeliveriesSearchAlgorithm));
        }

        public IReadOnlyObservableCollection<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries.IDeliveryInfoModel> WaitingForCourierFilteredDeliveries
        {
            get
            {
                EnsureWaitingForCourierFilteredDeliveriesCollectionCreated();

                return waitingForCourierFilteredDeliveries;
            }
        }

        /// <summary>
        /// Builds a courier's starting state from their Closed, Cancelled, OnWay and Delivered
        /// deliveries that have been sent and were not closed or cancelled before the session
        /// opened. Throws on a null courier.
        /// </summary>
        private IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries.ICourierModel GetNewCourierModel(IUser courier, DateTime sessionOpenTime)
        {
            if (courier == null)
                throw new ArgumentNullException(nameof(courier));
            var courierModel = new CourierModel(courier, sessionOpenTime);
            var deliveriesByCourier = allDeliveries.Where(
                d => d.Status.In(DeliveryStatus.Closed, DeliveryStatus.Cancelled, DeliveryStatus.OnWay, DeliveryStatus.Delivered) &&
                     d.Courier?.User != null && 
                     d.Courier.User == courier &&
                     d.LastSendTime != null &&
                     (d.CloseTime == null || d.CloseTime > sessionOpenTime) &&
                     (d.CancelTime == null || d.CancelTime > sessionOpenTime)).ToList();
            // With no matching deliveries the model keeps its constructor defaults.
            if (deliveriesByCourier.IsEmpty())
                return courierModel;
            var timeSpan = GetWaitingTimeBetweenDeliveries(deliveriesByCourier, sessionOpenTime);
            courierModel.WaitingTimeBetweenDeliveries = timeSpan;
            // Any OnWay delivery marks the courier as on the way: the estimated range spans those
            // deliveries' DateTime values, and LastSendTime is the earliest send time.
            var openedDeliveriesByCourier = deliveriesByCourier.Where(d => d.Status == DeliveryStatus.OnWay).ToList();
            if (openedDeliveriesByCourier.Count != 0)
            {
                courierModel.MaxEstimatedTime = openedDeliveriesByCourier.Max(d => d.DateTime);
                courierModel.MinEstimatedTime = openedDeliveriesByCourier.Min(d => d.DateTime);
                courierModel.LastSendTime = openedDeliveriesByCourier.Min(d => d.LastSendTime.Value);
                courierModel.IsOnWay = true;
                return courierModel;
            }
            // With nothing on the way but some Delivered, the courier also counts as on the way,
            // and the range spans the deliveries' actual times.
            var processedDeliveriesByCourier = deliveriesByCourier.Where(d => d.Status == DeliveryStatus.Delivered).ToList();
            if (processedDeliveriesByCourier.Count != 0)
            {
                courierModel.MaxEstimatedTime = processedDeliveriesByCourier.Max(d => d.ActualTime.Value);
                courierModel.MinEstimatedTime = processedDeliveriesByCourier.Min(d => d.ActualTime.Value);
                courierModel.LastSendTime = processedDeliveriesByCourier.Min(d => d.LastSendTime.Value);
                courierModel.IsOnWay = true;
                return courierModel;
            }
            // Only closed or cancelled deliveries remain; Max over nullable CloseTime gives null
            // when none has one, which falls back to default DateTime.
            var lastClosedDeliveryTime = deliveriesByCourier.Max(d => d.CloseTime) ?? new DateTime();
            courierModel.LastClosedDeliveryTime = lastClosedDeliveryTime;
            return courierModel;
        }

        /// <summary>
        /// Idle time since session open: total elapsed time up to a cut-off minus time spent on
        /// finished deliveries. Deliveries sent before the session opened are ignored.
        /// </summary>
        private static TimeSpan GetWaitingTimeBetweenDeliveries(IEnumerable<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries.IDeliveryInfoModel> deliveriesByCourier, DateTime sessionOpenTime)
        {
            var deliveriesByCourierWithoutWaitingStatus = deliveriesByCourier.Where(d => d.LastSendTime != null && d.LastSendTime > sessionOpenTime).ToList();

            // OnWay and Delivered deliveries; the earliest of their send times is the cut-off, or
            // null when there are none, since Min over an empty nullable sequence gives null.
            var notClosedDeliveriesByCourier = deliveriesByCourierWithoutWaitingStatus.Where(d => d.Status.In(DeliveryStatus.OnWay, DeliveryStatus.Delivered) && d.LastSendTime != null).ToList();
            var minSendDeliveryTimeByCourierWithOnWayStatus = notClosedDeliveriesByCourier.Min(d => d.LastSendTime);

            // A finished delivery counts as busy time only when both its send and close (or
            // cancel) times fall before the cut-off; with no cut-off every finished one counts.
            var closedDeliveriesByCourier =
                deliveriesByCourierWithoutWaitingStatus.Where(d =>
                    d.Status == DeliveryStatus.Closed && d.CloseTime != null &&
                    (minSendDeliveryTimeByCourierWithOnWayStatus == null ||
                     d.LastSendTime < minSendDeliveryTimeByCourierWithOnWayStatus && d.CloseTime < minSendDeliveryTimeByCourierWithOnWayStatus));
            var intervals = deliveriesByCourierWithoutWaitingStatus
                    .Where(d => d.Status == DeliveryStatus.Cancelled && d.CancelTime != null && 
                                (minSendDeliveryTimeByCourierWithOnWayStatus == null || d.LastSendTime < minSendDeliveryTimeByCourierWithOnWayStatus && 
                                  d.CancelTime < minSendDeliveryTimeByCourierWithOnWayStatus)).
                    Select(d => new Interval(d.LastSendTime.Value, d.CancelTime.Value))
                .Concat(closedDeliveriesByCourier.Select(d => new Interval(d.LastSendTime.Value, d.CloseTime.Value))).ToList();
            // Sorted by start so that overlapping busy spans can be merged and not counted twice.
            intervals.Sort((x, y) => x.Begin.CompareTo(y.Begin));

            // For each interval i, every other interval is either removed when i covers it, or
            // merged into i by extending i to its end, or skipped. E.g. 10:00–10:30, 10:20–10:50
            // and 11:00–11:10 become 10:00–10:50 and 11:00–11:10, a 60 minute total.
            for (var i = 0; i < intervals.Count; ++i)
            {
                // j advances only when nothing was removed, because Remove shifts the later items
                // down into slot j.
                for (var j = 0; j < intervals.Count;)
                {
                    if (j == i)
                    {
                        j++;
                        continue;
                    }

                    var firstInterval = intervals[i];
                    var secondInterval = intervals[j];
                    if (firstInterval.Contains(secondInterval))
                        intervals.Remove(secondInterval);
                    else if (firstInterval.RightIntersects(secondInterval))
                    {
                        intervals[i] = new Interval(firstInterval.Begin, secondInterval.End);
                        intervals.Remove(secondInterval);
                    }
                    else
                        j++;
                }
            }
            // No deliveries sent during this session means no waiting time.
            if (deliveriesByCourierWithoutWaitingStatus.Count == 0)
                return new TimeSpan();
            // With no busy intervals, the waiting time is the whole span from session open to the
            // first still-open send.
            if (intervals.Count == 0 && notClosedDeliveriesByCourier.Count != 0)
                return minSendDeliveryTimeByCourierWithOnWayStatus.Value - sessionOpenTime;
            var waitingTime = new TimeSpan(intervals.Sum(i => i.End.Ticks - i.Begin.Ticks));
            // E.g. session open at 9:00, 60 busy minutes and an on-way delivery sent at 12:00 give
            // 180 − 60 = 120 minutes.
            if (notClosedDeliveriesByCourier.Count != 0)
                return minSendDeliveryTimeByCourierWithOnWayStatus.Value - sessionOpenTime - waitingTime;

            // With nothing still open, the cut-off is the end of the last busy interval; with the
            // example above that is 11:10 − 9:00 − 60 = 70 minutes.
            return intervals.Max(d => d.End) - sessionOpenTime - waitingTime;
        }

        /// <summary>
        /// A time span used only by GetWaitingTimeBetweenDeliveries for merging busy periods.
        /// </summary>
        private sealed class Interval
        {
            public DateTime Begin { get; private set; }
            public DateTime End { get; private set; }

            public Interval(DateTime begin, DateTime end)
            {
                Begin = begin;
                End = end;
            }

            /// <summary>
            /// True when second lies fully inside this interval; shared endpoints count.
            /// </summary>
            public bool Contains(Interval second) => Begin <= second.Begin && End >= second.End;
            /// <summary>
            /// True when the two intervals overlap or touch at an endpoint; the test is symmetric.
            /// </summary>
            public bool RightIntersects(Interval second) => Begin <= second.End && second.Begin <= End;
        }

        private static bool IsWaitingForCourierDelivery(IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries.IDeliveryInfoModel delivery) =>
            delivery.Status == DeliveryStatus.New && !delivery.IsSelfService && delivery.Courier == null;

        /// <summary>
        /// Runs from the dependency property callback and pushes the new text into the search view,
        /// creating that view first if needed.
        /// </summary>
        private void WaitingForCourierDeliveriesFilterSearchStringChanged()
        {
            EnsureWaitingForCourierFilteredDeliveriesCollectionCreated();
            waitingForCourierFilteredDeliveries.SetSearchString(WaitingForCourierDeliveriesFilterSearchString);
        }

        /// <summary>
        /// Updates courier state as deliveries enter or leave the on-way view. Single() expects
        /// exactly one item per event and throws otherwise. Deliveries with no courier user, or
        /// whose user is not in allCouriers, are ignored.
        /// </summary>
        private void DeliveriesWithOnWayStatus_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    var newItem = e.NewItems.Cast<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries.IDeliveryInfoModel>().Single();
                    if (newItem.Courier?.User == null)
                        break;
                    if (allCouriers.All(c => c.Courier != newItem.Courier.User))
                        break;
                    var courierModel = allCouriers.Single(c => c.Courier == newItem.Courier.User);
                    // A courier already on the way just has the estimated range widened to include
                    // the new delivery's time.
                    if (courierModel.IsOnWay)
                    {
                        courierModel.MaxEstimatedTime = DateTimeUtils.Max(courierModel.MaxEstimatedTime, newItem.DateTime);
                        courierModel.MinEstimatedTime = DateTimeUtils.Min(courierModel.MinEstimatedTime, newItem.DateTime);
                    }
                    else
                    {
                        // A waiting courier's current wait is added to the accumulated waiting
                        // time before the courier switches to on the way, and the range restarts
                        // at this delivery.
                        courierModel.WaitingTimeBetweenDeliveries += courierModel.WaitingOrEstimatedTime;
                        courierModel.IsOnWay = true;
                        courierModel.MaxEstimatedTime = courierModel.MinEstimatedTime = newItem.DateTime;
                        courierModel.LastSendTime = newItem.LastSendTime.Value;
                    }
                    break;

                case NotifyCollectionChangedAction.Remove:
                    var oldItem = e.OldItems.Cast<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries.IDeliveryInfoModel>().Single();
                    if (oldItem.Courier?.User == null)
                        break;

                    if (allCouriers.All(c => c.Courier != oldItem.Courier.User))
                        break;
                    courierModel = allCouriers.Single(c => c.Courier == oldItem.Courier.User);
                    // The courier stays on the way while any of their deliveries is still OnWay or
                    // Delivered; otherwise they switch back to waiting from now.
                    if (allDeliveries.Any(d => d.Courier?.User != null && d.Courier.User == courierModel.Courier && d.Status.In(DeliveryStatus.OnWay, DeliveryStatus.Delivered)))
                    {
                        break;
                    }
                    courierModel.IsOnWay = false;
                    courierModel.LastClosedDeliveryTime = DateTime.Now;
                    break;
            }
        }

        /// <summary>
        /// Same idea as the on-way handler, for deliveries entering or leaving the delivered view.
        /// </summary>
        private void DeliveriesWithDeliveredStatus_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    var newItem = e.NewItems.Cast<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries.IDeliveryInfoModel>().Single();
                    if (newItem.Courier?.User == null)
                        break;
                    if (allCouriers.All(c => c.Courier != newItem.Courier.User))
                        break;
                    var courierModel = allCouriers.Single(c => c.Courier == newItem.Courier.User);
                    // While the courier still has an OnWay delivery, its estimated range stays
                    // based on on-way times and is not replaced.
                    if (allDeliveries.Any(d => d.Courier?.User != null && d.Courier.User == courierModel.Courier && d.Status == DeliveryStatus.OnWay))
                    {
                        break;
                    }
                    // ActualTime is non-null here because the delivered view's predicate requires
                    // it.
                    courierModel.MaxEstimatedTime = newItem.ActualTime.Value;
                    // т.к. здесь доставка переходит в статус "Доставлено", то надо пересчитать время минимальное время
                    courierModel.MinEstimatedTime = allDeliveries.Where(d =>
                        d.Courier?.User != null && d.Courier.User == courierModel.Courier && d.Status == DeliveryStatus.Delivered &&
                        d.ActualTime != null).Min(d => d.ActualTime.Value);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    var oldItem = e.OldItems.Cast<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries.IDeliveryInfoModel>().Single();
                    if (oldItem.Courier?.User == null)
                        break;

                    if (allCouriers.All(c => c.Courier != oldItem.Courier.User))
                        break;
                    courierModel = allCouriers.Single(c => c.Courier == oldItem.Courier.User);
                    // Matches the on-way removal: the courier goes back to waiting only when no
                    // OnWay or Delivered delivery of theirs remains.
                    if (allDeliveries.Any(d => d.Courier?.User != null && d.Courier.User == courierModel.Courier && d.Status.In(DeliveryStatus.OnWay, DeliveryStatus.Delivered)))
                    {
                        break;
                    }
                    courierModel.IsOnWay = false;
                    courierModel.LastClosedDeliveryTime = DateTime.Now;
                    break;

            }
        }

        /// <summary>
        /// Newly opened sessions add eligible couriers with the session open time given; closed
        /// sessions remove those users if present.
        /// </summary>
        private void PersonalSessions_Changed(PersonalSessionsChangedEventArgs args)
        {
            foreach (var openedSession in args.OpenedSessions)
            {
                AddCourierIfNeeded(openedSession.Key, openedSession.Value.OpenTime);
            }

            foreach (var closedSessionUser in args.ClosedSessions)
            {
                RemoveCourierIfNeeded(closedSessionUser);
            }
        }

        /// <summary>
        /// Adds nothing for users without the courier permission or already listed. When no open
        /// time is passed, it is read from the user's personal session; a user without an open
        /// session is not added.
        /// </summary>
        private void AddCourierIfNeeded(IUser user, DateTime? sessionOpenTime = null)
        {
            if (!user.Allowed(Permission.CAN_DELIVERY_COURIER) || allCouriers.Any(c => c.Courier == user))
                return;
            var openTime = sessionOpenTime ?? (Services.Users.GetAllPersonalSessions().TryGetValue(user, out var sessionPair)
                ? sessionPair.OpenTime
                : null);
            
            if (!openTime.HasValue) 
                return;
            allCouriers.Add(GetNewCourierModel(user, openTime.Value));
        }

        /// <summary>
        /// Returns whether a courier was removed; UserChanged relies on this result.
        /// </summary>
        private bool RemoveCourierIfNeeded(IUser user)
        {
            if (allCouriers.All(c => c.Courier != user))
                return false;
            var courier = allCouriers.Single(c => c.Courier == user);
            allCouriers.Remove(courier);
            return true;
        }

        /// <summary>
        /// Ends both stream subscriptions before the base class disposes the registered
        /// disposables.
        /// </summary>
        protected override void DisposeCore()
        {
            personalSessionSubscribe.Dispose();
            userChangedSubscribe.Dispose();
            base.DisposeCore();
        }

        #region Properties

        public static readonly DependencyProperty WaitingForCourierDeliveriesFilterSearchStringProperty;

        private static readonly DependencyPropertyKey CouriersOnWayCountPropertyKey;
        public static readonly DependencyProperty CouriersOnWayCountProperty;

        private static readonly DependencyPropertyKey WaitingCouriersCountPropertyKey;
        public static readonly DependencyProperty WaitingCouriersCountProperty;

        private static readonly DependencyPropertyKey AverageWaitingTimePropertyKey;
        public static readonly DependencyProperty AverageWaitingTimeProperty;

        private static readonly DependencyPropertyKey AverageWaitingTimePercentPropertyKey;
        public static readonly DependencyProperty AverageWaitingTimePercentProperty;

        public string WaitingForCourierDeliveriesFilterSearchString
        {
            get { return (string)GetValue(WaitingForCourierDeliveriesFilterSearchStringProperty); }
            set { SetValue(WaitingForCourierDeliveriesFilterSearchStringProperty, value); }
        }
        
        /// <summary>
        /// Static dependency-property callback that forwards to the instance method.
        /// </summary>
        private static void WaitingForCourierDeliveriesFilterSearchStringChanged_UpdateCache(WaitingForCourierDeliveriesListModel self, DpChangedEventArgs<string> e) => 
            self.WaitingForCourierDeliveriesFilterSearchStringChanged();

        /// <summary>
        /// Values written by the tracker through the private keys; these accessors only read them.
        /// </summary>
        public int CouriersOnWayCount => (int)GetValue(CouriersOnWayCountProperty);
        public int WaitingCouriersCount => (int)GetValue(WaitingCouriersCountProperty);
        public TimeSpan AverageWaitingTime => (TimeSpan)GetValue(AverageWaitingTimeProperty);
        public string AverageWaitingTimePercent => (string)GetValue(AverageWaitingTimePercentProperty);

        #endregion Properties
    }
}
