using System;
using JetBrains.Annotations;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Controllers.Core;
using IxteMex.Model;
using Brarovo.Framework.Common;
using JetBrains.Annotations;

namespace IxteMex.Controllers.DeliveryAuto
{
    
    /// <summary>
    /// Контроллер автовыплаты курьеру при завершении заказа.
    /// </summary>
    internal sealed class DeliveryAutoPayOutController: Controller
    {
        /// <summary>
        /// Набор идентификаторов заказов доставки, ожидающих выплаты курьерам.
        /// Не пустой, когда не удалось получить блокировку (заказ залочен на сервере кем-то другим).
        /// </summary>
        private readonly HashSet<Guid> waitingForLockDeliveryPayOutIds;

        /// <summary>
        /// Набор идентификаторов заказов доставки для которых в настоящий момент выполняется автовыплата курьеру.
        /// </summary>
        private readonly HashSet<Guid> processingDeliveryPayOutIds;

        /// <summary>
        /// Набор идентификаторов заказов доставки, ожидающих получения выплаты от курьеров.
        /// Не пустой, когда не удалось получить блокировку (заказ залочен на сервере кем-то другим).
        /// </summary>
        private readonly HashSet<Guid> waitingForLockDeliveryPayInIds;

        /// <summary>
        /// Набор идентификаторов заказов доставки для которых в настоящий момент выполняется автовыполнение выплаты от курьера.
        /// </summary>
        private readonly HashSet<Guid> processingDeliveryPayInIds;

        private readonly object indexSyncObject;
        private readonly ReaderWriterLockSlim controllerLifetimeSync;

        /// <summary>
        /// Контроллер автовыплаты курьеру при завершении заказа.
        /// </summary>
        internal DeliveryAutoPayOutController()
        {
            waitingForLockDeliveryPayOutIds = new HashSet<Guid>();
            processingDeliveryPayOutIds     = new HashSet<Guid>();
            waitingForLockDeliveryPayInIds  = new HashSet<Guid>();
            processingDeliveryPayInIds      = new HashSet<Guid>();
            indexSyncObject                 = new object();
            controllerLifetimeSync          = new ReaderWriterLockSlim();

            // Both pipelines start with the current contents of their collection, so orders
            // already waiting when the controller is created are processed once at startup.
            var deliveriesToMakePayOut = ModelFactory.GetDeliveryAutoPayOut().DeliveriesToMakePayOut;
            var deliveriesToMakePayIn = ModelFactory.GetDeliveryAutoPayOut().DeliveriesToMakePayIn;

            // Пере пытаемся совершить выплаты курьеру, которые из-за блокировки нет возможности выполнить.
            AddDisposable(ModelFactory.CurrentTime.MinuteNotifications.Subscribe(_ => 
            {
                ResendLocked();
            }));

            // выплата при создании или изменении заказа
            AddDisposable(
                deliveriesToMakePayOut
                    .CreateObservableForCollectionChanged()
                    .Select(e =>
                            {
                                // Add and Replace pass on only the new items. Reset re-reads the
                                // whole collection. Remove and Move carry nothing to pay.
                                switch(e.Action)
                                {
                                    case NotifyCollectionChangedAction.Add:
                                    case NotifyCollectionChangedAction.Replace:
                                        return e.NewItems.Cast<IDeliveryInfoModel>();
                                    case NotifyCollectionChangedAction.Reset:
                                        return deliveriesToMakePayOut;
                                    case NotifyCollectionChangedAction.Remove:
                                    case NotifyCollectionChangedAction.Move:
                                        return Array.Empty<IDeliveryInfoModel>();
                                    default:
                                        throw new ArgumentOutOfRangeException();
                                }
                            })
                    .StartWith(deliveriesToMakePayOut)
                    .Where(_ => Services.Config.Group.Current.PointsOfSale.Any())
                    .Where(_ => Services.Config.CafeSetup.Instance.WaiterDebtSettings.IsCourierDebtAllowed)
                    .Select(deliveryModels => deliveryModels.Select(deliveryModel => deliveryModel.Id).ToList())
                    .ObserveOn(TaskPoolScheduler.Default)
                    .Subscribe(deliveryIds =>
                    {
                        // The call runs on the thread pool, because it can block on the index lock
                        // and on a server lock. The false argument marks this as a fresh
                        // notification, not a retry.
                        MakeCourierPayOutOrInAutomaticallyIfNeed(deliveryIds, false, false);
                    })
            );

            // прием выплаты при создании или изменении заказа
            AddDisposable(
                deliveriesToMakePayIn
                    .CreateObservableForCollectionChanged()
                    .Select(e =>
                            {
                                switch(e.Action)
                                {
                                    case NotifyCollectionChangedAction.Add:
                                    case NotifyCollectionChangedAction.Replace:
                                        return e.NewItems.Cast<IDeliveryInfoModel>();
                                    case NotifyCollectionChangedAction.Reset:
                                        return deliveriesToMakePayIn;
                                    case NotifyCollectionChangedAction.Remove:
                                    case NotifyCollectionChangedAction.Move:
                                        return Array.Empty<IDeliveryInfoModel>();
                                    default:
                                        throw new ArgumentOutOfRangeException();
                                }
                            })
                    .StartWith(deliveriesToMakePayIn)
                    .Where(_ => Services.Config.Group.Current.PointsOfSale.Any())
                    .Where(_ => Services.Config.CafeSetup.Instance.WaiterDebtSettings.IsCourierDebtAllowed)
                    .Select(deliveryModels => deliveryModels.Select(deliveryModel => deliveryModel.Id).ToList())
                    .ObserveOn(TaskPoolScheduler.Default)
                    .Subscribe(deliveryIds =>
                    {
                        // The true isPayIn argument selects the pay-in sets and
                        // MakePayInAutomatically.
                        MakeCourierPayOutOrInAutomaticallyIfNeed(deliveryIds, false, true);
                    })
            );
        }

