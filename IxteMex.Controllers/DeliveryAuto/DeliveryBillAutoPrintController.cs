/*
 * Prints delivery bills automatically for the deliveries in the model's print list, acting as the
 * predefined automatic-operations user. A collection-change stream sends delivery ids to the print
 * routine on a task pool thread. A five-second timer retries ids whose delivery lock could not be
 * taken. Two id sets, guarded by one lock object, keep a delivery from being printed twice, and a
 * reader-writer lock lets disposal wait for running passes.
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
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.Framework.Common;
using Brarovo.Data;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Controllers.Core;
using IxteMex.Model;
using Brarovo.CashServer.Services.Data.LockInfo;
using IxteMex.Common;

namespace IxteMex.Controllers.DeliveryAuto
{
	internal sealed class DeliveryBillAutoPrintController : Controller
	{
		#region locks
		/// <summary>
		/// Print passes hold the read lock while DisposeCore takes the write lock, so disposal
		/// blocks until running passes leave, and later passes see Disposed and return.
		/// </summary>
		private readonly ReaderWriterLockSlim controllerLifetimeSync = new ReaderWriterLockSlim();
		private readonly object deliveryIdsSync = new object();
		#endregion

		// этот набор используется для хранения идентификаторов доставок, 
		// которые бы напечатаны, но не были переданы в операционную систему из-за блокировки доставки
		private readonly HashSet<Guid> waitingForLockDeliveryIds = new HashSet<Guid>();
		// добавляется на время обработки доставки,
		// чтобы обойти проблему гонки.
		// После печати чека очищается
		private readonly HashSet<Guid> processingDeliveryToPrintIds = new HashSet<Guid>();

		/// <summary>
		/// User passed to every automatic print made by this controller.
		/// </summary>
		private readonly IUser automationUser;

		internal DeliveryBillAutoPrintController()
		{
			automationUser = ServiceFactory.Instance.ServerEntities.Get<IUser>(PredefinedGuids.USER_AUTOMATIC_OPERATIONS.Id);

			var deliveriesToPrintBill = ModelFactory.GetDeliveryBillAutoPrint().DeliveriesToPrintBill;

			// retry deliveries waiting for lock
			AddDisposable(ModelFactoryBase.Instance.CurrentTime.FiveSecondsNotifications.Subscribe(_ => ResendLocked()));

			// subscribe on deliveries
			AddDisposable(deliveriesToPrintBill.CreateObservableForCollectionChanged()
				.Select(e =>
				{
					// Add and Replace yield only the new items, Remove and Move yield nothing, and
					// Reset rescans the whole list; StartWith also checks the list's current
					// contents once at subscription.
					switch (e.Action)
					{
						case NotifyCollectionChangedAction.Add:
						case NotifyCollectionChangedAction.Replace:
							return e.NewItems.Cast<IDeliveryInfoModel>();
						case NotifyCollectionChangedAction.Remove:
						case NotifyCollectionChangedAction.Move:
							return Array.Empty<IDeliveryInfoModel>();
						case NotifyCollectionChangedAction.Reset:
							return deliveriesToPrintBill;
						default:
							throw new ArgumentOutOfRangeException();
					}
				}).StartWith(deliveriesToPrintBill)
				.Select(deliveryModels => deliveryModels.Select(deliveryModel => deliveryModel.Id).ToList())
				.ObserveOn(TaskPoolScheduler.Default)
				.Subscribe(x =>
				{
					// With wasUnlock false, a change event never takes ids out of the waiting set;
					// ids already waiting are left to the timer.
					DeliveryBillPrintAutomaticallyIfNeed(x, false, automationUser);
				}));
		}

		private void ResendLocked()
		{
			if (waitingForLockDeliveryIds.Count == 0)
			{
				return;
			}

			// The waiting set itself is passed on; the print pass copies it with ToList under the
			// lock, since its loop removes from that same set.
			Task.Run(() =>
			{
				DeliveryBillPrintAutomaticallyIfNeed(waitingForLockDeliveryIds, true, automationUser);
			}).RethrowExceptionToUiThread();
		}

		private void DeliveryBillPrintAutomaticallyIfNeed(
			IReadOnlyCollection<Guid> deliveryIds,
			bool wasUnlock,
			IUser automationUser)
		{
			if (deliveryIds == null)
				throw new ArgumentNullException(nameof(deliveryIds));

			using (controllerLifetimeSync.GetReadLock())
			{
				if (Disposed)
				{
					return;
				}

				// One lock covers the whole loop, so the event path and the timer path never touch
				// the two id sets at the same time.
				lock (deliveryIdsSync)
				foreach (var deliveryOrderId in deliveryIds.ToList())
				{
					var delivery = Services.FrontEntities.TryGet<IDeliveryOrderEntity>(deliveryOrderId);
					// The delivery no longer exists, so it is dropped from the waiting set and the
					// timer stops retrying it.
					if (delivery == null)
					{
						waitingForLockDeliveryIds.Remove(deliveryOrderId);
						Log.Debug("Removing delivery id from waitingForLockDeliveryIds list as delivery's already null");
						continue;
					}

					if (!delivery.IsOrderStatusValid())
						continue;

					var isNeedToPrintDeliveryBill = false;
					// The model is refreshed and checked inside the dispatcher; if no model comes
					// back, the flag stays false and the delivery is skipped.
					UiDispatcher.Execute(() =>
					{
						var deliveryInfoModel = ModelFactory.AddOrUpdateDeliveryInfo(delivery);
						if (deliveryInfoModel == null)
						{
							return;
						}

						isNeedToPrintDeliveryBill = NeedToPrintDeliveryBill(deliveryInfoModel);
					});

					if (!isNeedToPrintDeliveryBill)
						continue;

					// The retry path handles only ids that were still waiting. Taking the id out
					// here means a failed lock below puts it back, e.g. waiting, then the timer
					// removes it, the lock fails, and it is waiting again.
					if (wasUnlock && !waitingForLockDeliveryIds.Remove(deliveryOrderId))
					{
						continue;
					}

					// On the event path, an id already waiting for its lock is left to the timer.
					if (waitingForLockDeliveryIds.Contains(deliveryOrderId))
					{
						continue;
					}

					// Add returns false while another pass is printing this id, which stops a
					// second print.
					if (!processingDeliveryToPrintIds.Add(deliveryOrderId))
					{
						continue;
					}

					try
					{
						using (var status = Services.Locks.GetNewLockSilent(delivery))
						{
							var deliveryBuilder = delivery.CreateBuilder();

							if (status.IsSuccessLock)
							{
								try
								{
									Controllers.GetDeliveryOperations().AutomaticallyPrintDeliveryBill(deliveryBuilder, status.LockedObjects, automationUser);
									deliveryBuilder.ToBaseOrder().Save(status.LockedObjects);
									processingDeliveryToPrintIds.Remove(deliveryOrderId);

									Log.Debug(
										$"Printed delivery bill for delivery order №{deliveryBuilder.Number} ({deliveryBuilder.Id})");
								}
								catch (Exception thrown)
								{
									Log.Error(
										$"Couldn't print delivery bill for delivery order №{deliveryBuilder.Number} ({deliveryBuilder.Id})",
										thrown);
								}
							}
							else
							{
								// The lock is held elsewhere, so the id is parked for the
								// five-second retry and its processing mark is cleared.
								waitingForLockDeliveryIds.Add(deliveryOrderId);
								processingDeliveryToPrintIds.Remove(deliveryOrderId);
								Log.DebugFormat("Couldn't acquire lock to print delivery bill for delivery order #{0} ({1})", deliveryBuilder.Number, deliveryBuilder.Id);
							}
						}
					}
					catch
					{
						// Any exception that escapes the lock or builder code clears the
						// processing mark before rethrowing.
						processingDeliveryToPrintIds.Remove(deliveryOrderId);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// The configured print time decides. With AT_COOKING_COMPLETED, a CookingStarted delivery
		/// returns true and a Printed one returns false. Other options not listed return true
		/// unless a current bill already exists.
		/// </summary>
		private static bool NeedToPrintDeliveryBill(IDeliveryInfoModel deliveryInfoModel)
		{
			if (deliveryInfoModel == null)
				throw new ArgumentNullException(nameof(deliveryInfoModel));

			// нет смысла проверять, так как "ручная" логика считается, что можно было печатать 
			if (Services.Config.DeliverySettings.DeliveryBillPrintTimeOption.In(
				DeliveryBillPrintTimeOption.MANUALLY, DeliveryBillPrintTimeOption.AT_DELIVERY_SEND,
				DeliveryBillPrintTimeOption.AT_ORDER_PAYMENT))
				return false;

			// чек уже распечатан
			if (deliveryInfoModel.BillPrinted && deliveryInfoModel.IsPrintedBillActual)
				return false;

			if (Services.Config.DeliverySettings.DeliveryBillPrintTimeOption == DeliveryBillPrintTimeOption.AT_COOKING_STARTED)
				return deliveryInfoModel.DeliveryOrderStatus.In(
					DeliveryOrderStatus.Printed, DeliveryOrderStatus.CookingStarted, DeliveryOrderStatus.CookingCompleted);

			if (Services.Config.DeliverySettings.DeliveryBillPrintTimeOption == DeliveryBillPrintTimeOption.AT_COOKING_COMPLETED)
				return deliveryInfoModel.DeliveryOrderStatus.In(
					DeliveryOrderStatus.CookingStarted, DeliveryOrderStatus.CookingCompleted);

			return true;
		}

		protected override void DisposeCore()
		{
			base.DisposeCore();

			// The empty block takes and releases the write lock only to wait for running passes to
			// finish.
			using (controllerLifetimeSync.GetWriteLock()) { }
		}
	}
}
