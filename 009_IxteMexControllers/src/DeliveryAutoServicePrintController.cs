/*
 * Service-prints deliveries in the time-to-cook collection when the delivery setting is
 * AUTOMATICALLY. Collection changes are mapped to the affected delivery IDs, and the current
 * contents are sent first. The IDs are copied to a list and handled on the task pool. A delivery
 * whose print returns false is parked in waitingForLockDeliveryIds. After that, it is retried only
 * when a released-lock notification arrives for its ID. Both ID sets are touched only under
 * indexSyncObject. controllerLifetimeSync lets DisposeCore wait for running passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Common.Core.Collections;
using IxteMex.Common.MVCFramework.ModelInterfaces.Deliveries;
using IxteMex.Controllers.Core;

namespace IxteMex.Controllers
{
    /// <summary>
    /// Контроллер автоматической печати временной закладки для новых доставок
    /// </summary>
    internal sealed partial class DeliveryAutoServicePrintController : Controller
    {
        /// <summary>
        /// IDs whose last print attempt returned false; collection-change passes skip them, and
        /// only a lock release for the same ID takes them out and retries.
        /// </summary>
        private readonly HashSet<Guid> waitingForLockDeliveryIds = new HashSet<Guid>();
        /// <summary>
        /// IDs whose print is under way; a pass that meets an ID already here skips it rather than
        /// printing it twice.
        /// </summary>
        private readonly HashSet<Guid> processingDeliveryIds = new HashSet<Guid>();

        /// <summary>
        /// Held for each ID across the whole print call, so passes from the collection and from
        /// lock releases handle one ID at a time.
        /// </summary>
        private readonly object indexSyncObject = new object();

        /// <summary>
        /// Отвечает за предотвращения работы метода ServicePrintAutomaticallyIfNeed после начала очистки ресурсов контроллера
        /// </summary>
        private readonly ReaderWriterLockSlim controllerLifetimeSync = new ReaderWriterLockSlim();

        internal DeliveryAutoServicePrintController()
        {
            var timeToCookDeliveries = ModelFactory.GetDeliveryAutoServicePrint().TimeToCookDeliveries;
            AddDisposable(Services.Locks.ReleasedLocks.Subscribe(OnLockReleased));

            // StartWith makes the collection's current contents get processed once on
            // subscription. The setting is read on each notification, so switching it takes effect
            // without resubscribing. ToList runs before ObserveOn, so the IDs are read on the
            // notifying thread.
            AddDisposable(timeToCookDeliveries.CreateObservableForCollectionChanged()
                .Select(e =>
                {
                    // Add and Replace yield only the new items, and Reset re-scans the whole
                    // collection. Remove and Move yield nothing to print, and any other action
                    // throws.
                    switch (e.Action)
                    {
                        case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                        case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                            return e.NewItems.Cast<IDeliveryInfoModel>();

                        case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                            return timeToCookDeliveries;

                        case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                        case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
                            return Array.Empty<IDeliveryInfoModel>();

                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                })
                .StartWith(timeToCookDeliveries)
                .Where(_ => Services.Config.DeliverySettings.DeliveryServicePrintTimeOption == DeliveryServicePrintTimeOption.AUTOMATICALLY)
                .Select(
                    deliveryModels => deliveryModels
                        .Select(deliveryModel => deliveryModel.Id)
                        .ToList())
                .ObserveOn(TaskPoolScheduler.Default)
                .Subscribe(deliveryIds => ServicePrintAutomaticallyIfNeed(deliveryIds, false)));
        }

        protected override void DisposeCore()
        {
            // Base disposal runs first; the write lock below then blocks until every pass holding
            // the read lock finishes.
            base.DisposeCore();

            // Дождаться окончания работы всех действий с индексом processingDeliveryIds
            using (controllerLifetimeSync.GetWriteLock())
            {
                // Предотвратить выполнение всех действий связанных с индексом processingDeliveryIds после очистки ресурсов контроллера
            }
        }

        private void ServicePrintAutomaticallyIfNeed([NotNull] IReadOnlyCollection<Guid> deliveryIds, bool wasUnlock)
        {
            if (deliveryIds == null) throw new ArgumentNullException(nameof(deliveryIds));

            // Не допустить выполнения действий после окончания жизни контроллера
            using (controllerLifetimeSync.GetReadLock())
            {
                if (Disposed)
                    return;

                foreach (var deliveryId in deliveryIds)
                {
                    var lockTaken = false;
                    try
                    {
                        Monitor.Enter(indexSyncObject, ref lockTaken);
                        // Example: ID X prints false and is parked; a later Replace of X is
                        // skipped here, and a release of X removes it from the set and prints
                        // again.
                        if (wasUnlock)
                        {
                            if (!waitingForLockDeliveryIds.Remove(deliveryId))
                                continue;
                        }
                        else if (waitingForLockDeliveryIds.Contains(deliveryId))
                        {
                            continue;
                        }

                        if (!processingDeliveryIds.Add(deliveryId))
                            continue;

                        // A delivery that cannot be found is dropped entirely, not parked for a
                        // retry.
                        var delivery = Services.FrontEntities.TryGet<IDeliveryOrderEntity>(deliveryId);
                        if (delivery == null)
                        {
                            processingDeliveryIds.Remove(deliveryId);
                            continue;
                        }

                        bool isPrinted;
                        try
                        {
                            isPrinted = ServicePrintAutomatically(delivery);
                        }
                        finally
                        {
                            processingDeliveryIds.Remove(deliveryId); // обязательно для переэнкуивинга в waitingForLockDeliveryIds
                        }
                        if (!isPrinted)
                        {
                            // If the print throws instead, the ID is not parked, and the exception
                            // ends the loop for the remaining IDs.
                            waitingForLockDeliveryIds.Add(deliveryId);
                        }
                    }
                    finally
                    {
                        if (lockTaken)
                            Monitor.Exit(indexSyncObject);
                    }
                }
            }
        }

        private void OnLockReleased(Guid releasedId)
        {
            // Fires for every released lock; the pass does nothing unless the ID is parked.
            // Running on the task pool keeps the printing off the notifying thread, and exceptions
            // go to RethrowExceptionToUiThread.
            Task.Run(() => ServicePrintAutomaticallyIfNeed(new[] { releasedId }, true)).RethrowExceptionToUiThread();
        }
    }
}
