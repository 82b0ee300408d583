/*
 * Prints delivery bills automatically when deliveries are added to the model's cooking-started or
 * cooking-completed collections, using the stage picked by the configured print-time option. Each
 * added delivery is tried at once. If the order lock cannot be taken, its id is kept in a pending
 * set for that stage. A subscription to released locks picks pending ids back up, checks that the
 * order is still printable and retries on the UI dispatcher, keeping the id again if the lock is
 * still unavailable. Removals from the model collections drop ids from the pending sets, and every
 * access to those sets holds one lock object.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Brarovo.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Common.MVCFramework.ModelInterfaces.Deliveries;
using JetBrains.Annotations;
using IxteMex.Controllers.Core;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data; 

namespace IxteMex.Controllers
{
    // Обработка событий модели.
    internal sealed class DeliveryBillAutoPrintController : Controller
    {
        private readonly IDeliveryBillAutoPrintModel deliveryBillAutoPrintModel;
        private readonly IDisposable subscription;

        /// <summary>
        /// Ids of deliveries whose print attempt at the cooking-started stage could not get the
        /// order lock; they wait here for a lock release.
        /// </summary>
        private readonly HashSet<Guid> nonProcessedCookingStartedDeliveries = new HashSet<Guid>();
        private readonly HashSet<Guid> nonProcessedCookingCompletedDeliveries = new HashSet<Guid>();

        /// <summary>
        /// Guards both pending sets, which are used by the collection handlers, the lock-release
        /// callback and the dispatched retry.
        /// </summary>
        private readonly object indexSyncObject = new object();

        internal DeliveryBillAutoPrintController()
        {
            deliveryBillAutoPrintModel = ModelFactory.GetDeliveryBillAutoPrint();

            // The subscription is kept so DisposeCore can end it; the callback receives the id of
            // each released lock.
            subscription = Services.Locks.ReleasedLocks.Subscribe(OnLockReleased);

            deliveryBillAutoPrintModel.CookingCompletedDeliveries.CollectionChanged +=
                CookingCompletedDeliveries_CollectionChanged;

            deliveryBillAutoPrintModel.CookingStartedDeliveries.CollectionChanged +=
                CookingStartedDeliveries_CollectionChanged;
        }

        #region Event handlers

        /// <summary>
        /// Only Add and Remove are handled, so other actions such as Reset leave the pending set as
        /// it is.
        /// </summary>
        private void CookingStartedDeliveries_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            lock (indexSyncObject)
            {
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        PrintBillChequeIfNeeded(e.NewItems.Cast<IDeliveryInfoModel>(), DeliveryBillPrintTimeOption.AT_COOKING_STARTED);
                        break;

                    case NotifyCollectionChangedAction.Remove:
                        e.OldItems.Cast<IDeliveryInfoModel>()
                         .ForEach(d => nonProcessedCookingStartedDeliveries.Remove(d.BaseOrder.Id));
                        break;
                }
            }
        }

        private void CookingCompletedDeliveries_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            lock(indexSyncObject)
            {
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        PrintBillChequeIfNeeded(e.NewItems.Cast<IDeliveryInfoModel>(), DeliveryBillPrintTimeOption.AT_COOKING_COMPLETED);
                        break;
				
				    case NotifyCollectionChangedAction.Remove:
						e.OldItems.Cast<IDeliveryInfoModel>()
						 .ForEach(d => nonProcessedCookingCompletedDeliveries.Remove(d.Id));
				        break;
                }
            }

        }

        #endregion

        /// <summary>
        /// Does nothing unless the configured option equals the stage being checked; with
        /// AT_COOKING_COMPLETED configured, additions to the started collection are ignored.
        /// Deliveries whose print attempt returns false, meaning the lock was not acquired, go into
        /// that stage's pending set.
        /// </summary>
        private void PrintBillChequeIfNeeded([NotNull] IEnumerable<IDeliveryInfoModel> deliveries,
                                             DeliveryBillPrintTimeOption checkedDeliveryBillPrintTimeOption)
        {
            if (deliveries == null) throw new ArgumentNullException(nameof(deliveries));
            {
                if (Services.Config.DeliverySettings.DeliveryBillPrintTimeOption !=
                    checkedDeliveryBillPrintTimeOption)
                    return;

                foreach (
                    IDeliveryInfoModel newDelivery in
                        deliveries.Where(delivery => !PrintBillChequeAutomatically(delivery)))
                {
                    if (checkedDeliveryBillPrintTimeOption == DeliveryBillPrintTimeOption.AT_COOKING_STARTED)
                        nonProcessedCookingStartedDeliveries.Add(newDelivery.Id);
                    else
                        nonProcessedCookingCompletedDeliveries.Add(newDelivery.Id);
                }
            }
        }

        /// <summary>
        /// Returns false only when the order lock could not be acquired, which tells callers to
        /// retry later; skipped cases and a finished print both return true.
        /// </summary>
        private bool PrintBillChequeAutomatically([NotNull] IDeliveryInfoModel deliveryModel)
        {
            if (deliveryModel == null) throw new ArgumentNullException(nameof(deliveryModel));
            // Skips deliveries whose status does not match the configured stage, for example a
            // delivery not yet COOKED when printing is set for cooking completion.
            if (Services.Config.DeliverySettings.DeliveryBillPrintTimeOption == DeliveryBillPrintTimeOption.AT_COOKING_COMPLETED &&
                deliveryModel.DeliveryOrderStatus != DeliveryOrderStatus.COOKED)
                return true;

            if (Services.Config.DeliverySettings.DeliveryBillPrintTimeOption == DeliveryBillPrintTimeOption.AT_COOKING_STARTED &&
                deliveryModel.DeliveryOrderStatus != DeliveryOrderStatus.COOKING_STARTED)
                return true;

            // Looks the entity up by the base order id; if no entity is found, there is nothing to
            // print.
            IDeliveryOrderEntity deliveryOrder = Services.FrontEntities.TryGet<IDeliveryOrderEntity>(deliveryModel.BaseOrder.Id);
            if (deliveryOrder == null)
                return true;

            using (var lockHolder = Services.Locks.GetNewLockSilent(deliveryOrder))
            {
                if (!lockHolder.IsSuccessLock)
                {
                    Log.DebugFormat("Couldn't acquire lock to print delivery bill for delivery order №{0} ({1})",
                                    deliveryOrder.Number, deliveryOrder.Id);
                    return false;
                }

                // A bill already marked as actual is not printed again.
                if (deliveryOrder.Delivery.IsPrintedBillActual)
                {
                    Log.DebugFormat("Delivery bill is actual for delivery order №{0} ({1})", deliveryOrder.Number, deliveryOrder.Id);
                    return true;
                }

                IDeliveryOrderBuilder deliveryOrderBuilder = deliveryOrder.CreateBuilder();
                // The print call and Save both use the lock holder's locked objects, and Save
                // persists the builder's state after printing.
                Controllers.GetDeliveryOperations().AutomaticallyPrintDeliveryBill(deliveryOrderBuilder, lockHolder.LockedObjects);
                deliveryOrderBuilder.ToBaseOrder().Save(lockHolder.LockedObjects);

                Log.DebugFormat("Printed delivery bill for delivery order №{0} ({1})", deliveryOrder.Number, deliveryOrder.Id);
            }
            return true;
        }
        
        private void OnLockReleased(Guid releasedId)
        {
            bool containsInCookingCompletedDeliveries;
            bool containsInCookingStartedDeliveries;
            lock (indexSyncObject)
            {
                // An id found in both sets is removed only from the completed set, which leaves
                // the started entry for a later release.
                containsInCookingCompletedDeliveries = nonProcessedCookingCompletedDeliveries.Remove(releasedId);
                containsInCookingStartedDeliveries = !containsInCookingCompletedDeliveries && nonProcessedCookingStartedDeliveries.Remove(releasedId);
            }
            // Releases of locks on objects that are not pending here are ignored.
            if (!containsInCookingCompletedDeliveries && !containsInCookingStartedDeliveries) return;
            IDeliveryOrderEntity deliveryOrder = Services.FrontEntities.TryGet<IDeliveryOrderEntity>(releasedId);
            if (!OrderIsValidForAutoPrint(deliveryOrder)) return;

            // The retry runs through UiDispatcher.ExecuteAsync and refreshes the model from the
            // entity first. A second lock failure puts the id back into the set it was taken from.
            UiDispatcher.ExecuteAsync(
                () => {
                    IDeliveryInfoModel deliveryModel = ModelFactory.AddOrUpdateDeliveryInfo(deliveryOrder);
                    lock (indexSyncObject)
                    {
                        if (PrintBillChequeAutomatically(deliveryModel))
                        {
                            return;
                        }
                        if (containsInCookingCompletedDeliveries)
                        {
                            nonProcessedCookingCompletedDeliveries.Add(deliveryOrder.Id);
                        }
                        else if (containsInCookingStartedDeliveries)
                        {
                            nonProcessedCookingStartedDeliveries.Add(deliveryOrder.Id);
                        }
                    }
                }
            );
        }

        /// <summary>
        /// Rejects an order that is missing, deleted or removed, or closed without its delivery
        /// being PICKED_UP; a closed order that was picked up still qualifies.
        /// </summary>
        private static bool OrderIsValidForAutoPrint(IDeliveryOrderEntity deliveryOrder)
        {
            if (deliveryOrder == null) return false;
            if (deliveryOrder.Status == OrderStatus.CLOSED && deliveryOrder.Delivery.Status != DeliveryStatus.PICKED_UP) return false;
            if (deliveryOrder.Status.In(OrderStatus.DELETED, OrderStatus.REMOVED)) return false;
            return true;
        }
        #region Dispose

        /// <summary>
        /// Unhooks both collection handlers and ends the lock-release subscription so that no
        /// further print attempts start.
        /// </summary>
        protected override void DisposeCore()
        {
            deliveryBillAutoPrintModel.CookingCompletedDeliveries.CollectionChanged -= CookingCompletedDeliveries_CollectionChanged;

            deliveryBillAutoPrintModel.CookingStartedDeliveries.CollectionChanged -= CookingStartedDeliveries_CollectionChanged;

            subscription.Dispose();
        }
     
        #endregion
    }
}