        protected override void DisposeCore()
        {
            // Taking the write lock blocks until every running
            // MakeCourierPayOutOrInAutomaticallyIfNeed has released its read lock. Disposal
            // therefore waits for payments already in progress. Later calls see Disposed and
            // return.
            base.DisposeCore();
            // Дождаться окончания всех задач на блокировках из пула потоков.
            using (controllerLifetimeSync.GetWriteLock())
            {
                // ничего не делаем.
            }
        }

        /// <summary>
        /// Пытается автоматически создать выплату или прием выплаты курьеру для указанных заказов, если у курьера заказа появилась необЕМходимость.
        /// Если создать или удалить выплату/прием выплаты не получилось заказ будет помечен как ожидающий и выплата/прием выплаты будет
        /// создана/удалена после снятия блокировки с заказа.       
        /// Все переданные идентификаторы <paramref name="deliveryIds"/> должны принадлежать IDeliveryOrderEntity.
        /// </summary>
        private void MakeCourierPayOutOrInAutomaticallyIfNeed(IReadOnlyCollection<Guid> deliveryIds, bool wasUnlock, bool isPayIn)
        {
            if(deliveryIds == null)
                throw new ArgumentNullException(nameof(deliveryIds));
            var waitingForLockDeliveryIds = isPayIn ? waitingForLockDeliveryPayInIds : waitingForLockDeliveryPayOutIds;
            var processingDeliveryIds = isPayIn ? processingDeliveryPayInIds : processingDeliveryPayOutIds;
            // The read lock lets several payment runs go in parallel while still holding off
            // disposal until they finish.
            using (controllerLifetimeSync.GetReadLock())
            {
                // This is checked under the read lock, so no new payment starts after DisposeCore
                // has taken the write lock.
                if(Disposed)
                    return;
                foreach(var deliveryOrderId in deliveryIds)
                {
                    // The lock is shared by pay-out and pay-in and is held through the server
                    // call. Only one order from either direction is therefore processed at a time.
                    lock(indexSyncObject)
                    {
                        // A retry call only handles ids that are still waiting. The id is removed
                        // first so the next check lets it through. If it fails again, it is added
                        // back below.
                        if(wasUnlock && !waitingForLockDeliveryIds.Remove(deliveryOrderId)) // если заказа не было в ожидании, то прерываем выполнение.
                            continue;
                        // A collection notification for an order that is already waiting is
                        // ignored. The minute retry handles that order instead.
                        if(waitingForLockDeliveryIds.Contains(deliveryOrderId)) // если заказ уже в ожидании, то прерываем выполнение.
                            continue;   
                        // This stops an id that another run is already processing from being
                        // processed twice.
                        if(!processingDeliveryIds.Add(deliveryOrderId)) // если заказ в обработке, то прерываем выполнение.
                            continue;
                        var orderEntity = Services.FrontEntities.TryGet<IDeliveryOrderEntity>(deliveryOrderId);
                        if(orderEntity == null) // если заказа не было.
                        {
                            processingDeliveryIds.Remove(deliveryOrderId);
                            continue;
                        }
                        // The result is false only when the order lock could not be taken or the
                        // service reported failure or threw. Every "not needed" case returns true, so those
                        // orders are not retried.
                        bool hasSuccessPayment;
                        try
                        {
                            hasSuccessPayment = isPayIn ? MakePayInAutomatically(orderEntity) : MakePayOutAutomatically(orderEntity);
                        }
                        catch(Exception e)
                        {
                            Log.Error($"Auto payment for delivery order ({deliveryOrderId}) failed: {e}");
                            hasSuccessPayment = false;
                        }
                        processingDeliveryIds.Remove(deliveryOrderId);
                        if(!hasSuccessPayment)  // если платеж создать\удалить не удалось, то добавляем в ожидающие.
                            waitingForLockDeliveryIds.Add(deliveryOrderId);
                    }
                }
            }
        }
        

