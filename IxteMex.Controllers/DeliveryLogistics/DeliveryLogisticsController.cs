/*
 * Drives automatic courier assignment for deliveries. Changes in the delivery model's status
 * collections, in courier personal sessions and in logistics settings each push a log text into a
 * subject. After 15 quiet seconds that subject builds a request from pending deliveries and
 * available couriers and sends it to the delivery logistics service. The answer is validated and
 * applied under lockToApplyResult; if its deliveries cannot be locked, it is cached and retried as
 * locks are released. A second throttled subject requests couriers' come-back times, and their
 * result triggers assignment again. Both requests need logistics enabled, a connected server and a
 * held license connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Subjects;
using System.Reactive.Linq;
using System.Collections.Specialized;
using log4net;
using Brarovo.Data;
using Brarovo.Common;
using Brarovo.Common.Extensions;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Licensing;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Controllers.Core;
using IxteMex.Localization.Resources;
using Brarovo.Licensing.Core;
using CollectionHelper = Brarovo.Framework.Common.CollectionHelper;
using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;

namespace IxteMex.Controllers.DeliveryLogistics
{
    /// <summary>
    /// The route lists, the cached response and the released-lock subscription are shared between
    /// dispatcher-driven handlers and service callbacks. They are guarded by lockToApplyResult and
    /// indexSyncObject.
    /// </summary>
    internal sealed class DeliveryLogisticsController : Controller
    {
        private readonly IDeliveryLogisticsModel logisticsModel;
        /// <summary>
        /// Disposed explicitly in DisposeCore, unlike the subscriptions handed to AddDisposable.
        /// </summary>
        private readonly IDisposable personalSessionSubscribe;

        private log4net.ILog logisticLog;

        /// <summary>
        /// The logger is created on first use and named after the runtime type.
        /// </summary>
        private log4net.ILog LogisticLog => logisticLog ?? (logisticLog = LogFactory.Instance.GetLogger(GetType()));

        /// <summary>
        /// Non-null while the module license connection is held. Assignment and come-back
        /// calculation both return early while it is null.
        /// </summary>
        private IDisposable licenseConnection;

        /// <summary>
        /// Resolved from the container on every access rather than cached.
        /// </summary>
        private static IMainThreadDispatcher MainThreadDispatcher
            => Brarovo.Framework.Common.DependencyInjection.DiHelper.Container.Resolve<IMainThreadDispatcher>();

        /// <summary>
        /// Every order sent for distribution carries this weight.
        /// </summary>
        private const int DefaultDeliveryWeight = 1;

        /// <summary>
        /// Passed when requesting the singular license connection, and used to name the module in
        /// the error shown when no license is available.
        /// </summary>
        private const int DeliveryLogisticsModuleId = 1700;

        /// <summary>
        /// Window for every time comparison here: overdue deliveries, far-future deliveries, stale
        /// come-back times and old delivered deliveries. With now at 20:00, a delivery due 05:00 is
        /// 15 h late and gets a warning. One due 11:00 tomorrow is 15 h ahead and is skipped
        /// silently.
        /// </summary>
        private readonly TimeSpan allowedDifferenceDeliveryTime = TimeSpan.FromHours(14);

        /// <summary>
        /// Used as the format string of InfoFormat; {0} receives a title framed by separator lines.
        /// </summary>
        private readonly string logHeaderFormat = Environment.NewLine +
                                                  "================================================================================" +
                                                  Environment.NewLine + "{0}" + Environment.NewLine +
                                                  "================================================================================";

        /// <summary>
        /// Each trigger pushes a text that describes it. Throttling passes on only the last text of
        /// a burst, so AssignCouriersToOrders logs only that one.
        /// </summary>
        private readonly Subject<string> assignCouriersToOrdersSubject = new Subject<string>();
        /// <summary>
        /// Pushed when a delivered or cancelled delivery belongs to a courier who is coming back;
        /// throttled the same way as assignment.
        /// </summary>
        private readonly Subject<Unit> calculateCourierComeBackTimeSubject = new Subject<Unit>();
        /// <summary>
        /// Route lists from the most recently applied results. SetActualCouriersRouteLists keeps at
        /// most one list per courier. Route-list printing reads and prunes them under
        /// lockToApplyResult.
        /// </summary>
        private readonly ICollection<CourierRouteList> actualCouriersRouteLists = new List<CourierRouteList>();
        /// <summary>
        /// Each error type is shown to the user only the first time it arrives. Nothing in this
        /// class removes entries, so later repeats are only logged.
        /// </summary>
        private readonly IList<RequestErrorType> displayedErrors = new List<RequestErrorType>();

        /// <summary>
        /// Serialises applying a response with printing route lists, because both read and change
        /// actualCouriersRouteLists.
        /// </summary>
        private readonly object lockToApplyResult = new object();

        internal DeliveryLogisticsController()
        {
            logisticsModel = ModelFactory.GetDeliveryLogistics();
            LogisticLog.Info("Logistics started.");
            LogisticLog.InfoFormat("Logistics enabled: {0}, Address: {1}", Services.DeliveryLogistics.IsEnabled, Services.DeliveryLogistics.DeliveryTerminalAddress);

            // The handlers attached here mostly react only to Add notifications and read exactly
            // one item from each.
            logisticsModel.TimeToCookDeliveries.CollectionChanged += TimeToCookDeliveries_CollectionChanged;
            logisticsModel.DeliveriesInCookingOrWaitingStatuses.CollectionChanged +=
                DeliveriesInCookingOrWaitingStatuses_CollectionChanged;
            logisticsModel.OnWayDeliveries.CollectionChanged += DeliveriesWithOnWayStatus_CollectionChanged;
            logisticsModel.DeliveredDeliveries.CollectionChanged += DeliveriesWithDeliveredStatus_CollectionChanged;
            logisticsModel.ClosedOrCancelledDeliveries.CollectionChanged +=
                DeliveriesWithClosedOrCancelledStatus_CollectionChanged;
            AddDisposable(logisticsModel.BeforeSendDeliveriesPropertyObserver.Subscribe(BeforeSendDeliveries_PropertyChanged));
            // Session changes are marshalled to the UI dispatcher before PersonalSessions_Changed
            // runs.
            personalSessionSubscribe = Services.Users.PersonalSessionsChanged.ObserveOn(
                UiDispatcher.DispatcherScheduler).Subscribe(PersonalSessions_Changed);
            // Settings updates may enable or disable logistics, which acquires or releases the
            // license before assignment is retried.
            SubscribeOnServerEntityChange<ILogisticsSettings>(LogisticsSettingsUpdatedHandler);

            // Throttle drops every value followed by another within 15 seconds. A burst of status
            // changes therefore causes one assignment run, 15 seconds after the last change, on
            // the UI dispatcher.
            AddDisposable(assignCouriersToOrdersSubject
                .Throttle(TimeSpan.FromSeconds(15))
                .ObserveOn(UiDispatcher.DispatcherScheduler)
                .Subscribe(AssignCouriersToOrders));
            AddDisposable(calculateCourierComeBackTimeSubject
                .Throttle(TimeSpan.FromSeconds(15))
                .ObserveOn(UiDispatcher.DispatcherScheduler)
                .Subscribe(_ => { CalculateCouriersComeBackTimeIfNeeded(); }));

            // Must run before the first calculation, because both requests bail out while
            // licenseConnection is null.
            UpdateLicenseConnection();

            // A sent come-back request triggers assignment from its result handler. An immediate
            // assignment is queued only when no such request went out.
            if (!CalculateCouriersComeBackTimeIfNeeded())
            {
                assignCouriersToOrdersSubject.OnNext(DeliveryLogisticLogHelper.LogisticsInited());
            }
        }

        private void LogisticsSettingsUpdatedHandler()
        {
            // True only when logistics is enabled and a license connection is held or newly
            // obtained. When disabled, the license has already been released and nothing is
            // queued.
            if (UpdateLicenseConnection())
            {
                var service = Services.DeliveryLogistics;
                assignCouriersToOrdersSubject.OnNext(
                    DeliveryLogisticLogHelper.LogisticsSettingsChanged(service.IsEnabled, service.DeliveryTerminalAddress));
            }
        }

        private void TimeToCookDeliveries_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // Single() throws if one notification carries several items, so the model is
                // expected to add items one at a time.
                var delivery = e.NewItems.Cast<IDeliveryInfoModel>().Single();

                assignCouriersToOrdersSubject.OnNext(
                    DeliveryLogisticLogHelper.TimeToCookDeliveriesAdded(delivery));
            }
        }

        private void DeliveriesInCookingOrWaitingStatuses_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    {
                        var delivery = e.NewItems.Cast<IDeliveryInfoModel>().Single();

                        assignCouriersToOrdersSubject.OnNext(
                            DeliveryLogisticLogHelper.CookingCompletedOrWaitingDeliveriesAdded(delivery));
                        break;
                    }
                // Removal from cooking/waiting counts only when the delivery went back to New
                // before cooking started. In that case it returns to the time-to-cook pool and
                // assignment is rerun.
                case NotifyCollectionChangedAction.Remove:
                    {
                        var delivery = e.OldItems.Cast<IDeliveryInfoModel>().Single();

                        if (IsNewAndNotCookingStartDelivery(delivery))
                        {
                            assignCouriersToOrdersSubject.OnNext(
                                DeliveryLogisticLogHelper.CookingStartedDeliveriesBackToWaitingToCook(delivery));
                        }
                        break;
                    }
            }
        }

        private void DeliveriesWithOnWayStatus_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action != NotifyCollectionChangedAction.Add) { return; }

            // Only Add notifications reach here, each with a single delivery.
            var delivery = e.NewItems.Cast<IDeliveryInfoModel>().Single();

            // Check for subject to print route list, when courier takes an order
            if (delivery.Status == DeliveryStatus.OnWay
                && delivery.Courier?.User != null)
            {
                // Printing is decided per courier when one of their deliveries goes on the way.
                PrintCourierRouteListIfNeeded(delivery.Courier.User);
            }
        }

        private void DeliveriesWithDeliveredStatus_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action != NotifyCollectionChangedAction.Add) { return; }

            var delivery = e.NewItems.Cast<IDeliveryInfoModel>().Single();

            // Deliveries without a courier user cannot change any courier's state, so they are
            // ignored.
            if (delivery.Courier?.User == null) { return; }

            // A delivered order can change the estimated return of a courier heading back, so only
            // that recalculation is queued, not assignment.
            if (IsCourierComeBack(delivery.Courier.User))
            {
                calculateCourierComeBackTimeSubject.OnNext(Unit.Default);
            }
        }

        private void DeliveriesWithClosedOrCancelledStatus_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action != NotifyCollectionChangedAction.Add) { return; }

            var delivery = e.NewItems.Cast<IDeliveryInfoModel>().Single();

            // A cancelled delivery of a returning courier recalculates come-back times. Any other
            // closed or cancelled one, including a cancellation for a courier not coming back,
            // reruns assignment only if the courier now has no on-way or delivered deliveries.
            if (delivery.Courier?.User == null) { return; }

            // Cancelled order of a courier who is coming back
            if (delivery.Status == DeliveryStatus.Cancelled
                && IsCourierComeBack(delivery.Courier.User))
            {
                calculateCourierComeBackTimeSubject.OnNext(Unit.Default);
            }
            // Free Courier
            else if (IsFreeCourier(delivery.Courier.User))
            {
                assignCouriersToOrdersSubject.OnNext(
                    DeliveryLogisticLogHelper.DeliveriesWithClosedOrCancelledStatusAdded(delivery));
            }
        }

        private void BeforeSendDeliveries_PropertyChanged(IDeliveryInfoModel delivery)
        {
            if (delivery == null)
            {
                throw new ArgumentNullException(nameof(delivery));
            }

            // Property changes of deliveries awaiting dispatch rerun assignment; throttling merges
            // rapid edits.
            assignCouriersToOrdersSubject.OnNext(
                DeliveryLogisticLogHelper.DeliveryPropertyChanged(delivery));
        }

        private void PersonalSessions_Changed(PersonalSessionsChangedEventArgs args)
        {
            // Opened sessions are pairs whose key is the user, while closed sessions are users
            // directly. Both are narrowed to users with the courier permission.
            var newCouriersSessions = args.OpenedSessions.Select(s => s.Key)
                .Where(u => u.Allowed(Permission.CAN_DELIVERY_COURIER)).ToList();
            var closedCouriersSessions = args.ClosedSessions
                .Where(u => u.Allowed(Permission.CAN_DELIVERY_COURIER)).ToList();

            // Sessions of non-courier users don't affect distribution and trigger nothing.
            if (newCouriersSessions.Any() || closedCouriersSessions.Any())
            {
                assignCouriersToOrdersSubject.OnNext(
                    DeliveryLogisticLogHelper.PersonalSessionChanged(newCouriersSessions, closedCouriersSessions));
            }
        }

        /// <summary>
        /// New delivery with an auto change of status to "waiting for prepare"
        /// and delivery with change of status by the cook.
        /// </summary>
        private bool IsNewAndNotCookingStartDelivery(IDeliveryInfoModel delivery)
        {
            // The int cast relies on DeliveryOrderStatus being declared in process order. Any
            // status numerically below CookingStarted counts as not yet cooking.
            return delivery.Status == DeliveryStatus.New
                   && (int)delivery.DeliveryOrderStatus < (int)DeliveryOrderStatus.CookingStarted;
        }

        /// <returns>
        /// True - if the delivery has not been sent yet.
        /// False - otherwise.
        /// </returns>
        private static bool CanChangeDelivery(IDeliveryOrder order)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            // Waiting and New are the only statuses treated as unsent. Split orders are filtered
            // through this so that sent parts are never changed.
            return order.Delivery.Status.In(DeliveryStatus.Waiting,
                DeliveryStatus.New);
        }

        /// <summary>
        /// Free means: the courier is not deleted and has no deliveries
        /// that are on the way or delivered.
        /// </summary>
        private bool IsFreeCourier(IUser courier)
        {
            if (courier == null)
            {
                throw new ArgumentNullException(nameof(courier));
            }

            // A courier with one order on the way, or one delivered but not closed, is not free. A
            // courier whose deliveries are all closed or cancelled is free unless deleted.
            return !(courier.Deleted || logisticsModel.OnWayDeliveries.Concat(logisticsModel.DeliveredDeliveries)
                .Any(d => d.Courier?.User != null &&
                          courier.Equals(d.Courier.User)));
        }

        private bool IsCourierComeBack(IUser courier)
        {
            if (courier == null)
            {
                throw new ArgumentNullException(nameof(courier));
            }
            // The come-back decision is made by the model; this wrapper only rejects null.
            return logisticsModel.IsCourierComeBack(courier);
        }

        private static IEnumerable<IUser> GetAllCouriers()
        {
            // Returns a lazy query, so every enumeration reads the current personal sessions
            // again.
            return Services.Users.GetAllPersonalSessionsUsers().Where(u => u.Allowed(Permission.CAN_DELIVERY_COURIER));
        }

        private bool UpdateLicenseConnection()
        {
            if (Services.DeliveryLogistics.IsEnabled)
            {
                // An existing connection is kept; a new one is requested only when none is held.
                return CheckExistingConnectionOrGetNew();
            }

            // Disabling logistics gives the license back so the module connection is freed.
            ReleaseLicense();
            return false;
        }

        private bool CheckExistingConnectionOrGetNew()
        {
            // Repeated settings updates reuse the held connection instead of requesting another.
            if (licenseConnection != null) { return true; }
            try
            {
                // Blocks on the returned task while pumping messages, so the UI keeps processing
                // while the license server answers.
                licenseConnection = MainThreadDispatcher.ExecuteWithMessagePumping(Services.License.GetSingularConnections(DeliveryLogisticsModuleId)).Result;
                return true;
            }
            catch (InsufficientLicenseException)
            {
                // Only a missing license is caught and reported to the user. Other exceptions from
                // the request propagate to the caller.
                Services.Messages.AddErrorMessage(
                    string.Format(Brarovo.Licensing.Core.Properties.Resources.RestrictionCannotGetConnection,
                        ModuleId.GetName(DeliveryLogisticsModuleId)), MessagesResources.Delivery);
                return false;
            }
        }

        private void ReleaseLicense()
        {
            // Nulling the field makes the assignment gates fail until a new connection is
            // obtained.
            if (licenseConnection != null)
            {
                licenseConnection.Dispose();
                licenseConnection = null;
            }
        }

        private void AssignCouriersToOrders(string eventInfoText)
        {
            // Logged before the gates, so every throttled trigger leaves a trace even when nothing
            // is sent.
            LogisticLog.Info(eventInfoText);

            if (!Services.DeliveryLogistics.IsEnabled || Services.RmsConnection.ConnectionStatus != ConnectionStatus.Connected
                || licenseConnection == null)
            {
                return;
            }

            // Deliveries without a source are sent as they are, from both the time-to-cook and
            // cooking/waiting collections. Each one is reloaded as its current front entity.
            var independentDeliveries =
                logisticsModel.TimeToCookDeliveries.Concat(logisticsModel.DeliveriesInCookingOrWaitingStatuses)
                    .Where(d => !d.BaseOrder.Delivery.SourceId.HasValue)
                    .Select(d => Services.FrontEntities.Get<IDeliveryOrderEntity>(d.BaseOrder.Id));

            // Split deliveries share a SourceId, and only the first one of each group in
            // cooking/waiting is sent. For three splits of one source, one order goes out;
            // applying the result later extends it to all splits through GetSplitDeliveryOrders.
            var deliveriesByMaster = logisticsModel.DeliveriesInCookingOrWaitingStatuses
                .Where(d => d.BaseOrder.Delivery.SourceId.HasValue)
                .GroupBy(d => d.BaseOrder.Delivery.SourceId)
                .Select(group => group.First())
                .Select(d => Services.FrontEntities.Get<IDeliveryOrderEntity>(d.BaseOrder.Id));

            var deliveries = independentDeliveries.Concat(deliveriesByMaster).ToList();

            // Couriers already chosen by hand stay eligible even if settings exclude them from
            // distribution.
            var couriersSelectedManually = deliveries
                .Where(d => d.Delivery.Courier != null && d.Delivery.IsCourierSelectedManually)
                .Select(d => d.Delivery.Courier)
                .Distinct()
                .ToList();

            // Free couriers excluded in settings are dropped, unless one of the pending deliveries
            // was manually given to them.
            var allFreeCouriers = GetAllCouriers()
                .Where(c => IsFreeCourier(c) &&
                            (!Services.Config.LogisticsSettings.UsersExcludedFromDistribution.Contains(c) ||
                             couriersSelectedManually.Contains(c)))
                .ToList();

            var now = DateTime.Now;
            var allCouriersComeBackTimes = Services.FrontEntities.GetAll<IEstimatedCourierComeBackTime>();
            // Each returning courier is paired with its stored estimate. Couriers without one, or
            // whose estimate is older than the window, are dropped. SingleOrDefault throws if a
            // courier has two estimates.
            var allComeBackCouriers = GetAllCouriers().Where(IsCourierComeBack).ToDictionary(c => c, c => allCouriersComeBackTimes.SingleOrDefault(t => t.CourierId == c.Id))
                .Where(pair => pair.Value != null && pair.Value.ComeBackTime > now - allowedDifferenceDeliveryTime)
                .ToList();

            // Deliveries due more than the window in the past are warned about. Those due more
            // than the window ahead are held back until they come closer.
            var deliveriesWithInappropriateTime = deliveries
                .Where(d => now - d.Delivery.DeliverTime > allowedDifferenceDeliveryTime).ToList();

            var futureDeliveries = deliveries
                .Where(d => d.Delivery.DeliverTime - now > allowedDifferenceDeliveryTime).ToList();

            // Removal happens after both lists are built, so they are computed over the same full
            // set.
            CollectionHelper.Remove(deliveries, deliveriesWithInappropriateTime);
            CollectionHelper.Remove(deliveries, futureDeliveries);

            // Order numbers are quoted and comma-joined, for example '101', '102', into the
            // warning text.
            if (deliveriesWithInappropriateTime.Any())
            {
                var orderNumbers =
                    string.Join(", ", deliveriesWithInappropriateTime.Select(d => $"'{d.Number}'"));

                var problem = string.Format(BrdLocalResources.CanNotDestribureObsoleteDeliveryFormat, orderNumbers);
                var message = string.Format(BrdLocalResources.ErrorInDestributionOfDeliveriesFormat, problem);
                Services.Messages.AddWarningMessage(message, MessagesResources.Delivery);
            }

            if (deliveries.Count != 0)
            {
                // No request is sent without at least one delivery and one free or returning
                // courier.
                if (allFreeCouriers.Count != 0 || allComeBackCouriers.Count != 0)
                {
                    AssignCouriersToOrders(deliveries, allFreeCouriers, allComeBackCouriers);
                }
            }
        }

        private void PrintCourierRouteListIfNeeded(IUser courier)
        {
            if (courier == null)
            {
                throw new ArgumentNullException(nameof(courier));
            }

            if (!Services.Config.LogisticsSettings.PrintCourierRouteList)
            {
                return;
            }

            //Still courier has assigned orders, printing doesn't need
            if (logisticsModel.HasCourierNotSentDeliveries(courier))
            {
                // The route list prints only once the courier has taken every assigned order, on
                // the last one going out.
                return;
            }

            lock (lockToApplyResult)
            {
                // Nothing to print before any result has been applied.
                if (ActualCouriersRouteLists == null || ActualCouriersRouteLists.Count == 0)
                {
                    return;
                }

                // There is no need to print if the courier's route list has 0 or 1 order
                if (!ActualCouriersRouteLists.Any(l => l.Courier == courier &&
                                                       l.Deliveries.Count > 1))
                {
                    return;
                }

                // Single holds because SetActualCouriersRouteLists keeps one list per courier.
                var actualCourierRouteList = ActualCouriersRouteLists.Single(l => l.Courier == courier);
                // Ids of this courier's deliveries now on the way; the route list is cut down to
                // these.
                var onWayDeliveriesIds = logisticsModel.OnWayDeliveries
                    .Where(d => d.Courier?.User != null &&
                                d.Courier?.User == courier)
                    .Select(d => d.BaseOrder.Delivery.Id).ToList();

                // Orders that are not on the way with the courier are removed from the route list
                foreach (var order in actualCourierRouteList.Deliveries.ToList())
                {
                    if (!onWayDeliveriesIds.Contains(order.Delivery.Id))
                    {
                        actualCourierRouteList.Deliveries.Remove(order);
                    }
                }

                // Example: a route of three where one order was reassigned prints with the two
                // remaining. If only one remains, nothing prints.
                if (actualCourierRouteList.Deliveries.Count > 1)
                {
                    PrintManager.PrintCourierRouteList(actualCourierRouteList, Services.Orders.GetDefaultTable().GetSection());
                }

                // The list is dropped whether printed or not, so each applied route prints at most
                // once.
                ActualCouriersRouteLists.Remove(actualCourierRouteList);
            }
        }

        protected override void DisposeCore()
        {
            logisticsModel.TimeToCookDeliveries.CollectionChanged -= TimeToCookDeliveries_CollectionChanged;
            logisticsModel.DeliveriesInCookingOrWaitingStatuses.CollectionChanged -=
                DeliveriesInCookingOrWaitingStatuses_CollectionChanged;
            logisticsModel.OnWayDeliveries.CollectionChanged -=
                DeliveriesWithOnWayStatus_CollectionChanged;
            logisticsModel.DeliveredDeliveries.CollectionChanged -=
                DeliveriesWithDeliveredStatus_CollectionChanged;
            logisticsModel.ClosedOrCancelledDeliveries.CollectionChanged -=
                DeliveriesWithClosedOrCancelledStatus_CollectionChanged;
            // Only the handlers attached in the constructor and the session subscription are
            // undone here. Subscriptions passed to AddDisposable are left to the base controller.
            personalSessionSubscribe.Dispose();
            base.DisposeCore();
        }

        #region AssignCouriersToOrders

        private ICollection<CourierRouteList> ActualCouriersRouteLists => actualCouriersRouteLists;

        private void AssignCouriersToOrders(IEnumerable<IDeliveryOrderEntity> deliveries,
            ICollection<IUser> allFreeCouriers, ICollection<KeyValuePair<IUser, IEstimatedCourierComeBackTime>> allComeBackCouriers)
        {
            if (deliveries == null)
            {
                throw new ArgumentNullException(nameof(deliveries));
            }
            if (allFreeCouriers == null)
            {
                throw new ArgumentNullException(nameof(allFreeCouriers));
            }
            if (allComeBackCouriers == null)
            {
                throw new ArgumentNullException(nameof(allComeBackCouriers));
            }

            // A new request supersedes any response still waiting for locks, so its retry
            // subscription is dropped first.
            DisposeLocksSubscription();

            var request = Converter.ConvertToAssignationCouriersToOrdersRequest(allFreeCouriers, allComeBackCouriers, deliveries,
                Services.DeliveryLogistics.DeliveryTerminalAddress);

            // The converter may yield no orders; then nothing is logged or sent.
            if (request.Orders.Count == 0)
            {
                return;
            }

            LogisticLog.InfoFormat(logHeaderFormat, "DeliveryLogistics: Request before sending to RMS");
            LogisticLog.InfoFormat("{0}{1}", Environment.NewLine, DeliveryLogisticLogHelper.AssignCouriersToOrderRequestInfo(request));

            // The result arrives in AssignCouriersResultHandler; failures of the async call go to
            // ErrorCancelAsyncCallHandler.
            Services.DeliveryLogistics.SendAssignCouriersToOrdersRequest(request,
                AssignCouriersResultHandler, ErrorCancelAsyncCallHandler);
        }

        private bool CalculateCouriersComeBackTimeIfNeeded()
        {
            // Same gates as assignment. Returning false tells the constructor to queue assignment
            // directly.
            if (!Services.DeliveryLogistics.IsEnabled || Services.RmsConnection.ConnectionStatus != ConnectionStatus.Connected
                || licenseConnection == null)
            {
                return false;
            }

            var allComeBackCouriers = GetAllCouriers().Where(c => logisticsModel.IsCourierComeBack(c)).ToList();
            return CalculateCouriersComeBackTime(allComeBackCouriers);
        }


        private bool CalculateCouriersComeBackTime(IList<IUser> couriers)
        {
            if (couriers == null)
                throw new ArgumentNullException(nameof(couriers));

            var now = DateTime.Now;
            // Uses each courier's last delivered delivery, dropping those delivered more than the
            // window ago.
            var deliveredDeliveries = couriers
                .Select(c => logisticsModel.GetLastDeliveredDeliveryByCourier(c)).Where(d => d.ActualTime > now - allowedDifferenceDeliveryTime).ToList();

            // False means no request was sent, so no result handler will trigger assignment.
            if (!deliveredDeliveries.Any())
            {
                return false;
            }


            var request = Converter.ConvertToCalculateCouriersComeBackTimeRequest(deliveredDeliveries,
                Services.DeliveryLogistics.DeliveryTerminalAddress);

            LogisticLog.InfoFormat(logHeaderFormat, "Calculate courier come back time: Request before sending to RMS");
            LogisticLog.InfoFormat("{0}{1}", Environment.NewLine, DeliveryLogisticLogHelper.CalculateCouriersComeBackTimeInfo(request));

            // The result handler saves the times and then queues assignment.
            Services.DeliveryLogistics.SendCalculateCourierComeBackTime(request,
                CalculateCourierComeBackTimeResultHadler, ErrorCancelAsyncCallHandler);

            return true;
        }

        #region Helping constructs for push logistics result in correct order

        /// <summary>
        /// Guards the released-lock subscription. OnLockReleased takes this lock before
        /// lockToApplyResult, and nested locking of it on the same thread is allowed because
        /// Monitor locks are reentrant.
        /// </summary>
        private readonly object indexSyncObject = new object();

        private void DisposeLocksSubscription()
        {
            lock (indexSyncObject)
            {
                if (releasedLocksSubscription != null)
                {
                    releasedLocksSubscription.Dispose();
                    releasedLocksSubscription = null;
                }
            }
        }

        /// <returns>
        /// True - if clear changes.
        /// False - if some changes were made by user.
        /// </returns>
        private bool ApplyCouriersToOrders(AssignCouriersToOrdersResponseDto response)
        {
            // True means the response needs no retry, either because it was discarded by
            // validation or because it was applied. False means it was cached to retry when a lock
            // is released.
            if (response == null)
            {
                throw new ArgumentNullException(nameof(response));
            }
            lock (lockToApplyResult)
            {
                // A non-null text means the response is stale or failed. It is logged and
                // discarded, and no retry is scheduled.
                var logisticsInfo = Validate(response);
                if (logisticsInfo != null)
                {
                    LogisticLog.InfoFormat(logisticsInfo);
                    return true;
                }
                return TryApplyResult(response);
            }
        }

        private string Validate(AssignCouriersToOrdersResponseDto response)
        {
            // A service error discards the whole response. The user sees each error type once;
            // every occurrence is logged.
            if (response.ErrorType != RequestErrorType.WITHOUT_ERROR)
            {
                var problem = string.Format("{0}", response.ErrorType);
                var  message = string.Format(BrdLocalResources.ErrorInDestributionOfDeliveriesFormat, problem);
                LogisticLog.ErrorFormat("Error in logistics service with message: {0}", message);
                if (!displayedErrors.Contains(response.ErrorType))
                {
                    Services.Messages.AddErrorMessage(message, MessagesResources.Delivery);
                    displayedErrors.Add(response.ErrorType);
                }
                return DeliveryLogisticLogHelper.ErrorInLogisticsService(response.ErrorType.ToString());
            }

            // A response without routes may still carry order errors, so it passes validation.
            if (response.Routes == null)
            {
                return null;
            }

            var couriersRouteLists = Converter.ConvertRoutes(response.Routes).ToList();

            // A null route means its courier closed their personal session after the request was
            // sent, so the result no longer matches the available couriers.
            if (couriersRouteLists.Any(route => route == null))
            {
                return DeliveryLogisticLogHelper.CourierHasLoggedOut();
            }

            // A courier in the result who already has an order on the way would receive orders
            // planned as if they were free, so the result is discarded.
            if (couriersRouteLists.SelectMany(route =>
                    Services.FrontEntities.GetAll<IDeliveryOrderEntity>(
                        order => order.Delivery.Status == DeliveryStatus.OnWay &&
                                 route.Courier.Equals(order.Delivery.Courier))).Any())
            {
                return DeliveryLogisticLogHelper.CourierNowOnWay();
            }

            // If any split of a routed delivery was sent or delivered meanwhile, the distribution
            // is discarded.
            if (GetDeliveriesWithCouriers(response.Routes).Any(delivery =>
                    Services.Deliveries.GetSplitDeliveryOrders(delivery).Any(order => 
                        order.Delivery.Status.In(DeliveryStatus.OnWay, DeliveryStatus.Delivered))))
            {
                return DeliveryLogisticLogHelper.OneOfSplitDeliveriesNowOnWay();
            }
            return null;
        }

        private bool TryApplyResult(AssignCouriersToOrdersResponseDto response)
        {
            if (response == null)
            {
                throw new ArgumentNullException(nameof(response));
            }

            // Routed and errored deliveries, widened to all their unsent splits.
            var deliveries = GetAllDeliveriesFromResponse(response);

            // Nothing to change counts as applied, so no retry is scheduled.
            if (deliveries.Count == 0) { return true; }

            // GetNewLockSilent tries to lock all the deliveries together. If the lock succeeds, it
            // is released when the using block ends, after saving.
            using (var locker = Services.Locks.GetNewLockSilent(deliveries))
            {
                // Some delivery is being edited elsewhere. The response is kept and retried from
                // OnLockReleased.
                if (!locker.IsSuccessLock)
                {
                    SaveResultToCacheAndBindLock(deliveries, response);
                    LogisticLog.InfoFormat(DeliveryLogisticLogHelper.CannotGetLockToApplyResult());
                    return false;
                }

                LogisticLog.InfoFormat(DeliveryLogisticLogHelper.ApplyingResultToDeliveries());

                // Changes are made on builders of the locked entities and saved with the lock
                // token.
                ApplyResult(response, locker.LockedObjects,
                    deliveries.Select(order => order.CreateBuilder()).ToList());
                return true;
            }
        }

        private void ApplyResult(AssignCouriersToOrdersResponseDto response, ILockedObjectsToken token,
            IReadOnlyCollection<IDeliveryOrderBuilder> orders)
        {
            // Route positions are cleared first, so deliveries left out of every route lose their
            // old index.
            orders.ForEach(order => { order.Delivery.IndexInCourierRoute = null; });

            if (response.Routes != null)
            {
                SetCouriersToDeliveries(
                    Converter.ConvertRoutes(response.Routes).Where(route => route != null).ToList(),
                    orders);

                // Routed deliveries no longer have a logistics problem, so only the logistics part
                // of their comment is removed.
                RemoveLastLogisticsProblem(response);
            }

            // Error problems are applied after routes, so they are written after the route
            // cleanup.
            if (response.OrdersWithErrors != null)
            {
                SetProblemToDeliveriesWithErrors(response);
            }

            var deliveryOrders = orders.Select(builder => builder.ToBaseOrder()).ToList();
            // All builders are saved in one call under the locked objects token.
            Services.FrontEntities.Save(true, token, deliveryOrders);
        }

        private static void RemoveLastLogisticsProblem(AssignCouriersToOrdersResponseDto response)
        {
            // The problem check is made on the routed delivery; the cleanup then covers each of
            // its unsent splits.
            foreach (var order in GetDeliveriesWithCouriers(response.Routes).Where(
                         order => order.Delivery.HasProblem && LogisticsProblem.ContainsLogisticsProblem(order.Delivery.ProblemComment))
                         .Select(order => Services.Deliveries.GetSplitDeliveryOrders(order).Where(CanChangeDelivery))
                         .Concat())
            {
                // If the comment holds only the logistics problem, the flag is cleared too.
                // Otherwise other problems keep the flag and only the logistics text is removed.
                if (LogisticsProblem.IsOnlyLogisticsProblem(order.Delivery.ProblemComment))
                {
                    order.Delivery.HasProblem = false;
                    order.Delivery.ProblemComment = string.Empty;
                }
                else
                {
                    order.Delivery.ProblemComment =
                        LogisticsProblem.RemoveLogisticsProblem(order.Delivery.ProblemComment);
                }
            }
        }

        private void SetProblemToDeliveriesWithErrors(AssignCouriersToOrdersResponseDto response)
        {
            var ordersWithErrors = response.OrdersWithErrors;

            // Deliveries given a courier by hand keep their state and get no logistics problem.
            foreach (var deliveryWithError in
                GetDeliveriesWithErrors(ordersWithErrors).Where(d => d.Delivery.Courier == null || !d.Delivery.IsCourierSelectedManually))
            {
                var deliveryAndSplits = Services.Deliveries.GetSplitDeliveryOrders(deliveryWithError).Where(CanChangeDelivery).ToList();
                var problemsWithCurrentDelivery = ordersWithErrors.Where(o => o.OrderId == deliveryWithError.Id).ToArray();

                foreach (var delivery in deliveryAndSplits)
                {
                    // The previous logistics problem text is reworked before this response's
                    // problems are appended.
                    delivery.Delivery.ProblemComment = LogisticsProblem.AddOrUpdateOldProblem(delivery.Delivery.ProblemComment);

                    foreach (var orderWithError in problemsWithCurrentDelivery)
                    {
                        // Each error reported for the delivery is appended in turn, so several
                        // errors accumulate in one comment.
                        delivery.Delivery.ProblemComment = GetProblem(orderWithError, response.Routes, delivery.Delivery.ProblemComment);
                    }

                    // The flag is set on every unsent split, matching the comment written to it.
                    delivery.Delivery.HasProblem = true;
                }
            }
        }

        private string GetProblem(OrderErrorDto orderWithError, IEnumerable<RouteDto> routes, string lastProblem)
        {
            // Only time-exceeded errors carry the estimated time, looked up from the route leg of
            // the same order.
            if (orderWithError.ErrorType == OrderErrorType.TIME_EXCEEDED)
            {
                return LogisticsProblem.AddProblem(lastProblem,
                    string.Format("{0}. {1} {2}", orderWithError.ErrorType,
                        BrdLocalResources.DeliveryEstimatedTimeColon,
                        GetEstimatedTimeById(routes, orderWithError.OrderId)));
            }
            if (orderWithError.ErrorType == OrderErrorType.ABOVE_WEIGHT)
            {
                return LogisticsProblem.AddProblem(lastProblem, BrdLocalResources.AboveMaxOrderCount);
            }
            if (orderWithError.ErrorType == OrderErrorType.CANNOT_GEOCODING)
            {
                return LogisticsProblem.AddProblem(lastProblem, BrdLocalResources.CanNotGeocodingOrderAddress);
            }
            if (orderWithError.ErrorType == OrderErrorType.CANNOT_DISTRIBUTE)
            {
                return LogisticsProblem.AddProblem(lastProblem, BrdLocalResources.CanNotDistributeOrder);
            }

            // Any error type not handled above throws instead of leaving the delivery without a
            // problem text.
            throw new BrarovoException($"Unknown type of logistics problem: {orderWithError.ErrorType}");
        }

        private static DateTime GetEstimatedTimeById(IEnumerable<RouteDto> routesDto, Guid deliveryId)
        {
            // Searches the legs of all routes; Single throws unless exactly one leg holds the
            // order.
            return routesDto
                .SelectMany(route => route.Path.Where(leg => leg.OrderId == deliveryId))
                .Single().Time;
        }

        private void SetCouriersToDeliveries(IReadOnlyCollection<CourierRouteList> routes, IReadOnlyCollection<IDeliveryOrderBuilder> orders)
        {
            // Route lists are stored first so that later printing sees this result.
            SetActualCouriersRouteLists(routes);

            foreach (var courierRouteList in routes)
            {
                var courier = courierRouteList.Courier;

                // The index is the 0-based position in the route. For route [A, B] where A has
                // splits A1 and A2, both splits get 0 and B gets 1.
                courierRouteList.Deliveries.ForEach((deliveryFromRoute, index) =>
                {
                    foreach (var order in Services.Deliveries.GetSplitDeliveryOrders(deliveryFromRoute).Where(CanChangeDelivery)
                                 .Join(orders, o => o.Id, o => o.Id, (_, builder) => builder))
                    {
                        // A manually chosen courier is kept; only the route position is updated.
                        if (order.Delivery.Courier == null || !order.Delivery.IsCourierSelectedManually)
                        {
                            order.Delivery.Courier = courier;
                        }

                        order.Delivery.IndexInCourierRoute = index;
                    }
                });
            }
        }

        #region Binding to lock

        /// <summary>
        /// Live only while a response is waiting for locks; disposed once it is applied or
        /// superseded.
        /// </summary>
        private IDisposable releasedLocksSubscription;
        private HashSet<Guid> deliveriesCache;
        /// <summary>
        /// Each failed attempt overwrites these, so only the latest waiting response is retried.
        /// </summary>
        private AssignCouriersToOrdersResponseDto responseCache;

        private void SaveResultToCacheAndBindLock(IEnumerable<IDeliveryOrder> orders, AssignCouriersToOrdersResponseDto response)
        {
            // Ids are the entity ids, matched against the ids reported by released locks.
            deliveriesCache = orders.ToHashSet(order => order.Id);
            responseCache = response;

            lock (indexSyncObject)
            {
                // One subscription serves repeated failures; the cache it reads is replaced
                // instead.
                if (releasedLocksSubscription == null)
                {
                    releasedLocksSubscription = Services.Locks.ReleasedLocks.Subscribe(OnLockReleased);
                }
            }
        }

        private void SetActualCouriersRouteLists(IEnumerable<CourierRouteList> couriersRouteLists)
        {
            foreach (var courierRouteList in couriersRouteLists)
            {
                // A new list replaces the courier's old one. Couriers absent from the new result
                // keep their older lists.
                if (actualCouriersRouteLists.ToList()
                        .Where(l => l.Courier == courierRouteList.Courier).ToList().Count != 0)
                {
                    actualCouriersRouteLists.Remove(
                        actualCouriersRouteLists.Single(l => l.Courier == courierRouteList.Courier));
                }
                actualCouriersRouteLists.Add(courierRouteList);
            }
        }

        private void OnLockReleased(Guid releasedId)
        {
            lock (indexSyncObject)
            {
                // Releases of unrelated entities are ignored.
                if (!deliveriesCache.Contains(releasedId)) { return; }
                // The retry runs while indexSyncObject is held. The subscription is disposed only
                // when the response is settled; if locking fails again, it is left in place for
                // the next release.
                if (ApplyCouriersToOrders(responseCache) && releasedLocksSubscription != null)
                {
                    releasedLocksSubscription.Dispose();
                    releasedLocksSubscription = null;
                }
            }
        }

        #endregion

        private static IReadOnlyCollection<IDeliveryOrderEntity> GetAllDeliveriesFromResponse(
            AssignCouriersToOrdersResponseDto response)
        {
            // Errored deliveries are expanded to their unsent splits, the same way as routed ones.
            var deliveriesWithErrors = response.OrdersWithErrors != null
                ? GetDeliveriesWithErrors(response.OrdersWithErrors)
                    .SelectMany(d => Services.Deliveries.GetSplitDeliveryOrders(d).Where(CanChangeDelivery))
                : Enumerable.Empty<IDeliveryOrderEntity>();

            // Distinct stops a delivery that is both routed and errored, or shared by splits, from
            // being locked and saved twice.
            return (response.Routes != null
                    ? GetDeliveriesWithCouriers(response.Routes)
                        .SelectMany(d => Services.Deliveries.GetSplitDeliveryOrders(d).Where(CanChangeDelivery))
                    : Enumerable.Empty<IDeliveryOrderEntity>())
                .Concat(deliveriesWithErrors)
                .Distinct()
                .ToList();
        }

        private static IEnumerable<IDeliveryOrderEntity> GetDeliveriesWithErrors(
            IEnumerable<OrderErrorDto> ordersWithErrors)
        {
            // Each error's order id is matched against Delivery.Id; Single throws if none or
            // several entities match.
            return ordersWithErrors.Select(orderWithErrors => orderWithErrors.OrderId).Distinct()
                .Select(deliveryId => ServiceFactory.Instance.FrontEntities.GetAll<IDeliveryOrderEntity>(
                        order => order.Delivery.Id == deliveryId).Single());
        }

        private static IEnumerable<IDeliveryOrderEntity> GetDeliveriesWithCouriers(IEnumerable<RouteDto> routesDto)
        {
            // Routes of couriers without a personal session are skipped.
            return Converter.ConvertRoutes(routesDto).Where(route => route != null).SelectMany(route =>
                route.Deliveries);
        }

        #endregion

        #region Handlers

        private void AssignCouriersResultHandler(AssignCouriersToOrdersResponseDto response)
        {
            LogisticLog.InfoFormat(logHeaderFormat, "Assign couriers to orders: Response from RMS");
            LogisticLog.InfoFormat("{0}{1}", Environment.NewLine, DeliveryLogisticLogHelper.AssignCouriersToOrdersResponseDtoInfo(response));
            // The return value is not used. A failed lock has already been cached and subscribed
            // for retry.
            ApplyCouriersToOrders(response);
        }

        private void CalculateCourierComeBackTimeResultHadler(
            CourierComeBackTimeResponseDto response)
        {
            LogisticLog.InfoFormat(logHeaderFormat, "Calculate courier come back time: Response from RMS");
            LogisticLog.InfoFormat("{0}{1}", Environment.NewLine, DeliveryLogisticLogHelper.CourierComeBackTimeResponseDtoInfo(response));

            // Without times, nothing is saved and assignment is not retriggered from here.
            if (response.CouriersComeBackTimes == null)
            {
                return;
            }

            // Only entries without error are saved; failed entries are skipped one by one.
            response.CouriersComeBackTimes.ForEach(comeBackTime =>
            {
                if (comeBackTime.ErrorType == RequestErrorType.WITHOUT_ERROR)
                {
                    Services.DeliveryLogistics.SaveCourierComeBackTime(
                        comeBackTime.OrderId.GetValueOrFakeDefault(),
                        comeBackTime.CourierId.GetValueOrFakeDefault(),
                        comeBackTime.ComeBackTime.GetValueOrFakeDefault());
                }
            });

            // Assignment reruns after the times are stored, so its come-back couriers read the new
            // estimates.
            assignCouriersToOrdersSubject.OnNext(DeliveryLogisticLogHelper.CouriersComeBackTimeCalculated());
        }

        private void ErrorCancelAsyncCallHandler(bool error, Exception exception)
        {
            // Only the error case is logged; a plain cancellation is ignored.
            if (error)
            {
                LogisticLog.ErrorFormat("Error while cancel async call with message:" +
                                      "\n" + "{0}" +
                                      "\n" + "Server exception:" +
                                      "\n" + "{1}",
                    exception.Message,
                    exception);
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// Turns controller data into request objects for the logistics service and turns its
        /// routes back into route lists, resolving entities through the services.
        /// </summary>
        private static class Converter
        {
            #region To Logistics

            public static AssignCouriersToOrdersRequestDto ConvertToAssignationCouriersToOrdersRequest(
                ICollection<IUser> freeCouriers,
                ICollection<KeyValuePair<IUser, IEstimatedCourierComeBackTime>> allComeBackCouriers,
                IEnumerable<IDeliveryOrderEntity> deliveries,
                string terminalAddress)
            {
                var request = new AssignCouriersToOrdersRequestDto(terminalAddress);

                // Ratings are computed over both courier groups at once, so every courier looked
                // up below has an entry.
                var couriersRating = GetCouriersRating(freeCouriers, allComeBackCouriers);
                foreach (var courier in freeCouriers)
                {
                    var rating = couriersRating[courier];
                    request.Couriers.Add(ConvertCourier(courier, rating));
                }

                // Returning couriers are sent with their come-back time as the start of working
                // hours.
                foreach (var courierComeBack in allComeBackCouriers)
                {
                    var rating = couriersRating[courierComeBack.Key];
                    request.Couriers.Add(ConvertCourier(courierComeBack.Key, rating,
                        courierComeBack.Value.ComeBackTime));
                }

                foreach (var delivery in deliveries)
                {
                    request.Orders.Add(ConvertDeliveryToOrderDto(delivery));
                }

                return request;
            }

            public static CourierComeBackTimeRequestDto ConvertToCalculateCouriersComeBackTimeRequest(
                IEnumerable<IDeliveryInfoModel> deliveredDeliveries, string terminalAddress)
            {
                var request = new CourierComeBackTimeRequestDto(terminalAddress);

                var now = DateTime.Now;

                deliveredDeliveries.ForEach(d =>
                {
                    // The start is the later of the delivery time and now; the rating is fixed at
                    // 0.
                    var courier = ConvertCourier(d.Courier.User, rating: 0, startWorkingHours: d.ActualTime);

                    var street = d.Address.Street;
                    var logisticAddress = new LogisticAddressDto(street.City.Name, street.Name, d.Address.House,
                        d.Address.Building);

                    // The order stands for the trip back from the delivered address, timed now.
                    var order = new OrderDto(d.Id, logisticAddress, now) { Number = d.Number };

                    // Keyed by courier; Add throws if one courier appears twice.
                    request.CouriersWithOrder.Add(courier, order);
                });

                return request;
            }

            #endregion

            private static IDictionary<IUser, int> GetCouriersRating(IEnumerable<IUser> freeCouriers, ICollection<KeyValuePair<IUser, IEstimatedCourierComeBackTime>> allComeBackCouriers)
            {
                // Closed, non-self-service deliveries with a close time supply each courier's
                // latest close.
                IReadOnlyList<IDeliveryOrderEntity> closedCourierDeliveries =
                    Services.FrontEntities.GetAll<IDeliveryOrderEntity>(order =>
                        order.Delivery.Status == DeliveryStatus.Closed &&
                        order.Delivery.CloseTime.HasValue &&
                        !order.IsSelfService());

                // Free couriers are ranked 0, 1, 2… by latest close, earliest first; a courier
                // with no closed delivery sorts first. Example: Z never closed, X at 10:00, Y at
                // 12:00 give Z 0, X 1, Y 2.
                var freeCouriersRating = freeCouriers
                    .Select(courier => GetMaxClosedTimeByCourier(courier,
                        closedCourierDeliveries.Where(order => order.Delivery.Courier.Equals(courier)).ToArray()))
                    .OrderBy(pair => pair.Value)
                    .Select((pair, index) => new KeyValuePair<IUser, int>(pair.Key, index))
                    .ToList();

                // Returning couriers continue after the highest free rating, starting at 1 when
                // there are no free couriers.
                int currentRatingForComeBackCourier = freeCouriersRating.Any()
                    ? freeCouriersRating.Max(p => p.Value)
                    : 0;

                // Sorted by come-back time. In the example, Q back at 13:30 gets 3 and P at 14:00
                // gets 4.
                var comeBackCouriersRating = allComeBackCouriers
                    .OrderBy(pair => pair.Value.ComeBackTime)
                    .Select(pair => new KeyValuePair<IUser, int>(pair.Key, ++currentRatingForComeBackCourier));

                // A courier present in both groups keeps the higher of its two ratings.
                return freeCouriersRating.Concat(comeBackCouriersRating)
                    .GroupBy(pair => pair.Key).ToDictionary(pair => pair.Key, pair => pair.Max(k => k.Value));
            }

            private static KeyValuePair<IUser, DateTime> GetMaxClosedTimeByCourier(
                IUser courier, 
                ICollection<IDeliveryOrder> closedDeliveries)
            {
                // With no closed deliveries the default DateTime is used, which sorts before any
                // real close time.
                var maxClosedDeliveryTime = closedDeliveries.Count == 0
                    ? new DateTime()
                    : closedDeliveries.Max(order => order.Delivery.CloseTime.Value);

                return new KeyValuePair<IUser, DateTime>(courier, maxClosedDeliveryTime);
            }

            private static OrderDto ConvertDeliveryToOrderDto(IDeliveryOrder order)
            {
                var address = order.Delivery.Address;
                var street = address.GetStreet();
                var orderDto = new OrderDto(order.Delivery.Id,
                    new LogisticAddressDto(street.City.Name, street.Name, address.House, address.Building),
                    order.Delivery.DeliverTime)
                {
                    Number = order.Number,
                    Weight = DefaultDeliveryWeight,
                    PredictedTime = order.GetEstimatedCookingCompletedTime(false)
                };

                // Pinning the courier id keeps a manual choice binding in the service's
                // distribution.
                if (order.Delivery.Courier != null && order.Delivery.IsCourierSelectedManually)
                {
                    orderDto.CourierId = order.Delivery.Courier.Id;
                }

                return orderDto;
            }

            private static CourierDto ConvertCourier(IUser courier, int rating, DateTime? startWorkingHours = null)
            {
                var now = DateTime.Now;
                // Example: a come-back time of 13:30 at 14:00 yields 14:00, since a courier cannot
                // start in the past.
                return new CourierDto(courier.Name, courier.Id)
                {
                    // Checking for delivery of the courier which has to arrive for now
                    StartWorkingHours =
                        startWorkingHours != null
                            ? new DateTime(Math.Max(startWorkingHours.Value.Ticks, now.Ticks))
                            : now,
                    Rating = rating
                };
            }

            /// <summary>
            /// Converts data transfer objects, that are getting from RMS,
            /// to courier route lists.
            /// </summary>
            /// <param name="routes"> The data transfer objects. </param>
            /// <returns>
            /// A route lists. <see cref="CourierRouteList"/>
            /// Null for a route whose courier has no open personal session.
            /// </returns>
            public static IEnumerable<CourierRouteList> ConvertRoutes(IEnumerable<RouteDto> routes)
            {
                // Users are resolved again from the current personal sessions, and each call
                // builds new CourierRouteList objects.
                return routes
                    .Select(routeDto =>
                        new
                        {
                            routeDto,
                            courier =
                                Services.Users.GetAllPersonalSessionsUsers()
                                    .SingleOrDefault(u => u.Id == routeDto.CourierId)
                        })
                    .Select(a => new {route = a, deliveries = GetDeliveriesFromPath(a.routeDto.Path).ToList()})
                    .Select(a => a.route.courier == null
                        ? null
                        : new CourierRouteList(a.route.courier, a.deliveries));
            }

            private static IEnumerable<IDeliveryOrderEntity> GetDeliveriesFromPath(IEnumerable<LegDto> path)
            {
                // Single throws if a leg's order id matches no delivery, or more than one.
                return path.Select(legDto =>
                    Services.FrontEntities.GetAll<IDeliveryOrderEntity>(order => order.Delivery.Id == legDto.OrderId).Single());
            }
        }
    }
}
