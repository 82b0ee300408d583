/*
 * Keeps the cached kitchen orders in step with base orders. It creates a kitchen order for a new
 * base order, switches one to a storned base order, and reconciles one after an update or drops it
 * when no kitchen products remain. Cooking events are raised after each of these changes. Every
 * public method here locks syncObj before touching the shared data cache, while the private
 * create, storno and update helpers take no lock of their own. The storno and update paths remove
 * the kitchen order from data, change and save it, re-add it, and only then generate events.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using IpcServiceFramework.Interfaces;

using Brarovo.CashServer.Data.Kitchen;
using Brarovo.CashServer.EntityBuilders.Kitchen;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services.Kitchen
{
	/// <summary>Реализация сервиса кухни.</summary>
	/// <remarks>
	/// Модель доменных объектов KitchenService'а такова:
	/// KitchenOrder
	/// |- KitchenOrderItem - блюдо в заказе
	///	  |- KitchenOrderCookingItem - единица приготовления (например, полпорции)
	///
	/// Модель доменных объектов на базе заказов такова:
	/// IBaseOrderEntity
	///	|- ICookingOrderItem - блюдо в заказе
	///	  |- ICookingOrderItem.ItemEntityToCook
	/// </remarks>
	internal sealed partial class KitchenService : RemoteServiceBase, 
		Services.Kitchen.IKitchenService, 
		IInitable, 
		IDisposable, 
		IExternalIpcService, 
		IIpcService, 
		IRemoteKitchenService, 
		IHostedRemoteService
	{
		private sealed partial class MainCashKitchenService : IKitchenServiceInstance, IDisposable
		{
			/// <summary>Кэш данных по кулинарным заказам.</summary>
			private sealed partial class KitchenData
			{
				private void CreateNewKitchenOrder(IBaseOrderEntity baseOrder)
				{
					// Stays null unless the base order belongs to a group whose base order already
					// has a kitchen order; then the new kitchen order is linked to that one.
					Guid? prevKitchenOrderId = null;

					if (baseOrder.GroupOrderInfo != null)
					{
						var existingKitchenOrder = data.TryGetKitchenOrderByBaseOrderId(baseOrder.GroupOrderInfo.OrderId);

						if (existingKitchenOrder != null)
						{
							prevKitchenOrderId = existingKitchenOrder.Id;
						}
					}

					var kitchenOrder = baseOrder.CreateOrder(prevKitchenOrderId);

					// Products moving from other orders are attached to the new kitchen order
					// before InitNewKitchenOrder runs; a null result means nothing moves.
					var moveData = data.GetProductsMoveData(baseOrder, IsKitchenCooking);
					if (moveData != null)
					{
						foreach (var movePair in moveData)
						{
							MoveProducts(movePair.Key, kitchenOrder, baseOrder, movePair.Value);
						}
					}

					var serveTimes = InitNewKitchenOrder(kitchenOrder, baseOrder);

					// Both entities are added to the cache before any cooking events are
					// generated.
					data.Add(baseOrder);
					data.Add(kitchenOrder);

					if (moveData != null)
					{
						// Moved products get events at cooking-item level, apart from the items
						// whose serve times InitNewKitchenOrder returned.
						GenerateItemCookingEventsForMovedProducts(moveData.SelectMany(x => x.Value.Select(i => i.ToKitchenOrderCookingItem())));
					}

					GenerateItemCookingEvents(serveTimes.Select(x => x.ToKitchenOrderItem()));
				}

				private void ProcessStorno(IBaseOrderEntity baseOrder)
				{
					var sourceOrder = data.TryGetBaseOrderById(baseOrder.SourceOrderInfo.OrderId);
					if (sourceOrder == null) // Оригинальный заказ не найден. Возможно, сторнирование стандартное - конкретного заказа.
					{
						// The source order id is also looked up among kitchen orders; if none
						// matches either, the storno is kept as a kitchen order of its own.
						var sourceKitchenOrder = data.TryGetKitchenOrderByBaseOrderId(baseOrder.SourceOrderInfo.OrderId);

						// Оригинальный кулинарный заказ не найден. Тогда создаём кулинарный заказ.
						if (sourceKitchenOrder == null)
						{
							var kitchenOrder = GetNewKitchenOrder(baseOrder);

							data.Add(baseOrder);
							data.Add(kitchenOrder);
							return;
						}
						
						SwitchKitchenOrderToStornedOrder(sourceKitchenOrder, baseOrder);
						return;
					}

					// When the source base order is cached, its kitchen order is fetched with Get
					// rather than TryGet, and the source base order leaves the cache before the
					// kitchen order is switched.
					var sourceOrderKitchenOrder = data.GetKitchenOrderByBaseOrderId(sourceOrder.Id);
					data.Remove(sourceOrder);

					SwitchKitchenOrderToStornedOrder(sourceOrderKitchenOrder, baseOrder);
				}

				/// <summary>Деактивировать сторнированные позиции в заказе.</summary>
				private void SwitchKitchenOrderToStornedOrder(KitchenOrderBuilder kitchenOrder, IBaseOrderEntity baseOrder)
				{
					// The order is out of the cache while it is switched and merged, and goes back
					// in after saving. The merged items are materialised with ToList because they
					// are enumerated twice below.
					data.Remove(kitchenOrder);

					kitchenOrder.SwitchToStornedOrder(baseOrder);
					var merged = UpdateKitchenOrderFromBaseOrder(kitchenOrder, baseOrder, DateTime.Now).ToList();
					Save(kitchenOrder);

					data.Add(baseOrder);
					data.Add(kitchenOrder);

					GenerateItemCookingEvents(merged.Select(x => x.ToKitchenOrderItem()));
					// Served items that the merge did not return also get events.
					GenerateItemCookingEventsForStornedOrder(kitchenOrder, merged);
				}

				private void GenerateItemCookingEventsForStornedOrder(
					KitchenOrderBuilder kitchenOrder,
					IEnumerable<KitchenOrderItemBuilder> movedOrSplittedServedItems)
				{
					// Example: A is served with a serve time, B is served but in the merged list,
					// and C is deleted; only A gets an event.
					var servedItems = GetSeparateItemsFrom(kitchenOrder)
						.Except(movedOrSplittedServedItems).Where(item => !item.Deleted && item.ProcessingStatus == ProductProcessingStatus.Served && item.ServeTime != null);

					GenerateItemCookingEvents(servedItems.Select(x => x.ToKitchenOrderItem()));
				}

				private void ProcessUpdate(IBaseOrderEntity baseOrder)
				{
					// The cached base order is replaced first; the kitchen order for the same id
					// is fetched with Get, so one is expected to exist.
					data.Replace(baseOrder);
					var kitchenOrder = data.GetKitchenOrderByBaseOrderId(baseOrder.Id);

					//Items of new base order, with allChildren
					var allBaseOrderEntries = GetAllEntryIds(baseOrder).ToHashSetImplicit();

					// These are kitchen items whose base order item id no longer appears among the
					// new base order's entries, children included; they are pushed to the cache's
					// moving items.
					var prevBaseOrderItems = GetSeparateItemsFrom(kitchenOrder)
						.Where(item => !allBaseOrderEntries.Contains(item.BaseOrderItemId))
						.ToList();
					data.PushMovingItems(prevBaseOrderItems);

					if (OrderHasKitchenProducts(baseOrder))
					{
						data.Remove(kitchenOrder);

						// Only the cooking-item builders among the dropped items are removed from
						// the kitchen order.
						kitchenOrder.Items.Remove(prevBaseOrderItems.OfType<KitchenOrderCookingItemBuilder>().ToList());

						var moveData = data.GetProductsMoveData(baseOrder, IsKitchenCooking);
						if (moveData != null)
						{
							foreach (var movePair in moveData)
							{
								MoveProducts(movePair.Key, kitchenOrder, baseOrder, movePair.Value);
							}
						}

						var updatedItems = UpdateKitchenOrderFromBaseOrder(kitchenOrder, baseOrder, DateTime.Now);
						// Saving is skipped when the update left the kitchen order unchanged.
						if (kitchenOrder.IsDirty)
						{
							Save(kitchenOrder);
						}

						data.Add(kitchenOrder);

						// Statuses flow back from the kitchen order to the base order only after
						// the kitchen order is re-added to the cache.
						UpdateBaseOrderItemStatusesFromKitchenOrder(baseOrder, kitchenOrder);
						if (moveData != null)
						{
							GenerateItemCookingEventsForMovedProducts(moveData.SelectMany(x => x.Value.Select(i => i.ToKitchenOrderCookingItem())));
						}

						GenerateItemCookingEvents(updatedItems.Select(x => x.ToKitchenOrderItem()));
					}
					else
					{
						// With no kitchen products left, both orders leave the cache and the front
						// entity is deleted; no events are raised.
						data.Remove(kitchenOrder);
						data.Remove(baseOrder);

						frontEntitiesManager.Delete(frontEntitiesManager.Get<IKitchenOrder>(kitchenOrder.Id));

						log.DebugFormat("Deleted empty kitchen order [{0}]", kitchenOrder.Id);
					}
				}

				public void SetOrderItemsCooked(Guid orderId, Guid[] itemsIds)
				{
					lock (syncObj)
					{
						var baseOrder = frontEntitiesManager.TryGet<IBaseOrderEntity>(orderId);
						// Unknown orders and orders whose status is not open are ignored silently.
						if (baseOrder == null || !baseOrder.Status.IsOpenStatus())
						{
							return;
						}

						// Example: for itemsIds [a, b] where b is deleted, only a is passed on; if
						// nothing matches, delayedData is not called.
						var items = baseOrder.Items.OfType<ICookingOrderItem>().Where(i => !i.IsDeleted() && i.Id.In(itemsIds)).ToArray();
						if (items.Length == 0)
						{
							return;
						}

						delayedData.ProcessCookedOrderItems(baseOrder, items);
					}
				}

				/// <summary>Меняет название вкладки в кулинарном заказе.</summary>
				/// <remarks>Сохранение по возможности избегаем</remarks>
				public void ChangeTab(Guid baseOrderId, string tabName)
				{
					lock (syncObj)
					{
						// Uses Get rather than TryGet, unlike the external-data methods, so a
						// kitchen order is expected for this id. Saving happens only when the name
						// really changes.
						var kitchenOrder = data.GetKitchenOrderByBaseOrderId(baseOrderId);
						if (kitchenOrder.TabName != tabName)
						{
							kitchenOrder.TabName = tabName;
							Save(kitchenOrder);
						}
					}
				}

				/// <summary>
				/// Изменяет статусы заданных позиций в кулинарных заказах, печатает чеки о готовности и сохраняет заказы.
				/// Для уже приготовленных и поданных позиций статусы не изменяются.
				/// </summary>
				public void ChangeKitchenOrderItemsStatus(Guid[] itemsIds)
				{
					lock (syncObj)
					{
						// Processed and Served items keep their status. Several kitchen orders
						// may match one id, so every affected order is collected and saved.
						var itemsToChangeStatus = data.KitchenOrders
							.SelectMany(o => o.Items.Where(i => !(new[] { ProductProcessingStatus.Processed, ProductProcessingStatus.Served })
												.Contains(i.ProcessingStatus) && i.BaseOrderItemId.In(itemsIds)))
							.ToList();

						if (itemsToChangeStatus.IsEmpty())
						{
							return;
						}

						// May hold the same order once per changed item; duplicates are removed
						// below.
						var updatedOrders = new List<KitchenOrderBuilder>();

						foreach (var item in itemsToChangeStatus)
						{
							var order = data.GetKitchenOrderByItemId(item.BaseOrderItemId);

							updatedOrders.Add(order);

							// With the completed scenario active, an item goes to Processed.
							// Otherwise it goes straight to Served. The cheque is printed before
							// the status changes, so it sees both the old and the new cooking
							// status.
							var newStatus = item.Kitchen.CookingScenario.CompletedSettings.IsActive ? ProductProcessingStatus.Processed : ProductProcessingStatus.Served;

							PrintCookingCompleteChequeAndStickerIfRequired(order.ToKitchenOrder(),
								item.ToKitchenOrderItem(),
								item.ProcessingStatus.CalculateCookingStatus(item.EstimatedCookingBeginTime),
								newStatus.CalculateCookingStatus(item.EstimatedCookingBeginTime),
								false, null);

							// The item's full amount moves from its current status to newStatus,
							// timestamped now.
							item.SetProcessingStatus(item.GetAmount(), item.ProcessingStatus, newStatus, DateTime.Now);
						}

						// Example: three changed items in one order and one in another give four
						// entries, two distinct orders, a warning, and two saves.
						var updatedDistinctOrders = updatedOrders.Distinct().ToList();
						if (updatedDistinctOrders.Count > 1)
						{
							log.Warn($"There are {updatedDistinctOrders.Count} orders that contain items with the same hash of " +
								$"identifier or service cheque. Therefore all related orders will be saved. {Environment.NewLine} " +
								$"Kitchen orders: {string.Join(", ", updatedDistinctOrders.Select(i => i.Id))}");
						}

						foreach (var order in updatedDistinctOrders)
						{
							Save(order);
						}
					}
				}

				public void AddOrUpdateExternalData(Guid baseOrderId, string key, ExternalDataItem externalDataItem)
				{
					// Arguments are checked before the lock is taken; a missing kitchen order is
					// not an error and simply returns.
					if (key == null)
					{
						throw new ArgumentNullException(nameof(key));
					}
					if (externalDataItem == null)
					{
						throw new ArgumentNullException(nameof(externalDataItem));
					}

					lock (syncObj)
					{
						var kitchenOrder = data.TryGetKitchenOrderByBaseOrderId(baseOrderId);
						if (kitchenOrder == null)
						{
							return;
						}

						// Invalidate, Save and the events happen only when the stored entry
						// actually changed.
						if (TryAddOrUpdateExternalData(kitchenOrder.ExternalData, key, externalDataItem.Data, externalDataItem.IsPublic))
						{
							kitchenOrder.Invalidate();
							Save(kitchenOrder);
							GenerateItemCookingEventsIfRequired(kitchenOrder.ToKitchenOrder(),
								GetSeparateItemsFrom(kitchenOrder).Select(x => x.ToKitchenOrderItem()));
						}
					}
				}

				// возвращает, добавлены или обновлены данные
				private static bool TryAddOrUpdateExternalData(
					Dictionary<string, ExternalDataItem> externalData,
					string key,
					string value,
					bool isPublic)
				{
					ExternalDataItem dataItem;
					// An entry is written when the key is absent or when either IsPublic or Data
					// differs. Example: the stored value is (true, "x"); a call with (true, "x")
					// returns false, while (false, "x") replaces it and returns true.
					if (!externalData.TryGetValue(key, out dataItem) || dataItem.IsPublic != isPublic || dataItem.Data != value)
					{
						externalData[key] = new ExternalDataItem(isPublic, value);
						return true;
					}

					return false;
				}

				public void DeleteExternalData(Guid baseOrderId, string key)
				{
					if (key == null)
					{
						throw new ArgumentNullException(nameof(key));
					}

					lock (syncObj)
					{
						var kitchenOrder = data.TryGetKitchenOrderByBaseOrderId(baseOrderId);
						if (kitchenOrder == null)
						{
							return;
						}

						// Removing an absent key returns false, so nothing is saved or raised.
						if (kitchenOrder.ExternalData.Remove(key))
						{
							kitchenOrder.Invalidate();
							Save(kitchenOrder);
							GenerateItemCookingEventsIfRequired(kitchenOrder.ToKitchenOrder(),
								GetSeparateItemsFrom(kitchenOrder).Select(x => x.ToKitchenOrderItem()));
						}
					}
				}

				public void AddOrUpdateOrderItemExternalData(Guid baseOrderId, Guid baseOrderItemId, string key, ExternalDataItem externalDataItem)
				{
					if (key == null)
					{
						throw new ArgumentNullException(nameof(key));
					}
					if (externalDataItem == null)
					{
						throw new ArgumentNullException(nameof(externalDataItem));
					}

					lock (syncObj)
					{
						var kitchenOrder = data.TryGetKitchenOrderByBaseOrderId(baseOrderId);
						if (kitchenOrder == null)
						{
							return;
						}

						// Single searches the whole item tree, children included, and throws when
						// no item or more than one item carries this base order item id.
						var orderItem = kitchenOrder.Items.WithAllChildren().Single(i => i.BaseOrderItemId == baseOrderItemId);

						if (TryAddOrUpdateExternalData(orderItem.ExternalData, key, externalDataItem.Data, externalDataItem.IsPublic))
						{
							// Only the changed item is invalidated, and events are generated just
							// for that item.
							orderItem.Invalidate();
							Save(kitchenOrder);
							GenerateItemCookingEventsIfRequired(kitchenOrder.ToKitchenOrder(),
								new[] { orderItem.ToKitchenOrderItem() });
						}
					}
				}
			}
		}
	}
}
