/*
 * Keeps the delivery duration of deliveries that are not yet cooked in line with the terminal
 * delivery settings. A settings change builds a map from delivery id to new duration, where null
 * means a default is used, and passes it to ChangeDeliveryDurationAutomaticallyIfNeed. That method
 * queues one UI-dispatcher job for each delivery found in the terminal. Under indexSyncObject,
 * each job either records the duration against an id that is already pending, or locks and saves
 * the order; if the lock fails, the id is parked in the waiting map. Every minute, ResendLocked
 * copies that map and replays it on a background task with wasUnlock set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Common;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Controllers.Core;
using IxteMex.Model;
using Brarovo.Framework.Common;
using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;

namespace IxteMex.Controllers.DeliveryAuto
{
    internal sealed class DeliveryDurationAutoChangeController : Controller
    {
        // Key is delivery id, Value is "overriding duration" value (if null are specified then default value for duration will be set).
        readonly Dictionary<Guid, long?> waitingForLockDeliveryChangeDurationIds=new Dictionary<Guid, long?>();
       
        // Like "waitingForLockDeliveryChangeDurationIds" but "in-process now" (to prevent multiple simultaneous access to data).
        readonly Dictionary<Guid, long?> processingDeliveryChangeDurationIds=new Dictionary<Guid, long?>();
        /// <summary>
        /// Guards both id maps while the dispatched per-delivery jobs work on them and while
        /// ResendLocked copies the waiting map.
        /// </summary>
        readonly object indexSyncObject = new object();

        // Controller detached from UI certainty.
        readonly ReaderWriterLockSlim controllerLifetimeSync = new ReaderWriterLockSlim();

        internal DeliveryDurationAutoChangeController()
        {
            // At every minute check each waiting-for-changes delivery. 
            AddDisposable(ModelFactoryBase.Instance.CurrentTime.MinuteNotifications.Subscribe(_ => ResendLocked()));

            // Every change to the front delivery settings entity re-evaluates durations against
            // the new settings.
            AddDisposable(FrontEntityChanged<IFrontDeliverySettings>.Observable.Select(e => e.Entity).Subscribe(OnTerminalDeliveryDurationChanged));
        }

        void OnTerminalDeliveryDurationChanged(IFrontDeliverySettings settings)
        {
            UiDispatcher.ExecuteAsync(() =>
            {
                // Minutes come from the settings' TimeSpan cast to long, so any fraction is
                // dropped: 45 min 30 s gives 45.5 and then 45. A null TimeSpan gives null, which
                // leaves the choice to the default chain in ChangeDeliveryDurationAutomatically.
                var deliveryToChangeDurations =
                    new Dictionary<Guid, long?>();

                // Берём все доставки
                // Необходимо только для доставок, которые в ожидании готовки.
                ModelFactory.Deliveries.GetWaitingToCookDeliveries().Where(d => !d.IsSelfService)
                    .ForEach(d =>
                        deliveryToChangeDurations.Add(d.Id, (long?)settings.CourierDeliveryDuration?.TotalMinutes));

                // Self-service deliveries get the self-service duration; the two filters split the
                // same list by IsSelfService.
                ModelFactory.Deliveries.GetWaitingToCookDeliveries().Where(d => d.IsSelfService)
                    .ForEach(d =>
                        deliveryToChangeDurations.Add(d.Id, (long?)settings.SelfServiceDeliveryDuration?.TotalMinutes));

                // wasUnlock is false here because these are fresh values, not a replay of the
                // waiting map.
                ChangeDeliveryDurationAutomaticallyIfNeed(deliveryToChangeDurations, false);
            });
        }
        
        /// <summary>
        /// When wasUnlock is true, the map is a copy of the waiting dictionary, and only ids still
        /// present in the waiting dictionary when the dispatched work runs are retried.
        /// </summary>
        void ChangeDeliveryDurationAutomaticallyIfNeed(IDictionary<Guid, long?> deliveryIdsWihtDuration, bool wasUnlock)
        {
            if (deliveryIdsWihtDuration == null)
                throw new ArgumentNullException(nameof(deliveryIdsWihtDuration));

            // Disposed is checked while the read lock on controllerLifetimeSync is held, so a
            // controller found disposed queues no further jobs.
            using (controllerLifetimeSync.GetReadLock())
            {
                if (Disposed)
                    return;
                foreach (var deliveryId in deliveryIdsWihtDuration.Keys)
                {
                    // Check whether this delivery present in terminal or not. Do it outside of background execution
                    // to fix CASHSERVER-4977
                    var delivery = Services.FrontEntities.TryGet<IDeliveryOrderEntity>(deliveryId);
                    // An id missing from the terminal is skipped; later ids in the map are still
                    // processed.
                    if (delivery == null)
                        continue;
                    
                    // The job runs later on the UI dispatcher and uses the entity captured above,
                    // so the terminal lookup is not repeated there.
                    UiDispatcher.ExecuteAsync(() =>
                    {
                        // Builds or refreshes the delivery model from the captured entity before
                        // its status is checked.
                        var deliveryModel = ModelFactory.AddOrUpdateDeliveryInfo(delivery);
                        var durationInMinutes = deliveryIdsWihtDuration[deliveryId];
                        lock (indexSyncObject)
                        {
                            if (wasUnlock)
                            {
                                // On a replay, the value now in the waiting map takes precedence
                                // over the snapshot copy, so a duration recorded after the
                                // snapshot is the one applied. An id that is no longer waiting
                                // ends the job.
                                if (!waitingForLockDeliveryChangeDurationIds.TryGetValue(deliveryId, out durationInMinutes))
                                    return;
                                waitingForLockDeliveryChangeDurationIds.Remove(deliveryId);
                            }

                            // Чтобы обеспечить не более 1 попытки блокировки одного и того же объекта
                            if (waitingForLockDeliveryChangeDurationIds.ContainsKey(deliveryId))
                            {
                                // A pending retry just takes the latest duration, and the next
                                // minute tick applies it.
                                waitingForLockDeliveryChangeDurationIds[deliveryId] = durationInMinutes;
                                return;
                            }

                            if (processingDeliveryChangeDurationIds.ContainsKey(deliveryId))
                            {
                                // An id still marked as processing has the newer value written to
                                // that entry, and no second attempt is started.
                                processingDeliveryChangeDurationIds[deliveryId] = durationInMinutes;
                                return;
                            }

                            // The id stays marked as processing while the change below runs.
                            processingDeliveryChangeDurationIds.Add(deliveryId, durationInMinutes);

                            bool changed = ChangeDeliveryDurationAutomatically(deliveryModel, durationInMinutes);

                            processingDeliveryChangeDurationIds.Remove(deliveryId);

                            // A false result means only that the order lock could not be taken, so
                            // the id and its duration go to the waiting map for the next minute
                            // tick.
                            if (!changed)
                                waitingForLockDeliveryChangeDurationIds.Add(deliveryId, durationInMinutes);
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Returns false only when the order lock can't be acquired. Every other outcome, including
        /// deliveries that are skipped, returns true, so the caller does not queue a retry.
        /// </summary>
        bool ChangeDeliveryDurationAutomatically(IDeliveryInfoModel deliveryModel, long? overrideDuration)
        {
            if (deliveryModel == null)
                throw new ArgumentNullException(nameof(deliveryModel));

            if (!IsDeliveryWaitingToCook(deliveryModel)) 
            {
                Log.Debug($"Didn't need to change delivery duration for delivery №{deliveryModel.Number} ({deliveryModel.Id}). Delivery is not waiting time to cook.");
                return true;
            }

            // The entity is fetched again by the base order id; if it no longer exists there is
            // nothing to change and nothing to retry.
            var delivery = Services.FrontEntities.TryGet<IDeliveryOrderEntity>(deliveryModel.BaseOrder.Id);
            if (delivery == null)
                return true;

            if (delivery.Delivery.FixedRestrictions)
            {
                Log.Info($"Not changing delivery duration automatically for delivery order №{delivery.Number} ({delivery.Id}) as FixedRestrictions is set to true.");
                return true;
            }
            
            // A lock that fails is reported through IsSuccessLock, and the order is then left
            // untouched.
            using (var deliveryOrderLock = Services.Locks.GetNewLockSilent(delivery))
            {
                if (!deliveryOrderLock.IsSuccessLock)
                {
                    Log.Debug($"Couldn't acquire lock to automatically change delivery duration in №{delivery.Number} ({delivery.Id}).");
                    return false;
                }

                var deliveryOrderBuilder = delivery.CreateBuilder();
                // The new duration is picked in priority order: the override, then the order's
                // LastDefaultTerminalDeliveryDurationInMinutes, then the config default for its
                // service type. For example, a null override, a null last default and a courier
                // order with a 60-minute configured default give 60.
                var deliveryDurationInMinutes = deliveryOrderBuilder.Delivery.DeliveryDurationInMinutes;

                // Необходимо пересчитать длительность доставки
                var newDeliveryDurationInMinutes = overrideDuration ??
                                                   deliveryOrderBuilder.Delivery.LastDefaultTerminalDeliveryDurationInMinutes ??
                                                   (long) (deliveryOrderBuilder.IsSelfService()
                                                       ? Services.Config.DeliverySettings.DefaultSelfServiceDeliveryDuration.TotalMinutes
                                                       : Services.Config.DeliveryRestrictions.DefaultDeliveryDuration.TotalMinutes);

                // The order is saved only when the value differs, using the objects held by the
                // lock; the log line below is written either way.
                if (deliveryDurationInMinutes != newDeliveryDurationInMinutes)
                {
                    deliveryOrderBuilder.Delivery.DeliveryDurationInMinutes = newDeliveryDurationInMinutes;
                    deliveryOrderBuilder.ToBaseOrder().Save(deliveryOrderLock.LockedObjects);
                }

                Log.Debug($"Auto change delivery duration for delivery order №{delivery.Number} ({delivery.Id}), duration before change = '{deliveryDurationInMinutes}', duration after change = '{newDeliveryDurationInMinutes}' .");
                return true;

            }
        }

        /// <summary>
        /// True when the delivery status is New or Unconfirmed and the delivery order status is
        /// WaitingTimeToCook, CookingStarted, OnWayGoesToClient or Packed.
        /// </summary>
        bool IsDeliveryWaitingToCook(IDeliveryInfoModel delivery)=> (delivery.Status.In(DeliveryStatus.New, DeliveryStatus.Unconfirmed) &&
                                                                     delivery.DeliveryOrderStatus.In(IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries.DeliveryOrderStatus.WaitingTimeToCook, IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries.DeliveryOrderStatus.CookingStarted,
                                                                         IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries.DeliveryOrderStatus.OnWayGoesToClient, IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries.DeliveryOrderStatus.Packed));

        void ResendLocked()
        {
            // An empty waiting map starts no background task.
            if (waitingForLockDeliveryChangeDurationIds.Count == 0)
                return;
            Dictionary<Guid, long?> waitingSnapshot;
            // The copy is taken under the lock so that the replay loop iterates a stable map while
            // dispatched jobs remove entries from the original.
            lock (indexSyncObject)
                waitingSnapshot = new Dictionary<Guid, long?>(waitingForLockDeliveryChangeDurationIds);
            // The replay runs off the UI thread, and its failures are passed to
            // RethrowExceptionToUiThread.
            Task.Run(() => ChangeDeliveryDurationAutomaticallyIfNeed(waitingSnapshot, true)).RethrowExceptionToUiThread();
        }
    }
}
