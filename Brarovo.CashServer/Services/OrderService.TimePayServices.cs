/*
 * Runs pay-per-time services inside an order: it starts a service's timer, tracks elapsed time per
 * rate schedule entry and prices the time bought. Starting picks or creates the entry whose rate
 * covers the current week time, stamps its start, then recomputes the entry amount, the item cost
 * and, for delivery or banquet orders, the predefined price. A non-zero cost comes from
 * GetSumForTimeLimit, which lays the remaining paid period over the weekly rate schedule and
 * splits it into stretches billed by a rate service or by the item's own dish. It then sums length
 * times price per product. An order may have only one such service running at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Data;
using IProduct = Brarovo.CashServer.Services.Data.IProduct;
using IProductSize = Brarovo.CashServer.Services.Data.IProductSize;

namespace Brarovo.CashServer.Services
{
	/// <summary>
	/// Сервис для работы с заказами.
	/// </summary>
	internal sealed partial class OrderService : ServiceBase, IOrderService
	{
		public void StartTimePayService(ITimePayServiceOrderItemBuilder service, IBaseOrderBuilder order)
		{
			if (service == null) throw new ArgumentNullException("service");
			if (order == null) throw new ArgumentNullException("order");

			if (service.IsStarted()) throw new InvalidOperationException(string.Format("Service “{0}” ({1}) in order #{2} ({3}) is already started.", service.GetName(), service.Id, order.Number, order.Id));

			// A second running pay-per-time service in the same order is rejected before any state
			// changes.
			if (order.TryGetStartedTimePayService() != null) throw new InvalidOperationException("Order " + order.ToLogString() + " already have pay-per-time service running. Can't have multiple pay-per-time services running simultaneously.");

			var now = DateTime.Now;

			// PrintTime is set only on the first start, so restarts keep it; GetSumForTimeLimit
			// uses it as the pricing-time fallback and, for relative schedules, as the day anchor.
			if (!service.PrintTime.HasValue) service.PrintTime = now;
			var entry = GetOrCreateEntryToStartAt(service, now);

			// Start must come before UpdateTimeDependentProps, which throws on an entry without
			// StartTime. Every step shares one now, so amount and cost agree.
			Start(entry, now);
			UpdateTimeDependentProps(entry, now);
			UpdateTimePayServiceCost(service, order, now);
			UpdateTimePayServicePredefinedPrice(service, order);
			// Controllers on the order's time-pay tables are switched on last, after the
			// bookkeeping above has completed without throwing.
			order.Tables.Where(table => table.IsTimePayTable).ForEach(Services.PowerDevices.StartTimePayServiceControllerOn);
		}

		private static bool UpdateTimeDependentProps(IRateScheduleEntryBuilder entity, DateTime now)
		{
			if (entity.StartTime == null) throw new InvalidOperationException();
			// The amount is computed from total elapsed time, including the span still running,
			// and the result reports whether Amount changed.
			var amount = GetAmountFor(entity.GetTotalElapsedTime(now));
			if (amount == entity.Amount) return false;

			entity.Amount = amount;
			return true;
		}

		private static void Start(IRateScheduleEntryBuilder entity, DateTime now)
		{
			if (entity.StartTime != null) throw new InvalidOperationException("Time pay service entry already started");

			entity.StartTime = now;
		}

		private static void Stop(IRateScheduleEntryBuilder entity, DateTime now)
		{
			if (entity.StartTime == null) throw new InvalidOperationException("Time pay service entry already stopped");

			// The running span is folded into ElapsedTime before StartTime is cleared, so
			// accumulated time carries over to the next Start; Amount is then recomputed from the
			// stored total.
			entity.ElapsedTime = entity.GetTotalElapsedTime(now);
			entity.StartTime = null;
			entity.Amount = GetAmountFor(entity.ElapsedTime);
		}

		private static IRateScheduleEntryBuilder GetOrCreateEntryToStartAt(ITimePayServiceOrderItemBuilder item, DateTime dateTime)
		{
			// First choice: an entry whose elapsed time is not a whole number of minutes and whose
			// rate covers now, so a partly used minute keeps counting on the same entry.
			// SingleOrDefault throws if several entries qualify.
			var existingEntry = item.RateScheduleEntries.SingleOrDefault(entry =>
				entry.ElapsedTime != entry.ElapsedTime.CeilToMinutes()
				&& entry.Rate != null && entry.Rate.ContainsIntervalFor(new WeekTime(dateTime)));

			if (existingEntry != null) return existingEntry;

			// Otherwise the rate is chosen by the week time from GetStartWeekTime. A null
			// rateToStart means no rate covers it, and the next search then matches an entry that
			// has no rate.
			var weekTime = GetStartWeekTime(item, dateTime);

			var rateToStart = item.RateSchedule.Rates.SingleOrDefault(rate => rate.ContainsIntervalFor(weekTime));
			existingEntry = item.RateScheduleEntries.SingleOrDefault(entry => entry.Rate == rateToStart);

			if (existingEntry != null) return existingEntry;

			// A new entry is bound to the dish when no rate applies, else to the rate; its price
			// list document is selected for that same product.
			var entryToStart = rateToStart == null ? Services.Orders.GetNewRateScheduleEntry(Guid.NewGuid(), item.Dish) : Services.Orders.GetNewRateScheduleEntry(Guid.NewGuid(), rateToStart);

			entryToStart.PriceListDocumentId = Services.PriceList.GetSelectedForOrderPriceListDocumentId(rateToStart == null ? item.Dish : rateToStart.RateService, null, null, false);

			item.RateScheduleEntries.Add(entryToStart);

			return entryToStart;
		}

		private bool DoCookingCompleteCalculation(IBaseOrder order, IEnumerable<ICookingOrderItemBuilder> products, DateTime now)
		{
			var result = false;
			// Only products without a finish time are touched, so repeated calls do not overwrite
			// an earlier finish time.
			foreach (var product in products.Where(o => !o.CookingFinishTime.HasValue))
			{
				Log.Debug(string.Format("Cooking of product “{0}” ({1}) from order №{2} ({3}) completed by timer.",
				                        product.GetName(), product.Id,
				                        order.Number, order.Id));

				SetCookingFinishTime(product, now, false);

				// Packed time is set together with the finish time only when packed-on-cooking
				// status is disabled.
				if (!Services.Config.PackedStatusOnCookingEnabled)
					SetPackedTime(product, now);

				result = true;
			}
			// True when at least one product was marked finished.
			return result;
		}

		private void UpdateTimePayServiceCost(ITimePayServiceOrderItemBuilder item, IBaseOrderBuilder order, DateTime now)
		{
			var totalElapsedTime = GetTotalElapsedTime(item, now);
			// An explicit TimeLimit wins; otherwise the elapsed time rounded by CeilDuration is
			// billed. Zero elapsed time with no limit gives zero cost without calling
			// GetSumForTimeLimit, which rejects limits under one minute.
			var timeLimit = item.TimeLimit ?? CeilDuration(item, totalElapsedTime);
			var cost = timeLimit == TimeSpan.Zero ? Decimal.Zero : GetSumForTimeLimit(item, order, now, timeLimit);
			item.Cost = cost;
		}

		private void UpdateTimePayServicePredefinedPrice(ITimePayServiceOrderItemBuilder item, IBaseOrderBuilder order)
		{
			if (!order.IsDeliveryOrBanquetOrder()) return;
			// The price comes from pricing this single item with PredefinedPrice ignored, so the
			// old predefined value does not feed into the new one.
			item.PredefinedPrice = Services.PriceList.CalculateOrderPricesIgnoringPredefinedPrice(item.AsSequence(), order)[item].Price;
		}

		private static TimeSpan CeilDuration(ITimePayServiceOrderItemBuilder item, TimeSpan duration)
		{
			// Zero stays zero; otherwise the schedule's minimum duration and step and the global
			// maximum are passed to the CeilDuration extension.
			return duration == TimeSpan.Zero
				? TimeSpan.Zero
				: duration.CeilDuration(item.RateSchedule.MinimumDuration, item.RateSchedule.DurationStep, CommonConstants.MaximumTimePayServiceDuration);
		}

		/// <summary>
		/// Возвращает сумму к оплате за оказанные услуги, если бы платный сервис,
		/// соответствующий заказанному элементу <paramref name="item"/>,
		/// был остановлен в <paramref name="now"/> по истечении <paramref name="timeLimit"/>.
		/// </summary>
		/// <param name="item">Заказанная услуга, время использования которой вычисляется.</param>
		/// <param name="order">Заказ, содержащий услугу <paramref name="item"/>.</param>
		/// <param name="now">Отметка времени.</param>
		/// <param name="timeLimit">Предполагаемое время остановки платного сервиса.</param>
		/// <returns>
		/// Сумма к оплате за оказанную услугу <paramref name="item"/> в заказе <paramref name="order"/>.
		/// </returns>
		public decimal GetSumForTimeLimit(ITimePayServiceOrderItem item, IBaseOrder order, DateTime now, TimeSpan timeLimit)
		{
			if (timeLimit < TimeSpan.FromMinutes(1)) throw new ArgumentOutOfRangeException("timeLimit", timeLimit, "timeLimit must be greater or equal to one minute");
			if (timeLimit > CommonConstants.MaximumTimePayServiceDuration) throw new ArgumentOutOfRangeException("timeLimit", timeLimit, "timeLimit must be less or equal to 'CommonConstants.MaximumTimePayServiceDuration'");

			var totalElapsedTime = GetTotalElapsedTime(item, now);
			var totalElapsedTimeMinutes = totalElapsedTime.CeilToMinutes();

			// The limit is already used up. For example, 30 s elapsed ceils to 1 min, so a
			// 1-minute limit yields zero.
			if (timeLimit <= totalElapsedTimeMinutes) return Decimal.Zero;

			var priceCategory = order.AppliedPriceCategory?.PriceCategory;
			var defaultPriceCategory = order.DefaultPriceCategory;
			// With an entry, the entry is priced with the category; without one, the product is
			// priced from its selected price list document. Either way the applied category falls
			// back to the default, pricing time falls back to PrintTime, and the result is
			// currency-rounded.
			Func<IProduct, IRateScheduleEntry, decimal> getPrice =
				(product, entry) => (entry != null
				                     	? Services.PriceList.GetPriceWithCategory(entry, null, priceCategory ?? defaultPriceCategory, order.PricingTime ?? item.PrintTime, false)
				                     	: Services.PriceList.GetPrice(product, null, priceCategory ?? defaultPriceCategory, Services.PriceList.GetSelectedForOrderPriceListDocumentId(product, null, null, false), order.PricingTime ?? item.PrintTime))
				                        .CurrencySpecificMoneyRound();

			// Whether service is relative to the order's print time or not:
			//  - relative service isn't started and actual elapsed time is zero - so to limit start time of the service
			//    we substitute order print time by the order creation time (now) and add limit caption to it.
			//  - absolute service is already started - so to limit stop time of the service
			//    we substitute it by the start time (now) plus the difference between limit caption and service actual elapsed time.
			DateTime dayStartOrStopTime;
			if (item.RateSchedule.IsRelative)
			{
				// Schedule positions are counted from midnight of the print date. For example,
				// 89:30 elapsed ceils to 1:30, so the remaining period starts at 01:30 of that
				// date.
				dayStartOrStopTime = item.PrintTime.GetValueOrDefault(now).Date + totalElapsedTimeMinutes;
			}
			else
			{
				// Moves to the end of the current partly used minute, then truncates. For example,
				// at 14:05:20 with 10:40 elapsed, 11:00 gives 14:05:40, truncated to 14:05.
				var stopTime = now + (totalElapsedTimeMinutes - totalElapsedTime);
				dayStartOrStopTime = stopTime.Date + stopTime.TimeOfDay.TruncateToMinutes();
			}

			// Only the unpaid remainder is priced: a 60-minute limit with 11 minutes elapsed
			// leaves a 49-minute interval.
			var dateInterval = new DateInterval(dayStartOrStopTime, timeLimit - totalElapsedTimeMinutes);

			// Stretch lengths are summed per product. Each product is matched to the entry whose
			// Dish it is, and its amount times price is rounded before the final sum.
			return GetIntervalsWithRateFor(item, dateInterval)
				.GroupBy(intervalWithRate => intervalWithRate.Second, intervalWithRate => intervalWithRate.First.Length)
				.Select(group => new { Rate = group.Key, Length = group.Sum() })
				.LeftOuterJoin(item.RateScheduleEntries, rateWithLength => rateWithLength.Rate, entry => entry.Dish)
				.Select(p => (GetAmountFor(p.First.Length) * getPrice(p.First.Rate, p.Second.GetValueOrDefault())).CurrencySpecificMoneyRound())
				.Sum();
		}

		private static IEnumerable<Pair<DateInterval, IProduct>> GetIntervalsWithRateFor(ITimePayServiceOrderItem item, DateInterval interval)
		{
			// Weekdays are cycled without end. Because DayOfWeek runs Sunday to Saturday, skipping
			// to the start day makes index i the day offset from the interval's start date. Each
			// day's pieces are clipped to the interval; leading non-overlapping pieces are
			// skipped, and the sequence ends at the first piece after the overlap.
			return Enum.GetValues(typeof(DayOfWeek)).Cast<DayOfWeek>().Repeat()
				.SkipWhile(dayOfWeek => dayOfWeek != interval.Begin.DayOfWeek)
				.SelectMany((_, i) => GetIntervalsWithRateFor(item, interval.Begin.Date.AddDays(i)))
				.Select(intervalWithRate => Tuples.Pair<DateInterval?, IProduct>(intervalWithRate.First.Intersection(interval), intervalWithRate.Second))
				.SkipWhile(intervalWithRate => !intervalWithRate.First.HasValue)
				.TakeWhile(intervalWithRate => intervalWithRate.First.HasValue)
				.Select(intervalWithRate => Tuples.Pair<DateInterval, IProduct>(intervalWithRate.First.Value, intervalWithRate.Second));
		}

		private static IEnumerable<Pair<DateInterval, IProduct>> GetIntervalsWithRateFor(ITimePayServiceOrderItem item, DateTime date)
		{
			// The weekday's rate intervals are sorted by start. Gaps before them are billed to the
			// item's own dish, so that day's pieces up to the schedule's latest time of day leave
			// no holes.
			var rates =
				from rate in item.RateSchedule.Rates
				from interval in rate.Intervals
				where interval.Day == date.DayOfWeek
				orderby interval.Begin
				select Tuples.Pair<Interval, IProduct>(interval, rate.RateService);
			var lastBegin = TimeSpan.Zero;
			foreach (var rateWithInterval in rates)
			{
				var interval = rateWithInterval.First;
				var rate = rateWithInterval.Second;
				if (interval.Begin > lastBegin)
					yield return Tuples.Pair<DateInterval, IProduct>(new DateInterval(date + lastBegin, date + interval.Begin), item.Dish);
				yield return Tuples.Pair<DateInterval, IProduct>(new DateInterval(date + interval.Begin, date + interval.End), rate);
				// With rates 10:00–12:00 and a maximum of 24:00, the day yields dish 0:00–10:00,
				// rate 10:00–12:00, then dish 12:00–24:00 below.
				lastBegin = interval.End;
			}
			var maxScheduleTimeOfDay = GetMaxScheduleTimeOfDay(item);
			if (lastBegin < maxScheduleTimeOfDay)
				yield return Tuples.Pair<DateInterval, IProduct>(new DateInterval(date + lastBegin, date + maxScheduleTimeOfDay), item.Dish);
		}

		/// <summary>
		/// Останавливает временный платный сервис (таймер).
		/// Бросает исключение, если сервис уже остановлен (вызовите предварительно IsStarted для проверки).
		/// </summary>
		/// <param name="service">Услуга, для которой требуется остановить таймер.</param>
		/// <param name="order">Заказ, в который входит услуга <paramref name="service"/>.</param>
		public void StopTimePayService(ITimePayServiceOrderItemBuilder service, IBaseOrderBuilder order)
		{
			if (service == null) throw new ArgumentNullException("service");
			if (order == null) throw new ArgumentNullException("order");

			if (!service.IsStarted()) throw new InvalidOperationException(string.Format("Service “{0}” ({1}) in order #{2} ({3}) is not started.", service.GetName(), service.Id, order.Number, order.Id));

			// Stopping is done by the UpdateTimeDependentProps overload that takes the order,
			// called with true and the current time; the check above keeps it from running on a
			// service that is not started.
			UpdateTimeDependentProps(service, order, true, DateTime.Now);
		}
	}
}
