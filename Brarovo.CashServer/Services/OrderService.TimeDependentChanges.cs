/*
 * Applies clock-driven changes to orders: billing of started time-paid service items against their
 * rate schedule, automatic completion of cooking items and printing of delayed items, plus
 * splitting combos per guest and adjusting child order payment events after an order is deleted.
 * TimeDependentChangesToOrderRequired is a read-only check over the same conditions that
 * DoTimeDependentChangesToOrder acts on. DoTimeDependentChangesAndPrintDelayedItems runs the
 * changes first, then the delayed printing, and saves only when printing did not already update
 * the order. Time-pay logic assumes a single started item with exactly one started rate schedule
 * entry, and moves that entry forward interval by interval up to the current time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using Brarovo.CashServer.Data.Entities.V2;
using Brarovo.CashServer.Configs.Entities;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Entities.Events;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Disount;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Restrictions;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.CashServer.Services.Helpers.Orders.Extensions;
using Brarovo.CashServer.Services.Loyalty;
using Brarovo.CashServer.Services.Operation;
using Brarovo.CashServer.Services.UpgradeTasks;
using Brarovo.Common.Ui.Events;
using Brarovo.CrossPlatformUtils.Extensions;
using Brarovo.Framework.Collecting;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Api;
using Brarovo.Framework.Common.DependencyInjection;
using Brarovo.Framework.Common.Locale;
using Brarovo.Framework.Data;
using Brarovo.Framework.Utils.CustomerNotification;
using Brarovo.CashServer.Services.Data.Orders;
using IxteMex.Api;
using Brarovo.Framework.Notifications;

namespace Brarovo.CashServer.Services {
	internal sealed partial class OrderService : ServiceBase, IOrderService {
		/// <summary>
		/// Отделяет заказ конкретного гостя в новый комбо
		/// </summary>
		/// <param name="orderBuilder">Заказ</param>
		/// <param name="guestId">Гость, заказ которого необходимо отделить в новый комбо</param>
		private void SplitCombo(IBaseOrderBuilder orderBuilder, Guid guestId) {
			if(orderBuilder == null) {
				throw new ArgumentNullException("orderBuilder");
			}
			// At least two guests are needed so that another guest can take over the combos owned
			// by guestId.
			if(orderBuilder.Guests.Count < 2) {
				throw new InvalidOperationException(string.Format("Cannot split order items in order {0} for guest {1}. Source order guests count must be greater than 1, actual os {2}.", orderBuilder.ToLogString(), guestId, orderBuilder.Guests.Count));
			}

			// The receiving guest is the one with the lowest OrderRank whose id differs from
			// guestId.
			var destGuest = orderBuilder.Guests.OrderBy(x => x.OrderRank).First(x => x.Id != guestId);
			var combosToSplit = new List<IOrderComboBuilder>();
			foreach(var combo in orderBuilder.Combos) {
				combo.Amount = 1;
				// Snapshot of the group-to-item map taken before the combo's owner changes, so
				// later lookups use the original slot items.
				var combosToSplitOrderItems = combo.OrderRootItemsByGroups.ToList();

				if(guestId == combo.GuestId) {
					combo.GuestId = destGuest.Id;
				}
				//Удаление позиций, не подпадающих по гостей, из выпадающего списка комбо
				var cookingOrderItems = orderBuilder.Items.OfType<ICookingOrderItemBuilder>()
				                                    .Where(t => t.GuestId != combo.GuestId)
				                                    .ToList();
				// For each group slot, pick a cooking item of another guest that was copied from
				// the slot's item, falling back to an item with the same id; slots with no match
				// are dropped. For example, slot "Drink" holding item A maps to item B when B was
				// copied from A.
				var cookingOrderItemsToRemove = combosToSplitOrderItems.SelectMany(groupItem => {
					var itemToRemove = cookingOrderItems.FirstOrDefault(item => item.CopiedFromItemId == groupItem.Value) ??
					                   cookingOrderItems.FirstOrDefault(item => item.Id == groupItem.Value);
					return itemToRemove == null ? Enumerable.Empty<KeyValuePair<ComboGroupIdAndName, Guid>>() :
						new[] { new KeyValuePair<ComboGroupIdAndName, Guid>(groupItem.Key, itemToRemove.Id) };
				})
				                              .ToList();
				var comboGuestId = guestId;
				if(combo.GuestId == guestId) {
					comboGuestId = destGuest.Id;
				}
				combo.Amount = 1;
				// The new combo copies the source's action, program, name, price, size and RMS
				// flag with amount 1; by this point a combo that belonged to guestId has already
				// been moved to destGuest.
				var newCombo = ServiceFactory.Instance.Orders
				                             .GetNewCombo(combo.SourceActionId,
				                                          combo.ProgramId,
				                                          combo.Name,
				                                          combo.Amount,
				                                          combo.Price,
				                                          comboGuestId,
				                                          null,
				                                          combo.Size,
				                                          combo.IsRmsCombo);
				// The new combo's groups are filled with the matched items of other guests found
				// above.
				DictionaryHelper.Set(newCombo.OrderRootItemsByGroups, cookingOrderItemsToRemove);
				combosToSplit.Add(newCombo);
			}

			// New combos are added only after the loop over orderBuilder.Combos has finished.
			foreach(var newCombo in combosToSplit) {
				ServiceFactory.Instance
				              .Combo.AddCombo(orderBuilder,
				                              newCombo);
			}

			// With no new combos there is nothing to renumber.
			if(combosToSplit.Count == 0) {
				return;
			}

			// Every root item referenced by any combo gets the next rank for its own guest, in
			// combo and group order; First throws if a referenced id is not among the order's
			// items.
			foreach(var combo in orderBuilder.Combos) {
				foreach(var orderRootItem in combo.OrderRootItemsByGroups) {
					var orderItem = orderBuilder.Items
					                            .First(t => t.Id == orderRootItem.Value);
					orderItem.OrderRank = GetNextOrderItemOrderRank(orderBuilder, orderItem.GuestId);
				}
			}
		}

		public void UpdateChildOrderPaymentEventsAfterOrderDeletion(IBaseOrder deletedOrder) {
			// An order without child info has no sibling orders whose payment events need
			// adjusting.
			if(deletedOrder.ChildOrderInfo == null) {
				return;
			}
			// Collects the ids of all orders that share the deleted order's
			// ChildOrderInfo.OrderId.
			var childOrderIds =
				ServiceFactory.Instance.FrontEntities.GetAll<IBaseOrderEntity>(o => o.ChildOrderInfo?.OrderId == deletedOrder.ChildOrderInfo.OrderId)
				              .Select(o => o.Id)
				              .ToHashSetImplicit(GuidComparer.Default);

			IReadOnlyList<OrderPaymentEvent> paymentsEvents = EventsManager.SelectServerEvents<OrderPaymentEvent>(e => childOrderIds.Contains(e.OrderId));
			paymentsEvents.ForEach(e => {
				// Guest counts drop by the deleted order's guests and are clamped at zero, e.g. 3
				// - 5 gives 0.
				e.NumGuests = Math.Max(0, e.NumGuests - deletedOrder.Guests.Count);
			});
			// Events are saved locally first, then converted and queued for the update tasks.
			EventsManager.Save(paymentsEvents);
			Services.CashServer.UpdateTasksQueueManager.AddEntitiesToUpdateQueue(paymentsEvents.Select(e => e.ConvertTo()));
		}

		public bool TimeDependentChangesToOrderRequired(IBaseOrder order, DateTime now) {
			if(order == null) {
				throw new ArgumentNullException("order");
			}
			// Checked in the same order as DoTimeDependentChangesToOrder: cooking completion (only
			// when enabled in config), then due delayed prints, then the started time-pay item.
			if(Services.Config.CashServerConfig.EnableAutomaticCookingCompleteCalculation
			 && order.Items.OfType<ICookingOrderItem>().WhereNotDeleted().Any(product => IsProductCookingCompleted(product, now)))
				return true;
			if(order.Items.GetDelayedItemsToPrint().Any())
				return true;
			// Delivery orders are never checked for time-pay updates.
			if(order is IDeliveryOrder) {
				return false;
			}
			// SingleOrDefault throws if more than one non-deleted time-pay item is started.
			var timePayItem = order.Items.OfType<ITimePayServiceOrderItem>().WhereNotDeleted().SingleOrDefault(i => i.IsStarted());
			if(timePayItem == null) {
				return false;
			}
			return NeedUpdateTimeDependentProps(timePayItem, now);
		}

		private static bool IsProductCookingCompleted(ICookingOrderItem product, DateTime now) {
			// Only items whose cooking has started and not finished qualify. For example, started
			// 10:00 with 15 minutes required is overdue at 10:16.
			if(product.CookingStartTime != null && product.CookingFinishTime == null) {
				TimeSpan? orderTime = now - product.CookingStartTime;
				if(orderTime != null && orderTime > product.CookingRequiredTime) {       //Время прошло - пора закрыть позицию
					return !product.CookingPlace.IsKitchen;                               //Если это кухня - готовим, на другом ПО - закрываем
				}
			}

			return false;
		}

		private bool NeedUpdateTimeDependentProps(ITimePayServiceOrderItem item, DateTime now) {
			TimeSpan elapsedTime = GetTotalElapsedTime(item, now);
			// A limit that has been reached, or the maximum duration when there is no limit,
			// always needs an update that stops the item.
			if(item.TimeLimit.HasValue && elapsedTime >= item.TimeLimit.Value ||
			   !item.TimeLimit.HasValue && elapsedTime >= CommonConstants.MaximumTimePayServiceDuration) {
				return true;
			}
			// Exactly one entry must have a start time, otherwise Single throws.
			IRateScheduleEntry startedEntry = item.RateScheduleEntries.Single(entry => entry.StartTime.HasValue);
			DateTime intervalEndTime = GetStartedIntervalEndTime(item, startedEntry);
			if(intervalEndTime <= now) {
				return true;
			}
			// Otherwise an update is needed only when the entry's billed amount differs from its
			// elapsed minutes.
			return NeedUpdateTimeDependentProps(startedEntry, now);
		}

		public TimeSpan GetTotalElapsedTime(ITimePayServiceOrderItem item, DateTime now) {
			return item.RateScheduleEntries.Select(rateEntry => rateEntry.GetTotalElapsedTime(now)).Sum();
		}

		private static bool NeedUpdateTimeDependentProps(IRateScheduleEntry entity, DateTime now) {
			if(!entity.StartTime.HasValue) {
				throw new InvalidOperationException();
			}
			TimeSpan elapsedTime = entity.GetTotalElapsedTime(now);
			return entity.Amount != GetAmountFor(elapsedTime);
		}

		private static decimal GetAmountFor(TimeSpan elapsedTime) {
			// Any started minute counts in full: 2 min 1 s gives 3, exactly 2 min gives 2, zero
			// gives 0.
			return (decimal)Math.Ceiling(elapsedTime.TotalMinutes);
		}

		private static DateTime GetStartedIntervalEndTime(ITimePayServiceOrderItem item, IRateScheduleEntry startedEntry) {
			DateTime startTime = startedEntry.StartTime.Value;
			Rate rate = startedEntry.Rate;
			WeekTime startWeekTime = GetStartWeekTime(item, startTime);
			// With a rate, the interval ends at the end of that rate's interval containing the
			// start; without one, it ends at the earliest later interval start of any rate on that
			// day, falling back to the schedule's maximum time of day.
			TimeSpan untilTimeOfDay = rate == null
				                          ? item.RateSchedule.Rates
				                                .SelectMany(rate1 => rate1.Intervals)
				                                .Where(interval =>
				                                       interval.Day == startWeekTime.DayOfWeek && interval.Begin > startWeekTime.TimeOfDay)
				                                .Select(interval => interval.Begin)
				                                .ContinueWith(GetMaxScheduleTimeOfDay(item))
				                                .Min()
				                          : rate.Intervals.Single(interval => interval.Includes(startWeekTime))
				                                .End;
			// Relative schedules measure week time from accumulated usage, so the remaining span
			// is added to the real start time.
			if(item.RateSchedule.IsRelative) {
				return startTime + (untilTimeOfDay - startWeekTime.TimeOfDay);
			}
			// For absolute schedules the end falls on the start date at the computed time of day.
			var endTime = startTime.Date + untilTimeOfDay;
			// если время приостановки не полностью выходит за рамки расписания, то время окончания интервала округляется до целого числа минут
			var startEntryElapsedTime = startedEntry.GetTotalElapsedTime(endTime);
			// The difference between elapsed time rounded up to whole minutes and the exact
			// elapsed time, e.g. 12 min 20 s gives 40 s, so the interval ends on a full billed
			// minute.
			var autostopDelta = startEntryElapsedTime.CeilToMinutes() - startEntryElapsedTime;
			return endTime + autostopDelta;
		}

		private static WeekTime GetStartWeekTime(ITimePayServiceOrderItem item, DateTime startTime) {
			if(!item.RateSchedule.IsRelative) {
				return new WeekTime(startTime);
			}
			// Relative schedules take the weekday of PrintTime (which must have a value) and use
			// total elapsed time across all entries as the time of day.
			return new WeekTime(item.PrintTime.Value.DayOfWeek,
			                    item.RateScheduleEntries.Select(entry => entry.ElapsedTime).Sum());
		}

		private static TimeSpan GetMaxScheduleTimeOfDay(ITimePayServiceOrderItem item) {
			if(!item.RateSchedule.IsRelative) {
				// Absolute schedules are bounded by the end of the day, relative ones by the
				// maximum service duration.
				return TimeSpan.FromDays(1);
			}
			return CommonConstants.MaximumTimePayServiceDuration;
		}

		/// <summary>
		/// Меняет заказ в зависимости от времени и на основе этих изменений печатает задержанные позиции.
		/// Если до этого заказ мог начать готовиться (из-за печати задержанных позиций), то заказ теперь сохраняется
		/// </summary>
		/// <param name="orderBuilder">Заказ, в котором вызывается перепечать позиций</param>
		/// <param name="now">Время, относительно которого вычисляется каждая позиция</param>
		/// <param name="raiseEvents">Вызывать ли события</param>
		/// <param name="token">Токен для блокировок заказов</param>
		public void DoTimeDependentChangesAndPrintDelayedItems(IBaseOrderBuilder orderBuilder, DateTime now, bool raiseEvents, ILockedObjectsToken token, IUser user = null) {
			var orderSaveNeed = DoTimeDependentChangesToOrder(orderBuilder, now, raiseEvents);
			var result = PrintDelayedItems(orderBuilder, token, user);
			// When printing updated the order, this method does not save it again.
			if(result) {
				return;
			}

			if(orderSaveNeed) {
				orderBuilder
					.ToBaseOrder()
					.Save(token);
			}
		}

		/// <summary>
		/// Печатает позиции, время печати которых наступило
		/// </summary>
		/// <param name="orderBuilder"></param>
		/// <param name="token"></param>
		/// <param name="user">Пользователь, совершивший действие приведшее к печати</param>
		/// <returns>Обновился ли заказ</returns>
		public bool PrintDelayedItems(IBaseOrderBuilder orderBuilder, ILockedObjectsToken token, IUser user = null) {
			if(orderBuilder == null) {
				throw new ArgumentNullException("orderBuilder");
			}
			if(token == null) {
				throw new ArgumentNullException("token");
			}

			// With no due items, the result is false and no controller is resolved.
			var itemsReadyToPrint = orderBuilder.Items.GetDelayedItemsToPrint().ToList<IRootOrderItemBuilder>();
			return itemsReadyToPrint.Any() && DiHelper.Container.Resolve<IxteMex.Controllers.Interfaces.IControllerFactory>()
			                                          .GetOrderOperations()
			                                          .CheckAndPrint(orderBuilder, itemsReadyToPrint, token,
			                                                  new ServicePermissionChecker(), ServiceBackgroundRunner.Silent, user, true);
		}

		/// <summary>
		/// Производит изменения в позициях почасовой оплаты и позициях с задержкой печати
		/// </summary>
		/// <param name="builder">Заказ, в котором выполняются изменения</param>
		/// <param name="now">Текущее время</param>
		/// <param name="raiseEvents">Необходимо ли вызывать события при обновлении позиций</param>
		/// <returns>True - если в результате обновления позиции оплаты за час остановились, False - в других случаях</returns>
		public bool DoTimeDependentChangesToOrder(IBaseOrderBuilder builder, DateTime now, bool raiseEvents) {
			if(builder == null) {
				// A null builder is treated as having no changes.
				return false;
			}

			var orderSaveNeed = false;

			var timePayItem = builder.Items.OfType<ITimePayServiceOrderItemBuilder>().WhereNotDeleted()
				.SingleOrDefault(i => i.IsStarted());
			if(timePayItem != null) {
				orderSaveNeed = UpdateTimeDependentProps(timePayItem, builder, false, now);
				// When the update stopped the item, a stop event is raised if requested.
				if(raiseEvents && !timePayItem.IsStarted()) {
					Services.FrontEvents.FireServiceAutoStopped(builder, timePayItem);
				}
			}

			// Cooking completion also refreshes the delivery cooking finish time.
			if(Services.Config.CashServerConfig.EnableAutomaticCookingCompleteCalculation
			 && DoCookingCompleteCalculation(builder, builder.Items.OfType<ICookingOrderItemBuilder>().WhereNotDeleted(), now)) {
				orderSaveNeed = true;
				SetDeliveryCookingFinishTime(builder);
			}
			return orderSaveNeed;
		}

		//Обновляет текущее состояние запущенной почасовой позиции согласно текущему времени
		private bool UpdateTimeDependentProps(ITimePayServiceOrderItemBuilder item, IBaseOrderBuilder order, bool forceStop, DateTime now) {
			TimeSpan allElapsedTime = GetTotalElapsedTime(item, now);

			// Elapsed time beyond the limit, or beyond the maximum duration when there is no
			// limit, is cut off, and now moves back by the same amount so the stop lands exactly
			// at the limit. For example, a 60 min limit with 65 min elapsed gives a 5 min
			// reduction.
			TimeSpan timeReduce = TimeSpan.Zero;
			if(item.TimeLimit.HasValue && allElapsedTime > item.TimeLimit.Value) {
				timeReduce = allElapsedTime - item.TimeLimit.Value;
			} else if(allElapsedTime > CommonConstants.MaximumTimePayServiceDuration) {
				timeReduce = allElapsedTime - CommonConstants.MaximumTimePayServiceDuration;
			}

			allElapsedTime = allElapsedTime - timeReduce;
			now = now - timeReduce;

			// After clamping, reaching the limit exactly means the item must stop, as does an
			// explicit forceStop.
			bool forcedStop = forceStop ||
			                  (item.TimeLimit.HasValue
				                   ? allElapsedTime == item.TimeLimit.Value
				                   : allElapsedTime == CommonConstants.MaximumTimePayServiceDuration);

			IRateScheduleEntryBuilder startedEntry =
				item.RateScheduleEntries.Single(entry => entry.StartTime.HasValue);

			bool hasChanges = false;
			// Each started interval that ended before now is closed at its end and the next entry
			// is started at that same moment, so consecutive entries leave no gaps.
			while(true) {
				DateTime intervalEndTime = GetStartedIntervalEndTime(item, startedEntry);
				if(intervalEndTime >= now) {
					break;
				}
				Stop(startedEntry, intervalEndTime);
				startedEntry = GetOrCreateEntryToStartAt(item, intervalEndTime);
				Start(startedEntry, intervalEndTime);
				hasChanges = true;
			}
			if(forcedStop) {
				// A forced stop also stops the power controllers of the order's time-pay tables.
				Stop(startedEntry, now);
				order.Tables
				     .Where(t => t.IsTimePayTable)
				     .ForEach(Services.PowerDevices.StopTimePayServiceControllerOn);
				hasChanges = true;
			} else {
				// Otherwise the started entry's own update decides, combined with any interval
				// rollover.
				hasChanges |= UpdateTimeDependentProps(startedEntry, now);
			}
			if(hasChanges) {
				// Cost and predefined price are recalculated only when something changed.
				UpdateTimePayServiceCost(item, order, now);
				UpdateTimePayServicePredefinedPrice(item, order);
			}
			return hasChanges;
		}
	}
}