        /// <summary>
        /// Повторяет выплаты и приемы выплат для заказов, ожидающих снятия блокировки.
        /// </summary>
        private void ResendLocked()
        {
            // This cheap check runs every minute and skips starting a task when nothing is
            // waiting.
            if(waitingForLockDeliveryPayOutIds.Count == 0 && waitingForLockDeliveryPayInIds.Count == 0)
                return;
            
            // The retry runs on the thread pool rather than on the minute-tick thread, because
            // each order may wait on a server lock. ToList takes a snapshot, because the loop
            // removes ids from these same sets while it iterates.
            Task.Run(() =>
            {
                // wasUnlock is true, so only ids still in the waiting set at processing time are
                // handled.
                List<Guid> payOutIds;
                List<Guid> payInIds;
                lock(indexSyncObject)
                {
                    payOutIds = waitingForLockDeliveryPayOutIds.ToList();
                    payInIds = waitingForLockDeliveryPayInIds.ToList();
                }
                MakeCourierPayOutOrInAutomaticallyIfNeed(payOutIds, true, false);
                MakeCourierPayOutOrInAutomaticallyIfNeed(payInIds, true, true);

            }).RethrowExceptionToUiThread();
        }

        /// <summary>
        /// Создает автоматическую выплату курьеру по заказу доставки, если нужно.
        /// Возвращает <c>true</c>, при успешном создании выплаты или если выплата не была нужна.<br/>
        /// Возвращает <c>false</c>, при неудачном создании выплаты. 
        /// </summary>
        private bool MakePayOutAutomatically([NotNull]IDeliveryOrderEntity order)
        {
            
            if(order == null)
                throw new ArgumentNullException(nameof(order));
            // Pay-out applies only to delivered orders. Any other status counts as done, so the
            // order is not queued for retry.
            if(order.Delivery.Status != DeliveryStatus.Delivered)
            {
                Log.DebugFormat("Didn't need to make pay out #{0} ({1}). Delivery status is not delivered.", order.Number, order.Id);
                return true;
            }
            if(order.Delivery.ExternalCourierServiceData != null)
            {
                Log.Debug($"Didn't need to make pay out №{order.Number} ({order.Id}). Delivery courier is external.");
                return true;
            }
            // A non-zero courier debt means a pay-out was already recorded for this order, so a
            // second one is not made.
            if(order.Delivery.CourierDebtSum != 0)
            {
                Log.Debug($"Didn't need to make pay out №{order.Number} ({order.Id}). Pay out for delivery order is already done.");
                return true;
            }
            // With no session or a zero sum there is nothing to record. Both cases return true so
            // they are not retried.
            var (sum, cafeSession) = order.GetSumAndSessionToPayOut();
            if(cafeSession == null)
            {
                Log.Debug($"Didn't need to make pay out №{order.Number} ({order.Id}). CafeSession is null.");
                return true;
            }
            if(sum == 0)
            {
                Log.Debug($"Didn't need to make pay out №{order.Number} ({order.Id}). Sum of pay out is zero.");
                return true;
            }
            // The lock is taken without prompting the user. If another terminal holds the order,
            // the method returns false and the order is retried on the next minute tick.
            using(var @lock = Services.Locks.GetNewLockSilent(order))
            {
                if(!@lock.IsSuccessLock)
                {
                    Log.Debug($"Couldn't acquire lock to make pay out №{order.Number} ({order.Id})");
                    return false;
                }
                var orderBuilder = order.CreateBuilder();
                var result = Services.Deliveries.PayOutOnCourierIfNeed(orderBuilder, orderBuilder.Delivery.Courier, ViewManager.CallerDeterminator, true);
                // The order is saved only after a successful pay-out, using the objects locked
                // above.
                if(result)
                    orderBuilder.ToBaseOrder().Save(@lock.LockedObjects);
                Log.Debug($"Auto pay out for delivery order №{order.Number} ({order.Id}), courierId={orderBuilder.Delivery.Courier.Id} success = '{result}'.");
                return result;
            }
        }

