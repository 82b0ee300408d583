using System;
using System.Linq;

using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services.Extensions
{
	/// <summary>
	/// Extensions for <see cref="IRateScheduleEntry"/>.
	/// </summary>
	public static class RateScheduleEntryExtensions
	{
		/// <summary>
		/// Minimum on-going duration to return as elapsed time.
		/// </summary>
		private static readonly TimeSpan MinimumOngoingDuration = new TimeSpan(1);

		/// <summary>
		/// Get total elapsed time of an entry using current time.
		/// </summary>
		/// <param name="orderItem">The order entry.</param>
		/// <param name="now">Current time (corrected for local page time).</param>
		/// <param name="rateSchedule">The entry's rate schedule.</param>
		/// <returns>The entry's total elapsed time.</returns>
		public static TimeSpan GetTotalElapsedTime(this IRateScheduleEntry orderItem, DateTime now, RateSchedule rateSchedule)
		{
			// Zero elapsed time (never started, nothing accumulated) is not rounded up, so a
			// service that has not started is not billed the minimum duration.
			var elapsedTime = GetTotalElapsedTime(orderItem, now);
			return elapsedTime == TimeSpan.Zero
				? TimeSpan.Zero
				: elapsedTime.CeilDuration(rateSchedule.MinimumDuration, rateSchedule.DurationStep, CommonConstants.MaximumTimePayServiceDuration);
		}

		/// <summary>
		/// Get total elapsed time of an entry using current time.
		/// </summary>
		/// <param name="orderItem">The order entry.</param>
		/// <param name="now">Current time (corrected for local page time).</param>
		/// <returns>The entry's total elapsed time.</returns>
		public static TimeSpan GetTotalElapsedTime(this IRateScheduleEntry orderItem, DateTime now)
		{
			// The time already accumulated is added to the current running segment. A running
			// segment counts as at least one tick, even if now is before StartTime. This keeps a
			// just-started service from giving zero and skipping the rounding above.
			return orderItem.ElapsedTime + (orderItem.StartTime.HasValue
				? TimeSpanUtils.Max(now - orderItem.StartTime.Value, MinimumOngoingDuration)
				: TimeSpan.Zero);
		}

		/// <summary>
		/// Checks if the service is started.
		/// </summary>
		/// <param name="service">The service.</param>
		/// <exception cref="ArgumentNullException"><paramref name="service"/> is <c>null</c>.</exception>
		/// <returns><c>true</c> if the service is started, otherwise, <c>false</c>.</returns>
		public static bool IsStarted(this ITimePayServiceOrderItem service)
		{
			if (service == null)
				throw new ArgumentNullException(nameof(service));
			// An entry with a StartTime is running, so the service counts as started if any one
			// entry is running.
			return service.RateScheduleEntries.Any(
				entry => entry.StartTime.HasValue);
		}
		
		/// <summary>
		/// Gets price per <see cref="RateSchedule.DurationStep"/> of specified service.
		/// </summary>
		/// <param name="service">The service.</param>
		/// <param name="orderPrices">Order prices.</param>
		/// <exception cref="ArgumentNullException"><paramref name="service"/> is <c>null</c>.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="orderPrices"/> is <c>null</c>.</exception>
		public static decimal GetPricePerDurationStep(this ITimePayServiceOrderItem service, IOrderPrices orderPrices)
		{
			if (service == null)
				throw new ArgumentNullException(nameof(service));
			if (orderPrices == null)
				throw new ArgumentNullException(nameof(orderPrices));
			// The price is treated as a per-minute rate. Any fractional minutes of the step are
			// cut off by the int cast. For example, a 15-minute step at 2.00 gives 30.00.
			return orderPrices[service].Price * (int) service.RateSchedule.DurationStep.TotalMinutes;
		}
	}
}
