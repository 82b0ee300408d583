using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.EntityBuilders;
using Brarovo.CashServer.EntityBuilders.Kitchen;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data.CashOut;
using Brarovo.CashServer.Services.Data.Checks;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.ShiftItems;
using Brarovo.CashServer.Services.StopLists;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Main.Kitchen;
using Wintellect.PowerCollections;

namespace Brarovo.CashServer.Services.Kitchen
{
	internal partial class KitchenService
	{
		/// <summary>
		/// Кухонный сервис работающий на главной кассе
		/// </summary>
		private sealed partial class MainCashKitchenService : IKitchenServiceInstance
		{
			#region IKitchenData Service Data
			private sealed partial class KitchenData
			{
				#region Set OrderItem Processing Status and Event Printing
		
			      /// <summary>
			        /// Метод устанавливает новый статус приготовления для блюд заказа
			        /// </summary>
			        /// <param name="itemsWithOrders">Items and their owner order. Modifier exists as item if it has not group</param>
			        /// <param name="newStatusForItems">New processing status</param>
				private ItemIdAndRevision[] SetOrderItemsProcessingStatus(
					ICollection<KitchenOrderItemWithOrders> itemsWithOrders,
					ProductProcessingStatus newStatusForItems,
					bool needDelayToPrint = false,
					bool fireAutoFrontEvent = false)
				{
					var updatedItems = new List<ItemIdAndRevision>(itemsWithOrders.Count);
					var cookedItems = new MultiDictionary<IBaseOrderEntity, Guid>(false);
					var packedItems = new MultiDictionary<IBaseOrderEntity, Guid>(false);
					var servedItems = new MultiDictionary<IBaseOrderEntity, Guid>(false);
					var clearedItems = new MultiDictionary<IBaseOrderEntity, Guid>(false);
					var unservedItems = new MultiDictionary<IBaseOrderEntity, Guid>(false);
					var unpackedItems = new MultiDictionary<IBaseOrderEntity, Guid>(false);
					var readyItems = new List<KitchenOrderItemBuilder>();
					var waiterReadyItems = new MultiDictionary<IBaseOrderEntity, Guid>(false);
					
					// Items are processed in ascending order of their old status, so the last
					// element of this list decides when delayed cooking-complete printing is
					// flushed (see the needDelayToPrint argument below).
					var ordered = itemsWithOrders.OrderBy(i => i.OldStatus).ToList();
					// Returning an item to NotCooked stores no change time; every other target
					// status is stamped with the current local time.
					var timeChange = (newStatusForItems == ProductProcessingStatus.Idle) ? (DateTime?)null : DateTime.Now;
		
					var cookingStatuses = this.kitchenService.ProcessingStatusesForCooking;
					var cookedStatuses = this.kitchenService.ProcessingStatusesForCooked;
					var packedStatuses = kitchenService.ProcessingStatusesForPacked;
					// This is the status that counts as "cooked" here; moving from a cooking
					// status into it marks a dish as cooked and ready for the waiter.
					var packedStatus = this.kitchenService.ProcessingStatusForCooked;
		
					foreach (var itemWithOrders in ordered)
					{
						// Read before SetProcessingStatus, because that call changes
						// Item.ProcessingStatus and the old value is needed for every transition
						// check below.
						var itemOldStatus = itemWithOrders.Item.ProcessingStatus;
						var itemNewStatus = itemWithOrders.Item.SetProcessingStatus(
							itemWithOrders.AmountForChange,
							itemWithOrders.OldStatus,
							newStatusForItems,
							timeChange);
		
						// Every processed entry is reported back, even when its status did not
						// change, together with the amount changed and the status it had before.
						updatedItems.Add(new ItemIdAndRevision(
							itemWithOrders.Item.BaseOrderItemId,
							itemWithOrders.Item.Revision,
							partialProcessingAmount: (itemWithOrders.AmountForChange, itemOldStatus)));
		
						// сообщаем, если изменился в заказе
						if (itemOldStatus != itemNewStatus)
						{
							// A modifier without its own cooking state takes IsCookingStarted from
							// its parent cooking item in the kitchen order.
							var isCookingStarted = itemWithOrders.Item is KitchenOrderCookingItemBuilder itemBuilder
								? itemBuilder.IsCookingStarted
								: ((KitchenOrderModifierItemBuilder)itemWithOrders.Item).ToKitchenOrderModifierItem()
								.GetParent(itemWithOrders.KitchenOrder.ToKitchenOrder()).IsCookingStarted;
		
							// Serving through the base order can override the status just set, so
							// everything below must use the adjusted value.
							if (TryServeItemByBaseOrder(itemWithOrders, itemOldStatus, itemNewStatus, timeChange))
							{
								itemNewStatus = ProductProcessingStatus.Served;
							}
		
							if (itemNewStatus == ProductProcessingStatus.Served)
							{
								readyItems.Add(itemWithOrders.Item);
							}
							
							// собрать список материализованных приготовленных
							if (itemOldStatus.In(cookingStatuses) && itemNewStatus == packedStatus)
							{
								// Collected even when cooking has not started, unlike cookedItems;
								// it is used only when waiter notification is enabled.
								waiterReadyItems.Add(itemWithOrders.BaseOrder, itemWithOrders.Item.BaseOrderItemId);
							}
							// Base-order cooked, packed, served and related events are raised only
							// for items whose cooking has started.
							if (isCookingStarted)
							{
								if (itemNewStatus == ProductProcessingStatus.Served)
								{
									servedItems.Add(itemWithOrders.BaseOrder, itemWithOrders.Item.BaseOrderItemId);
								}
								if (itemOldStatus == ProductProcessingStatus.Served)
								{
									unservedItems.Add(itemWithOrders.BaseOrder, itemWithOrders.Item.BaseOrderItemId);
								}
								if (itemOldStatus.In(cookingStatuses) && itemNewStatus == packedStatus)
								{
									cookedItems.Add(itemWithOrders.BaseOrder, itemWithOrders.Item.BaseOrderItemId);
								}
								if (itemOldStatus.In(cookedStatuses) && itemNewStatus.In(cookingStatuses))
								{
									clearedItems.Add(itemWithOrders.BaseOrder, itemWithOrders.Item.BaseOrderItemId);
								}
								if (itemOldStatus.In(cookingStatuses) || itemOldStatus == packedStatus)
								{
									if (itemNewStatus == ProductProcessingStatus.Packed)
										packedItems.Add(itemWithOrders.BaseOrder, itemWithOrders.Item.BaseOrderItemId);
								}
								
								if (itemOldStatus.In(packedStatuses))
								{
									// When PackedStatusOnCookingEnabled is set, going back from a
									// packed status to the cooked status also counts as unpacking,
									// not only going back to cooking.
									if (itemNewStatus.In(cookingStatuses) || itemNewStatus == packedStatus && configService.PackedStatusOnCookingEnabled)
									{
										unpackedItems.Add(itemWithOrders.BaseOrder, itemWithOrders.Item.BaseOrderItemId);
									}
								}
							}
							
							// A status rollback resets the sticker color and counter for this item
							// so that they are printed again on the next advance.
							if (itemOldStatus > itemNewStatus)
							{
								var cookingStatusInfo = itemNewStatus.CalculateCookingStatus(
									estimatedCookingBeginTime: itemWithOrders.Item.EstimatedCookingBeginTime);
								// очищаем цвет и счетчик для отменяемых блюд
								ClearPrintedStickersForItem(itemWithOrders.Item.BaseOrderItemId, cookingStatusInfo);
							}
		
							if (itemOldStatus < itemNewStatus)
							{
								// When the same item appears more than once in this batch, its
								// receipt uses the item's resulting status instead of the
								// requested one.
								var newItemStatusForCheque = ordered.Count(i => i.Item.Id == itemWithOrders.Item.Id) == 1
									? newStatusForItems
									: itemNewStatus;
								
								// Sums the amounts of all entries for this item that were below
								// the receipt status. Example: entries of 2 and 1 both below it
								// give 3, so the pair becomes (total - 3, 3).
								var amountPrinted = ordered
									.Where(i => i.Item.Id == itemWithOrders.Item.Id)
									.Where(i => (int)i.OldStatus < (int)newItemStatusForCheque)
									.Sum(i => i.AmountForChange);
								// The pair is (already printed, to print). When nothing was
								// counted, the whole item amount is printed.
								var amounts = amountPrinted == 0
									? new Pair<decimal, decimal>(0, itemWithOrders.Item.GetAmount())
									: new Pair<decimal, decimal>(itemWithOrders.Item.GetAmount() - amountPrinted, amountPrinted);
								PrintCookingCompleteChequeAndStickerIfRequired(
									itemWithOrders.KitchenOrder.ToKitchenOrder(),
									itemWithOrders.Item.ToKitchenOrderItem(),
									itemOldStatus.CalculateCookingStatus(itemWithOrders.Item.EstimatedCookingBeginTime),
									newItemStatusForCheque.CalculateCookingStatus(itemWithOrders.Item.EstimatedCookingBeginTime),
									needDelayToPrint || !itemWithOrders.Equals(ordered.Last()),
									amounts);
							}
						}
						else if (itemWithOrders.OldStatus < newStatusForItems)
						{
							var group = itemWithOrders.Item.ToKitchenOrderItem() as IKitchenOrderCookingItem
								?? ((KitchenOrderModifierItemBuilder)itemWithOrders.Item).ToKitchenOrderModifierItem()
									.GetParent(itemWithOrders.KitchenOrder.ToKitchenOrder());
							// Amounts already at or past the new status, minus this portion, count
							// as printed. When EarlyProcessingAmounts is null the whole expression
							// is null and ?? gives 0.
							var amountPrinted = group.EarlyProcessingAmounts?
								.Where(x => x.Key >= newStatusForItems)
								.Select(y => y.Value)
								.Sum() - itemWithOrders.AmountForChange ?? 0;
							
							PrintCookingCompleteChequeAndStickerIfRequired(
								itemWithOrders.KitchenOrder.ToKitchenOrder(),
								itemWithOrders.Item.ToKitchenOrderItem(),
								itemWithOrders.OldStatus.CalculateCookingStatus(itemWithOrders.Item.EstimatedCookingBeginTime),
								newStatusForItems.CalculateCookingStatus(itemWithOrders.Item.EstimatedCookingBeginTime),
								needDelayToPrint,
								new Pair<decimal, decimal>(amountPrinted, itemWithOrders.AmountForChange));
						}
		
						FireAutoFrontEventsIfRequired(
							itemWithOrders.KitchenOrder.ToKitchenOrder(),
							itemWithOrders.Item.ToKitchenOrderItem(),
							itemOldStatus,
							newStatus: itemNewStatus,
							fireAutoFrontEvent: fireAutoFrontEvent);
					}
		
					if (readyItems.Count > 0)
					{
						// Groups the served items by their owner kitchen order, so cooking events
						// are generated once per order. Reference equality finds the first input
						// entry for each builder.
						readyItems.GroupBy(item => itemsWithOrders.First(i => i.Item == item).KitchenOrder)
							.ForEach(group => GenerateItemCookingEvents(
								group.Key.ToKitchenOrder(),
								group.Select(x => x.ToKitchenOrderItem())));
					}
		
					// Cleared items are passed on before cooked ones; the remaining groups follow
					// in this fixed order.
					ProcessBaseOrderItemsIfExists(clearedItems, delayedData.ProcessNotCookedOrderItem);
		
					ProcessBaseOrderItemsIfExists(cookedItems, delayedData.ProcessCookedOrderItems);
					ProcessBaseOrderItemsIfExists(unpackedItems, delayedData.ProcessUnpackedOrderItem);
					ProcessBaseOrderItemsIfExists(packedItems, delayedData.ProcessPackedOrderItem);
					ProcessBaseOrderItemsIfExists(unservedItems, delayedData.ProcessUnservedOrderItem);
					ProcessBaseOrderItemsIfExists(servedItems, delayedData.ProcessServedOrderItem);
		
					if (this.configService.NotifyWaitersOnCookingComplete)
					{
						// Only items that moved from cooking to the cooked status get a ready-item
						// record for the waiter.
						ProcessBaseOrderItemsIfExists(waiterReadyItems, (baseOrder, baseOrderItems) =>
							baseOrderItems.ForEach(oi => readyOrderItemsService.CreateIfNecessary(baseOrder, oi)));
					}
		
					return updatedItems.ToArray();
				}
				#endregion