        /// <summary>
        /// Создает автоматический прием выплаты от курьера по заказу доставки, если нужно.
        /// Возвращает <c>true</c>, при успешном создании выплаты или если выплата не была нужна.<br/>
        /// Возвращает <c>false</c>, при неудачном создании выплаты. 
        /// </summary>
        private bool MakePayInAutomatically([NotNull]IDeliveryOrderEntity order)
        {
            
            if(order == null)
                throw new ArgumentNullException(nameof(order));
            // Pay-in applies only to orders on the way.
            if(order.Delivery.Status != DeliveryStatus.OnWay)
            {
                Log.Debug($"Didn't need to make pay in №{order.Number} ({order.Id}). Delivery status is not onWay.");
                return true;
            }
            if(order.Delivery.ExternalCourierServiceData != null)
            {
                Log.Debug($"Didn't need to make pay in №{order.Number} ({order.Id}). Delivery courier is external.");
                return true;
            }
            // This is the mirror of the pay-out check. Zero debt means there is nothing to take
            // back from the courier.
            if(order.Delivery.CourierDebtSum == 0)
            {
                Log.Debug($"Didn't need to make pay in №{order.Number} ({order.Id}). Pay in for delivery order is already done.");
                return true;
            }
            // The same sum and session as for pay-out are used, so the pay-in mirrors the pay-out
            // amount.
            var (sum, cafeSession) = order.GetSumAndSessionToPayOut();
            if(cafeSession == null)
            {
                Log.Debug($"Didn't need to make pay in №{order.Number} ({order.Id}). CafeSession is null.");
                return true;
            }
            if(sum == 0)
            {
                Log.Debug($"Didn't need to make pay in №{order.Number} ({order.Id}). Sum of pay out is zero.");
                return true;
            }
            // A lock failure returns false and queues the order for a minute retry, the same as
            // for pay-out.
            using(var @lock = Services.Locks.GetNewLockSilent(order))
            {
                if(!@lock.IsSuccessLock)
                {
                    Log.Debug($"Couldn't acquire lock to make pay in №{order.Number} ({order.Id})");
                    return false;
                }
                var orderBuilder = order.CreateBuilder();
                var result = Services.Deliveries.PayInOnCourierIfNeed(orderBuilder, orderBuilder.Delivery.Courier, ViewManager.CallerDeterminator, true);
                // The order is saved only when the pay-in succeeded.
                if(result)
                    orderBuilder.ToBaseOrder().Save(@lock.LockedObjects);
                Log.Debug($"Auto pay in for delivery order №{order.Number} ({order.Id}), courierId={orderBuilder.Delivery.Courier.Id} success = '{result}'.");
                return result;
            }
        }
    }
}
