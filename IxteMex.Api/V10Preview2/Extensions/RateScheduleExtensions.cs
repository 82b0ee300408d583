/*
 * Projects a server rate schedule into the API's form. The schedule becomes a mode plus timing
 * limits, each rate becomes an item whose service is projected by the given Projector, and each
 * interval is copied by day, begin and end.
 */
extern alias IxteMexApiV10;
using System;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMex.Api.V10Preview2.Data;
using RateSchedule = IxteMexApiV10::IxteMex.Api.Data.Orders.RateSchedule;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
	internal static class RateScheduleExtensions
	{
		#region Methods

		public static RateSchedule ToApi(this Brarovo.CashServer.Services.Data.RateSchedule rateSchedule, Projector projector)
		{
			// The projector is checked before the schedule, so a null projector throws even when
			// the schedule itself is null.
			if (projector == null) throw new ArgumentNullException(nameof(projector));

			if (rateSchedule == null) return null;

			// A relative schedule maps to the Relative mode, and any other schedule maps to
			// Absolute.
			var serviceTimingMode = rateSchedule.IsRelative ? ServiceTimingMode.Relative : ServiceTimingMode.Absolute;
			// The rates are converted eagerly into a list, so a null rate throws here, through the
			// private overload's argument check.
			var rates = rateSchedule.Rates.Select(rate => rate.ToApi(projector)).ToList();
			return new RateSchedule(
				mode: serviceTimingMode,
				minimumDuration: rateSchedule.MinimumDuration,
				durationStep: rateSchedule.DurationStep,
				items: rates);
		}

		private static RateScheduleItem ToApi(this Rate rate, Projector projector)
		{
			if (rate == null) throw new ArgumentNullException(nameof(rate));
			if (projector == null) throw new ArgumentNullException(nameof(projector));

			// The method group resolves to the Interval overload below. A null interval throws
			// ArgumentNullException while the list is being built.
			var intervals = rate.Intervals.Select(ToApi).ToList();
			return new RateScheduleItem(
				rateService: projector.CreateFrom(rate.RateService),
				intervals: intervals);
		}

		private static RateScheduleInterval ToApi(this Interval interval)
		{
			if (interval == null) throw new ArgumentNullException(nameof(interval));

			return new RateScheduleInterval(
					day: interval.Day,
					begin: interval.Begin,
					end: interval.End);
		}
		#endregion
	}
}