				/// <summary>
				/// A dish whose base order item is already served goes on to Served as soon as the kitchen
				/// moves it forward into a cooked stage: serving on the base order means it was cooked.
				/// Returns whether the item ended up served that way.
				/// </summary>
				private bool TryServeItemByBaseOrder(KitchenOrderItemWithOrders itemWithOrders, ProductProcessingStatus oldStatus,
					ProductProcessingStatus newStatus, DateTime? timeChange)
				{
					if (!(itemWithOrders.Item is KitchenOrderCookingItemBuilder) || itemWithOrders.BaseOrder == null)
						return false;
					if (newStatus <= oldStatus || newStatus < kitchenService.ProcessingStatusForCooked || newStatus == ProductProcessingStatus.Served)
						return false;

					var baseOrderItem = orderService.GetIncludedItems(itemWithOrders.BaseOrder)
						.OfType<ICookingOrderItem>()
						.SingleOrDefault(item => item.Id == itemWithOrders.Item.BaseOrderItemId);
					if (baseOrderItem?.ServeTime == null)
						return false;

					return itemWithOrders.Item.SetProcessingStatus(itemWithOrders.AmountForChange, newStatus,
						ProductProcessingStatus.Served, timeChange) == ProductProcessingStatus.Served;
				}

				#region Printing Checks and Stickers
				/// <summary>
				/// Если порядок статуса кухонной позиции "выше" заданного (<paramref name="oldStatus"/>),
				/// то печатает чек "<see cref="NetPrintServer.Job.KitchenDocumentKind.CookingComplete"/>"
				/// и для каждого элемента, заданного переданным заказом, если значение опции "печать наклеек" принимает положительное значение,
				/// - печатает наклейку "<see cref="NetPrintServer.Job.KitchenDocumentKind.KitchenSticker"/>".
				/// </summary>
				/// <param name="order">Кухонный заказ.</param>
				/// <param name="item">Кухонная позиция заказа</param>
				/// <param name="oldStatus">Статус "до".</param>
				/// <param name="newStatus">Статус "после".</param>
				/// <param name="needDelayToPrint">По умолчанию false, если на заказе разные блюда с разными статусами - то следует обработать это немного по другому - печатать, когда последний пункт готов</param>
				/// <param name="amountsPrintedAndForPrint">Количество уже напечатанных блюд и блюд для печати</param>
				///
				/// <exception cref="ArgumentNullException"><paramref name="order"/> содержит нулевую ссылку или <paramref name="item"/> содержит нулевую ссылку.</exception>
				/// <exception cref="InvalidOperationException">Порядок статуса <paramref name="oldStatus"/> "выше", чем <paramref name="newStatus"/>.</exception>
				private void PrintCookingCompleteChequeAndStickerIfRequired(
					IKitchenOrder order,
					IKitchenOrderItem item,
					KitchenProductCookingStatus oldStatus,
					KitchenProductCookingStatus newStatus,
					bool needDelayToPrint = false,
					Pair<decimal, decimal>? amountsPrintedAndForPrint = null)
				{
					if (order == null)
					{
						throw new ArgumentNullException("order");
					}
		
					if (item == null)
					{
						throw new ArgumentNullException("item");
					}
		
					var modifierItem = item as IKitchenOrderModifierItem;
					if (modifierItem != null)
					{
						// A modifier is printed under the single top-level item that contains it.
						// Single throws when there is no such item or more than one.
						var group = order.Items.Single(i => i.WithAllChildren().OfType<IKitchenOrderModifierItem>().Any(m => m.Id == modifierItem.Id));
						// For modifiers no amount is passed, so the full amount of the group is
						// used.
						PrintCookingCompleteChequeIfRequired(order, group, modifierItem, oldStatus, newStatus, needDelayToPrint);
						PrintCookingCompleteStickerIfRequired(order, group, modifierItem, oldStatus, newStatus);
						return;
					}
					PrintCookingCompleteChequeIfRequired(order, (IKitchenOrderCookingItem)item, null, oldStatus, newStatus, needDelayToPrint, amountsPrintedAndForPrint?.Second);
					PrintCookingCompleteStickerIfRequired(order, (IKitchenOrderCookingItem)item, null, oldStatus, newStatus, amountsPrintedAndForPrint);
				}
		
