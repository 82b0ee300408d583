using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using IpcServiceFramework.Interfaces;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Kitchen;
using Brarovo.CashServer.EntityBuilders.Kitchen;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Extensions;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Kitchen
{
	internal sealed partial class KitchenService : RemoteServiceBase, IKitchenService, IInitable, IDisposable,
		IExternalIpcService, IIpcService, IRemoteKitchenService, IHostedRemoteService
	{
		private sealed partial class MainCashKitchenService : IKitchenServiceInstance, IDisposable
		{
			private sealed partial class KitchenData
			{
				// Built from KitchenService.MainCashKitchenService.CrossGroupSynchronization.cs, whose constructor sets them.
#if REPEAT_OF_KITCHENDATA_FIELDS
				private readonly IConfigService configService;
				private readonly ICookingTimeService cookingTimeService;
#endif

				private Dictionary<int, DateTime> GetEstimatedServeTime(IKitchenOrder order, IEnumerable<int> serveGroupNumbers)
				{
					var isTimePeak = cookingTimeService.IsTimePeakNow();
					// Duplicate group numbers collapse here; groups with no live items get no
					// entry in the result.
					var uniqueServeGroupNumbers = serveGroupNumbers.ToHashSetImplicit();
					return order.Items
						.Where(product => !product.Deleted && uniqueServeGroupNumbers.Contains(product.ServeGroupNumber))
						.GroupBy(product => product.ServeGroupNumber)
						.ToDictionary(group => group.Key, group => GetEstimatedServeTime(group, isTimePeak));
				}

				private static DateTime GetEstimatedServeTime(IEnumerable<IKitchenOrderCookingItem> serveGroupProducts, bool isTimePeak)
				{
					// Separate child items (e.g. separate modifiers) count toward the serve time,
					// so the group is ready only when its slowest child is.
					var serverGroupItems = serveGroupProducts.SelectMany(i => i.WithIncludedSeparateChildren()).ToList();
					var estimatedServeTime = serverGroupItems
						.Where(item => item.EstimatedCookingBeginTime.HasValue)
						.Select(item =>
						{
							var estimatedCookingBeginTime = item.EstimatedCookingBeginTime;
							var cookingTime = item.GetCookingTime(isTimePeak);
							return estimatedCookingBeginTime + cookingTime;
						})
						.DefaultIfEmpty()
						.Max();
					// When no item has an estimated cooking begin time, DefaultIfEmpty yields null
					// and the estimate falls back to items already in processing. If none of those
					// has a begin time either, Max over an empty sequence of non-nullable DateTime
					// throws.
					return estimatedServeTime ??
						serverGroupItems
							.Where(item => item.Processing1BeginTime.HasValue)
							.Max(item => item.Processing1BeginTime!.Value + item.GetCookingTime(isTimePeak));
				}

				private void AutoStartDishesCooking(KitchenOrderBuilder order, IBaseOrderEntity baseOrder,
					IEnumerable<KitchenOrderItemBuilder> serveGroupItems)
				{
					if (order == null)
						throw new ArgumentNullException(nameof(order));

					// Автоматическое отправление на готовку активных в кухне позиций.
					serveGroupItems
						.Where(item =>
								item.ProcessingStatus == Data.Kitchen.ProductProcessingStatus.Idle &&
								item.EstimatedCookingBeginTime.HasValue &&
								!item.Kitchen.CookingScenario.ReadyForCookingSettings.IsActive
						)
						.ForEach(item =>
						{
							var newStatus = item.Kitchen.CookingScenario.GetNextActiveStatus(KitchenProductCookingStatus.ReadyForCooking);
							SetOrderItemsProcessingStatus(
								new[]
								{
									new KitchenOrderItemWithOrders(item, order, baseOrder, item.ProcessingStatus, item.GetAmount())
								},
								newStatus.ConvertToProcessingStatus());
						});
				}

				private TimeSpan GetTimeToServe(IRestaurantSection kitchen)
				{
					// Время, за которое блюда из этой кухни после
					// готовки переместятся в просроченные.
					if (!kitchen.CookingScenario.CompletedSettings.IsActive)
						return TimeSpan.Zero;
					return configService.DishesOverdueInterval;
				}

				private TimeSpan GetCourseDelayTime(IEnumerable<IKitchenOrderItem> serveGroupItems, int course, bool isTimePeak,
					IRestaurantKitchenSettings settings)
				{
					var printToCookingDelay = settings.GetPrintToCookingDelayFor(course);

					if (configService.CourseDishesCookingMode != Data.Kitchen.CourseDishesCookingMode.FinishCookingAfterDelay)
						return printToCookingDelay;

					// Из задержки вычитаем наибольшее время готовки блюд.
					var maximalCookingTime = serveGroupItems.Max(item => item.GetCookingTime(isTimePeak));

					// Example: a 20 min print-to-cooking delay and a longest dish of 15 min give 5
					// min; a 25 min dish gives zero, never a negative delay.
					return TimeSpanUtils.Max(printToCookingDelay - maximalCookingTime, TimeSpan.Zero);
				}

				private static bool CanSetEstimatedCookingBeginTime(
					IList<KitchenOrderCookingItemBuilder> serveGroupProducts,
					IEnumerable<KitchenOrderItemBuilder> serveGroupItems,
					bool isTimePeak,
					DateTime now)
				{
					// Only the first product's course completion time is checked, so all products
					// in the group are expected to share it.
					if (serveGroupProducts[0].CookingCompleteTimeByCourse.HasValue)
					{
						// Example: now 12:00, longest dish 10 min gives 12:10; if the course must
						// finish at 12:30, starting now would finish too early, so the begin time
						// is not set yet.
						var cookingCompleteTime = now + serveGroupItems.Max(item => GetCookingTime(item, isTimePeak));
						if (cookingCompleteTime < serveGroupProducts[0].CookingCompleteTimeByCourse!.Value)
							return false;
					}
					return true;
				}

				private static TimeSpan GetCookingTime(KitchenOrderItemBuilder item, bool isTimePeak)
				{
					if (item is KitchenOrderModifierItemBuilder modifierItem)
					{
						// A non-separate modifier is cooked with its parent and has no cooking
						// time of its own.
						if (!modifierItem.IsSeparate)
							throw new InvalidOperationException("Cooking time isn't defined for dependent modifier.");
						return modifierItem.ToKitchenOrderModifierItem().GetCookingTime(isTimePeak);
					}
					// Any builder that is not a modifier must be a cooking item; otherwise the
					// cast throws.
					return ((KitchenOrderCookingItemBuilder) item).ToKitchenOrderCookingItem().GetCookingTime(isTimePeak);
				}

				/// <summary>
				/// Lazy sequence: the null check runs on first enumeration, not at the call.
				/// </summary>
				private static IEnumerable<Guid> GetAllEntryIds(IBaseOrder order)
				{
					if (order == null)
						throw new ArgumentNullException(nameof(order));

					foreach (var orderItem in order.Items.OfType<IProductOrderItem>())
					{
						yield return orderItem.Id;
						foreach (var modifier in orderItem.ChoiceBindingEntries)
							yield return modifier.Id;
					}
					foreach (var orderItem in order.Items.OfType<ICompoundOrderItem>())
					{
						yield return orderItem.Id;
						foreach (var modifier in orderItem.CommonModifiers)
							yield return modifier.Id;
						foreach (var modifier in orderItem.PrimaryComponent.Modifiers)
							yield return modifier.Id;
						if (orderItem.SecondaryComponent != null)
							foreach (var modifier in orderItem.SecondaryComponent.Modifiers)
								yield return modifier.Id;
					}
				}

				private static void Save(KitchenOrderBuilder kitchenOrder)
				{
					kitchenOrder.ToKitchenOrder().Save();
					// The dirty flag is reset only after a successful save, so a failed save
					// leaves the builder marked for another attempt.
					kitchenOrder.ResetIsDirtyFlag();
				}

				private sealed partial class DelayedData
				{
					private readonly IFrontEntitiesManager frontEntitiesManager;
					private readonly ICookingTimeService cookingTimeService;
					private readonly IOrderService orderService;

					private readonly NonProcessedItems nonProcessedItems;
					private readonly NonProcessedOrders nonProcessedOrders;

					private readonly object indexSyncObject = new object();

					public DelayedData(
						IFrontEntitiesManager frontEntitiesManager,
						ICookingTimeService cookingTimeService,
						IOrderService orderService)
					{
						this.frontEntitiesManager = frontEntitiesManager;
						this.cookingTimeService = cookingTimeService;
						this.orderService = orderService;

						// Stored delayed changes are reconciled against orders that still exist
						// before the indexes are built.
						var delayedData = frontEntitiesManager.TryGetSingleton<KitchenDelayedData>() ?? new KitchenDelayedData();

						var invalid = frontEntitiesManager.TryGetByIds<IBaseOrderEntity>(
								delayedData.Items
									.Select(i => i.OrderId)
									.ToHashSetImplicit())
							.SelectMany(order => order.Items, (order, orderItem) => new
							{
								order,
								orderItem
							})
							.Join(
								delayedData.Items,
								a => Tuples.Pair(a.order.Id, a.orderItem.Id),
								delayedState => Tuples.Pair(delayedState.OrderId, delayedState.OrderItemId),
								(a, delayedState) => new
								{
									delayedState,
									a.order
								})
							.ToList();
						// Entries whose order or order item no longer exists are dropped, and the
						// trimmed list is saved.
						if (invalid.Count != delayedData.Items.Count)
						{
							CollectionHelper.Set(delayedData.Items, invalid.Select(x => x.delayedState));
							delayedData.Save();
						}

						nonProcessedItems = new NonProcessedItems(delayedData);
						// Orders may have been unlocked while the server was down, so pending item
						// changes are retried at startup.
						invalid.Select(o => o.order).Distinct().ForEach(TryProcessItems);

						var invalidOrders = frontEntitiesManager.TryGetByIds<IBaseOrderEntity>(
							delayedData.Orders.Select(i => i.OrderId).ToHashSetImplicit());
						// If any stored order is gone, only the last pending status per order is
						// kept.
						if (invalidOrders.Count != delayedData.Orders.Count)
						{
							CollectionHelper.Set(delayedData.Orders,
								delayedData.Orders
									.GroupBy(o => o.OrderId)
									.Select(g => g.Last()));
							delayedData.Save();
						}

						nonProcessedOrders = new NonProcessedOrders(delayedData);
						invalidOrders.ForEach(TryProcessOrders);
					}

					public void OnLockReleased(Guid unlockedObjectId)
					{
						// One lock guards both indexes, so a release cannot interleave with a
						// newly queued change.
						lock (indexSyncObject)
						{
							if (!nonProcessedItems.ContainsOrder(unlockedObjectId) &&
								!nonProcessedOrders.ContainsOrder(unlockedObjectId))
								return;

							// The order may have been deleted meanwhile; pending entries then stay
							// untouched.
							var order = frontEntitiesManager.TryGet<IBaseOrderEntity>(unlockedObjectId);
							if (order == null)
								return;

							if (nonProcessedItems.ContainsOrder(unlockedObjectId))
								TryProcessItems(order);
							if (nonProcessedOrders.ContainsOrder(unlockedObjectId))
								TryProcessOrders(order);
						}
					}

					public void ProcessServedOrderItem(IBaseOrderEntity order, ICollection<ICookingOrderItem> orderItems)
					{
						ApplyOrderItemsState(order, orderItems, KitchenStateToSet.ServeItem);
					}

					public void ProcessCookedOrderItems(IBaseOrderEntity order, ICollection<ICookingOrderItem> orderItems)
					{
						ApplyOrderItemsState(order, orderItems, KitchenStateToSet.Cooked);
					}

					public void ProcessNotCookedOrderItem(IBaseOrderEntity order, ICollection<ICookingOrderItem> orderItems)
					{
						ApplyOrderItemsState(order, orderItems, KitchenStateToSet.StartCooking);
					}

					public void ProcessPackedOrderItem(IBaseOrderEntity order, ICollection<ICookingOrderItem> orderItems)
					{
						ApplyOrderItemsState(order, orderItems, KitchenStateToSet.PackDeliveryItem);
					}

					public void ProcessUnpackedOrderItem(IBaseOrderEntity order, ICollection<ICookingOrderItem> orderItems)
					{
						ApplyOrderItemsState(order, orderItems, KitchenStateToSet.NotPacked);
					}

					public void ProcessUnservedOrderItem(IBaseOrderEntity order, ICollection<ICookingOrderItem> orderItems)
					{
						ApplyOrderItemsState(order, orderItems, KitchenStateToSet.NotServed);
					}

					public void ProcessSetOrderProcessingStatus(IBaseOrderEntity order, OrderProcessingStatus? orderProcessingStatus)
					{
						if (order == null)
							throw new ArgumentNullException(nameof(order));

						lock (indexSyncObject)
						{
							// A pending status already exists, so the newer one replaces it rather
							// than being applied out of order.
							if (nonProcessedOrders.ContainsOrder(order.Id))
							{
								nonProcessedOrders.AddOrReplace(order.Id, orderProcessingStatus);
								return;
							}

							// If the order cannot be marked now, for example while it is locked,
							// the status is queued until the lock is released.
							if (!TryMarkOrder(order, orderProcessingStatus))
								nonProcessedOrders.AddOrReplace(order.Id, orderProcessingStatus);
						}
					}
				}
			}
		}
	}
}
