/*
 * Records and prunes a journal of "problem operation" events: user events whose type belongs to
 * the set for the current cash server routine are converted and saved, and stored ones are
 * filtered for display or deleted once stale. On the main cash only, Init subscribes to removals
 * of cafe sessions, and each removal triggers a stale-event sweep on the default scheduler. The
 * sweep, Init and Dispose share one lock and a disposed flag, so no sweep can run its deletion
 * once Dispose has returned. Queries by date range can return every terminal's events or a
 * narrowed local view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Brarovo.CashServer.Data.Entities.CashServerEntities.EventsJournal;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Enumerations;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EventsJournal;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.MainCash;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace Brarovo.CashServer.Services
{
    internal sealed class ProblemOperationsEventsService : ServiceBase, IProblemOperationsEventsService, IInitable
    {
        private readonly IMainCashService mainCashService;
        private readonly IConfigService configService;
        private readonly IEntitiesManager entitiesManager;
        private readonly ICafeSessionService cafeSessionService;
        private readonly ILocalDevicesService localDevicesService;
        /// <summary>
        /// Serialises Init, Dispose and the sweep over the disposed flag and the subscription; a
        /// sweep that takes the lock after Dispose exits without touching storage.
        /// </summary>
        private readonly object gate;
        private bool disposed;
        private IDisposable subscription;

        public ProblemOperationsEventsService(
            IMainCashService mainCashService,
            IConfigService configService,
            IEntitiesManager entitiesManager,
            ICafeSessionService cafeSessionService,
            ILocalDevicesService localDevicesService,
            IServiceProvider serviceProvider) : base(serviceProvider)
        {
            this.mainCashService = mainCashService;
            this.configService = configService;
            this.entitiesManager = entitiesManager;
            this.cafeSessionService = cafeSessionService;
            this.localDevicesService = localDevicesService;

            gate = new object();
            subscription = Disposable.Empty;
        }

        /// <summary>
        /// Event types that count as problems under every routine; both routine sets below start
        /// from these and add their own entries.
        /// </summary>
        private static readonly string[] RoutineIndependentProblemEventTypes =
            {
                "orderReturned",
                "orderCancelPrecheque",
                "exceedLimit",
                "lessThanLimit",
                "substitutionCardRegistered",
                "deletedExternalPayment",
                "deliveryOrderCreatedToBlackListUser",
                "productCookEdit",
                "returnProductsChequePrint",
            };

        /// <summary>
        /// Lookups here and in the set below ignore case, so "OrderReturned" matches
        /// "orderReturned".
        /// </summary>
        private static readonly HashSet<string> FastFoodProblemEventTypes =
            new HashSet<string>(RoutineIndependentProblemEventTypes, StringComparer.OrdinalIgnoreCase)
            {
                "deletedNewItems",
                "deletedPrintedItems",
                "inactivePriceListDocumentApplied",
            };

        private static readonly HashSet<string> NotFastFoodProblemEventTypes =
            new HashSet<string>(RoutineIndependentProblemEventTypes, StringComparer.OrdinalIgnoreCase)
            {
                "deletedPrintedItems",
                "changedOrderGuestCount",
                "changedReserveGuestCount",
                "inactivePriceListDocumentApplied",
            };

        /// <summary>
        /// Picks the set from the routine at call time, so a routine change applies to the next
        /// event without rebuilding anything.
        /// </summary>
        private bool IsProblemOperationEvent(UserEvent @event)
        {
            if (configService.Routine == CashServerRoutine.FastFood)
                return FastFoodProblemEventTypes.Contains(@event.EventType);
            return NotFastFoodProblemEventTypes.Contains(@event.EventType);
        }

        /// <summary>
        /// Does nothing after Dispose or on a non-main cash, leaving the subscription as the empty
        /// disposable set in the constructor.
        /// </summary>
        public void Init()
        {
            lock (gate)
            {
                if (disposed)
                    return;

                if (!mainCashService.IsMainCash)
                    return;

                // Only removals of session entities trigger a sweep; the session itself is
                // ignored, because the sweep re-reads all sessions and orders.
                subscription = entitiesManager.FrontEntities.GetObserverableFor<ICafeSession>()
                    .Where(e => e.EventType == EntityEventType.Removed)
                    .ObserveOn(DefaultScheduler.Instance)
                    .Subscribe(_ => DeleteOutdatedProblemOperations());
            }
        }

        /// <summary>
        /// A second call returns early, so the subscription is disposed once.
        /// </summary>
        public void Dispose()
        {
            lock (gate)
            {
                if (disposed)
                    return;

                subscription.Dispose();
                disposed = true;
            }
        }

        /// <summary>
        /// Runs on a scheduler thread; the lock keeps it from overlapping Dispose or another sweep.
        /// </summary>
        private void DeleteOutdatedProblemOperations()
        {
            lock (gate)
            {
                if (disposed)
                    return;

                var outdatedOperations = GetOutdatedProblemOperations();
                if (outdatedOperations.Count == 0)
                    return;

                Log.DebugFormat("Delete {0} problem operation event(s).", outdatedOperations.Count);
                entitiesManager.FrontEntities.Delete(outdatedOperations);
            }
        }

        private IReadOnlyCollection<ICommonGroup> GetOutdatedProblemOperations()
        {
            var allCafeSessions = entitiesManager.FrontEntities.GetAll<ICafeSession>().Where(cs => !cs.IsClosed).ToList();
            var openedCafeSessionNumbers = allCafeSessions.ToHashSet(cs => cs.Number);
            // With no open session the cutoff is now, so every undated-session, order-less event
            // older than this moment counts as stale.
            var earliestCafeSessionOpenTime = allCafeSessions.Count == 0 ? DateTime.Now : allCafeSessions.Min(cs => cs.OpenDate);

            // Any stored order, whatever its session, keeps its order and dish events alive.
            var liveOrderIds = entitiesManager.FrontEntities.GetAll<IBaseOrderEntity>().ToHashSet(o => o.Id);

            // An order or dish event with an order id is stale once its order no longer exists,
            // whatever its session. A session-bound event is stale once that session is closed or
            // gone. Any other event is stale only if it predates the earliest open session.
            Func<ICommonGroup, bool> predicate = commonEvent =>
                {
                    if (commonEvent is OrderEvent orderEvent && orderEvent.OrderId != null)
                        return !liveOrderIds.Contains(orderEvent.OrderId.Value);
                    if (commonEvent is DishesEvent dishesEvent && dishesEvent.OrderId != null)
                        return !liveOrderIds.Contains(dishesEvent.OrderId.Value);

                    if (commonEvent.Session != null)
                        return !openedCafeSessionNumbers.Contains(commonEvent.Session.Value);

                    // Example: earliest open session opened at 08:00; an event at 07:59 with no
                    // session or order id is stale, one at 08:00 is kept.
                    return commonEvent.DateTime < earliestCafeSessionOpenTime;
                };

            return entitiesManager.FrontEntities.GetAll<ICommonGroup>().Where(predicate).ToList();
        }

        /// <summary>
        /// Throws on null; types outside the routine's set are ignored without error.
        /// </summary>
        public void CreateProblemOperationEventIfRequired(UserEvent @event)
        {
            if (@event == null)
                throw new ArgumentNullException(nameof(@event));

            if (!IsProblemOperationEvent(@event))
                return;

            var problemEvent = @event.ToProblemOperationEvent();

            if (problemEvent is ProductCookEdit problemEventOfProductCookEdit)
            {
                var notSpecifiedThreshold = TimeSpan.FromMinutes(5);
                var eventTimeShift = problemEventOfProductCookEdit.DateTime - problemEventOfProductCookEdit.CookTime;
                // Example: logged at 12:10 with cook time 12:07, the shift is 3 minutes, under 5,
                // so nothing is saved; at 12:20 the shift is 13 minutes and the event is saved. A
                // missing time gives a null shift and the event is saved.
                if (eventTimeShift != null && eventTimeShift < notSpecifiedThreshold)
                    return;
            }   

            problemEvent.Save();
        }

        /// <summary>
        /// Both date bounds are inclusive.
        /// </summary>
        public IReadOnlyCollection<ICommonGroup> GetProblemOperationsEvents(bool allTerminalsEvents, DateTime begin, DateTime end)
        {
            var commonProblemOperationEvents = entitiesManager.FrontEntities.GetAll<ICommonGroup>()
                .Where(e => e.DateTime >= begin && e.DateTime <= end).ToList();

            if (allTerminalsEvents)
                return commonProblemOperationEvents;

            // Collects ids of closed orders from active sessions only; events of orders closed in
            // other sessions are not matched below.
            var closedOrdersIds = cafeSessionService.ActiveCafeSessions.SelectMany(cs => cs.GetClosedOrders().Select(order => order.Id)).ToHashSetImplicit();

            var localEvents = commonProblemOperationEvents.Where(evnt => evnt.Terminal == localDevicesService.LocalTerminal.Id);
            var closedDishesEvents = commonProblemOperationEvents.OfType<DishesEvent>().Where(ord => ord.OrderId != null && closedOrdersIds.Contains(ord.OrderId.Value));
            var closedOrdersEvents = commonProblemOperationEvents.OfType<OrderEvent>().Where(ord => ord.OrderId != null && closedOrdersIds.Contains(ord.OrderId.Value));
            // Every delivery event in the range is included, whatever its terminal or order state.
            var closedDeliveryEvents = commonProblemOperationEvents.OfType<IBraratroDelivery>();

            // An event can match more than one part, such as a local event of a closed order, so
            // Distinct drops the repeats.
            return localEvents
                .Concat(closedDishesEvents)
                .Concat(closedOrdersEvents)
                .Concat(closedDeliveryEvents)
                .Distinct().ToList();
        }
    }
}