				/// <summary>
				/// Если порядок статуса кухонной позиции "выше" заданного (<paramref name="oldStatus"/>),
				/// то печатает чек "<see cref="Brarovo.CashServer.Job.KitchenDocumentKind.CookingComplete"/>".
				/// Обновляет данные готовой кухонной позиции в настройках этапов готовности чека.
				/// </summary>
				/// <param name="kitchenOrder">Кухонный заказ.</param>
				/// <param name="orderItem">Кухонная позиция заказа.</param>
				/// <param name="modifier">Кухонный модификатор заказа.</param>
				/// <param name="oldStatus">Статус "до".</param>
				/// <param name="newStatus">Статус "после".</param>
				/// <param name="needDelayToPrint">По умолчанию false, если на заказе одна строка с разными статусами - то следует обработать это немного по другому - печатать, когда последний пункт готов</param>
				/// <param name="amount">Количество блюд, отнесённых к статусу <paramref name="orderItem"/></param>
				///
				/// <exception cref="ArgumentNullException"><paramref name="kitchenOrder"/> содержит нулевую ссылку или <paramref name="orderItem"/> содержит нулевую ссылку.</exception>
				/// <exception cref="InvalidOperationException">Порядок статуса <paramref name="oldStatus"/> "выше", чем <paramref name="newStatus"/>.</exception>
				private void PrintCookingCompleteChequeIfRequired(
					IKitchenOrder kitchenOrder,
					IKitchenOrderCookingItem orderItem,
					IKitchenOrderModifierItem modifier,
					KitchenProductCookingStatus oldStatus,
					KitchenProductCookingStatus newStatus,
					bool needDelayToPrint = false,
					decimal? amount = null)
				{
					if (kitchenOrder == null)
					{
						throw new ArgumentNullException("kitchenOrder");
					}
		
					if (orderItem == null)
					{
						throw new ArgumentNullException("orderItem");
					}
					
					// Only forward transitions are printed; the calling method checks this before
					// it calls in.
					if (oldStatus >= newStatus)
					{
						throw new InvalidOperationException("Old status must be less than new status");
					}
		
					// One delayed entry is queued for each active status of the kitchen's cooking
					// scenario between the old and new status, so skipping a step can still print
					// receipts for the steps in between.
					var statusesBetween = orderItem.Kitchen.CookingScenario.GetActiveStatusesBetween(oldStatus, newStatus);
		
					// delayedPrintingItems is shared and is flushed under the same lock, so a
					// delayed batch from one call may be printed by a later call that does not
					// delay.
					lock (syncObj)
					{
						foreach (var status in statusesBetween)
						{
							var kitchenDelayedPrintingItem = new KitchenDelayedPrintingItem(
								kitchenOrder,
								modifier,
								orderItem,
								status,
								amount ?? orderItem.GetAmount());
							if (kitchenDelayedPrintingItem.ActiveItem.Kitchen.CookingScenario.NeedPrintCookingCompleteCheque(status))
								delayedPrintingItems.Add(kitchenDelayedPrintingItem);
						}
		
						// With needDelayToPrint the entries stay queued until a later call flushes
						// the queue.
						if (!needDelayToPrint)
							PrintDelayedItems();
					}
				}
				#endregion
			}
			#endregion
		}
	}
}
