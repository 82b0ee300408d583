/*
 * Projects a server rate schedule into API form, going down from the schedule to its rates and
 * then to each rate's intervals. Each rate's service is converted through the supplied Projector.
 * A null schedule gives null, but a null projector throws first, even when the schedule is null.
 */
using System.Linq;
using CoreRateSchedule = Brarovo.CashServer.Services.Data.RateSchedule;
using CoreRate = Brarovo.CashServer.Services.Data.Rate;
using CoreInterval = Brarovo.CashServer.Services.Data.Interval;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.V10.Data;

namespace IxteMex.Api.V10.Extensions
{
	internal static class RateScheduleExtensions
	{
		public static RateSchedule ToApi(this CoreRateSchedule rateSchedule, Projector projector)
		{
			if (projector == null)
			{
				throw new System.ArgumentNullException("projector");
			}

			if (rateSchedule == null)
			{
				return null;
			}

			// IsRelative selects Relative timing, and anything else selects Absolute. The minimum
			// duration and duration step are copied unchanged.
			return new RateSchedule(
				rateSchedule.IsRelative ? ServiceTimingMode.Relative : ServiceTimingMode.Absolute,
				rateSchedule.MinimumDuration,
				rateSchedule.DurationStep,
				rateSchedule.Rates.Select(rate => ToApi(rate, projector)).ToList());
		}

		/// <summary>
		/// A null rate in the list throws ArgumentNullException instead of being skipped.
		/// </summary>
		private static RateScheduleItem ToApi(this CoreRate rate, Projector projector)
		{
			if (rate == null)
			{
				throw new System.ArgumentNullException("rate");
			}

			if (projector == null)
			{
				throw new System.ArgumentNullException("projector");
			}

			return new RateScheduleItem(
				projector.CreateFrom(rate.RateService),
				rate.Intervals.Select<CoreInterval, RateScheduleInterval>(interval => ToApi(interval)).ToList());
		}

		/// <summary>
		/// A null interval in the list also throws rather than being skipped. The day, begin and
		/// end values are copied as they are.
		/// </summary>
		private static RateScheduleInterval ToApi(this CoreInterval interval)
		{
			if (interval == null)
			{
				throw new System.ArgumentNullException("interval");
			}

			return new RateScheduleInterval(interval.Day, interval.Begin, interval.End);
		}
	}
}
