/*
 * Automatically prints service cheques for new delivery orders when the delivery print option is
 * set to automatic. Delivery ids come from the time-to-cook collection on the task pool, and
 * lock-release notifications re-enter the same method for a single id. Orders whose lock can't be
 * taken are parked in a waiting set until their lock is released. A reader-writer lock lets
 * disposal wait for running print passes.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Controllers.Core;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;

namespace IxteMex.Controllers.DeliveryAuto
{
	internal sealed class DeliveryAutoServicePrintController : Controller
	{
		/// <summary>
		/// Ids whose print attempt couldn't get a lock; collection-driven passes skip them, and
		/// only a matching lock release retries them.
		/// </summary>
		private readonly HashSet<Guid> waitingForLockDeliveryIds = new HashSet<Guid>();
		/// <summary>
		/// An id already present makes Add fail, so the same order isn't printed twice at once.
		/// </summary>
		private readonly HashSet<Guid> processingDeliveryIds = new HashSet<Guid>();
		private readonly object indexSyncObject = new object();
		/// <summary>
		/// Print passes hold the read side, and DisposeCore takes the write side.
		/// </summary>
		private readonly ReaderWriterLockSlim controllerLifetimeSync = new ReaderWriterLockSlim();

		private readonly IUser automationUser;

		internal DeliveryAutoServicePrintController()
		{
			var timeToCookDeliveries = ModelFactory.GetDeliveryAutoServicePrint().TimeToCookDeliveries;
			automationUser = ServiceFactory.Instance.ServerEntities.Get<IUser>(PredefinedGuids.USER_AUTOMATIC_OPERATIONS.Id);

			// Each released lock id goes back through ServicePrintAutomaticallyIfNeed with
			// wasUnlock set.
			AddDisposable(Services.Locks.ReleasedLocks.Subscribe(OnLockReleased));
			AddDisposable(timeToCookDeliveries
				.CreateObservableForCollectionChanged()
				.Select(e =>
				{
					switch (e.Action)
					{
						case NotifyCollectionChangedAction.Add:
						case NotifyCollectionChangedAction.Replace:
							return e.NewItems.Cast<IDeliveryInfoModel>();
						// A reset carries no item list, so the whole current collection is scanned
						// again.
						case NotifyCollectionChangedAction.Reset:
							return timeToCookDeliveries;
						case NotifyCollectionChangedAction.Remove:
						case NotifyCollectionChangedAction.Move:
							return Array.Empty<IDeliveryInfoModel>();
						default:
							throw new ArgumentOutOfRangeException();
					}
				})
				.StartWith(timeToCookDeliveries)
				.Where(_ => Services.Config.DeliverySettings.DeliveryServicePrintTimeOption == DeliveryServicePrintTimeOption.AUTOMATICALLY)
				.Select(deliveryModels => deliveryModels.Select(deliveryModel => deliveryModel.Id).ToList())
				.ObserveOn(TaskPoolScheduler.Default)
				.Subscribe(deliveryIds => ServicePrintAutomaticallyIfNeed(deliveryIds)));
		}

		protected override void DisposeCore()
		{
			base.DisposeCore();
			// Taking and releasing the write lock blocks until running passes finish, and passes
			// that start later see Disposed and return.
			using (controllerLifetimeSync.GetWriteLock())
			{
			}
		}

		private void ServicePrintAutomaticallyIfNeed(IReadOnlyCollection<Guid> deliveryIds, bool wasUnlock = false)
		{
			if (deliveryIds == null) throw new ArgumentNullException("deliveryIds");

			using (controllerLifetimeSync.GetReadLock())
			{
				if (Disposed)
					return;

				foreach (var deliveryId in deliveryIds)
				{
					lock (indexSyncObject)
					{
						// For an unlock call, an id that wasn't waiting needs no retry, and
						// because that batch holds one id, return ends the call.
						if (wasUnlock && !waitingForLockDeliveryIds.Remove(deliveryId))
							return;
						if (waitingForLockDeliveryIds.Contains(deliveryId))
							continue; //если заказ ожидает разлока - не будем его печатать внеочередным потоком (дабы избежать многопоточости)
						if (!processingDeliveryIds.Add(deliveryId))
							continue;

						var deliveryOrderEntity = Services.FrontEntities.TryGet<IDeliveryOrderEntity>(deliveryId);
						if (deliveryOrderEntity == null)
						{
							processingDeliveryIds.Remove(deliveryId);
							continue;
						}

						bool printedSuccessfully;
						try
						{
							printedSuccessfully = ServicePrintAutomatically(deliveryOrderEntity);
						}
						finally
						{
							// The finally removes the id from the processing set even when
							// printing throws.
							processingDeliveryIds.Remove(deliveryId);
						}

						// A false result means the lock was busy, so the order waits for its
						// release.
						if (!printedSuccessfully)
							waitingForLockDeliveryIds.Add(deliveryId);
					}
				}
			}
		}

		private void OnLockReleased(Guid releasedId)
		{
			Task.Run(() => ServicePrintAutomaticallyIfNeed(new[] { releasedId }, wasUnlock: true)).RethrowExceptionToUiThread();
		}

		// returns false if we need to wait lock
		private bool ServicePrintAutomatically(IDeliveryOrderEntity order)
		{
			if (order == null) throw new ArgumentNullException("order");

			// Non-new deliveries count as done, so they are never parked.
			if (order.Delivery.Status != DeliveryStatus.New)
				return true;

			// Skips taking a lock when every included item already has a print time.
			if (Services.Orders.GetIncludedItems(order)
				.All(item => item.PrintTime != null)) //если всё напечатано - выходим
				return true;

			using (var @lock = Services.Locks.GetNewLockSilent(order))
			{
				if (!@lock.IsSuccessLock)
				{
					Log.DebugFormat("Couldn't acquire lock to print service cheque of delivery order №{0} ({1})", order.Number, order.Id);
					return false;
				}

				IDeliveryOrderBuilder orderBuilder = order.CreateBuilder();
				// Recomputed under the lock, so items printed in the meantime are left out.
				var notPrintedItems = Services.Orders.GetNotPrintedItems(orderBuilder).ToList();
				if (notPrintedItems.Count == 0)
					return true;

				// The order lock stays held while printing and is released when the using block
				// ends.
				Services.Deliveries.PrintServiceCheque(orderBuilder, notPrintedItems, @lock.LockedObjects, automationUser);
				Log.DebugFormat("Printed service cheque of delivery order №{0} ({1})", order.Number, order.Id);
			}

			return true;
		}
	}
}
