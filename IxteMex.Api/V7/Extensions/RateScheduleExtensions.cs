/*
 * Converts a server rate schedule into the API form in three nested steps: the schedule, each of
 * its rates, and each rate's intervals, all kept in their stored order. The projector is passed
 * down to the rate level, where it creates the API view of each rate's service.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Services.Data;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMex.Api.V7.Data;

using RateSchedule = Brarovo.CashServer.Services.Data.RateSchedule;

namespace IxteMex.Api.V7.Extensions
{
	/// <summary>
	/// Расширения для типа <see cref="RateSchedule"/>.
	/// </summary>
	internal static class RateScheduleExtensions
	{
		/// <summary>
		/// Конвертирует экземпляр <see cref="RateSchedule"/> в <see cref="IxteMex.Api.Data.Orders.RateSchedule"/>.
		/// </summary>
		/// <param name="rateSchedule">Экземпляр <see cref="RateSchedule"/>.</param>
		/// <param name="projector">Проекция.</param>
		public static IxteMexApiV7::IxteMex.Api.Data.Orders.RateSchedule ToApi(this RateSchedule rateSchedule, Projector projector)
		{
			// projector is checked before rateSchedule, so a missing projector throws even when
			// the schedule is null; a null schedule with a projector yields null.
			if (projector == null)
				throw new ArgumentNullException(nameof(projector));

			if (rateSchedule == null)
				return null;

			// IsRelative becomes 0 or 1 and is then cast to ServiceTimingMode, so the API enum
			// members with those numeric values decide the mode.
			int intMode = rateSchedule.IsRelative
				? 1
				: 0;

			List<RateScheduleItem> rates = rateSchedule.Rates
				.Select(rate => rate.ToApi(projector))
				.ToList();

			return new IxteMexApiV7::IxteMex.Api.Data.Orders.RateSchedule((ServiceTimingMode)intMode, rateSchedule.MinimumDuration, rateSchedule.DurationStep, rates);
		}

		/// <summary>
		/// Конвертирует экземпляр <see cref="Rate" /> в <see cref="RateScheduleItem" />.
		/// </summary>
		private static RateScheduleItem ToApi(this Rate rate, Projector projector)
		{
			// A null rate inside the list throws here rather than being skipped.
			if (rate == null)
				throw new ArgumentNullException(nameof(rate));

			if (projector == null)
				throw new ArgumentNullException(nameof(projector));

			List<RateScheduleInterval> intervals = rate.Intervals.Select(interval => interval.ToApi())
				.ToList();
			return new RateScheduleItem(projector.CreateFrom(rate.RateService), intervals);
		}

		/// <summary>
		/// Конвертирует экземпляр <see cref="Brarovo.CashServer.Services.Data.Interval" /> в <see cref="RateScheduleInterval" />.
		/// </summary>
		private static RateScheduleInterval ToApi(this Interval interval)
		{
			if (interval == null)
				throw new ArgumentNullException(nameof(interval));

			// Day, begin and end are copied unchanged.
			return new RateScheduleInterval(interval.Day, interval.Begin, interval.End);
		}
	}
}
