/*
 * Converts a server rate schedule into its API form, one level at a time: the schedule's timing
 * mode and durations, then each rate with its service, then each rate's day and time intervals.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMex.Api.V10Preview1.Data;
using RateSchedule = IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.RateSchedule;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    internal static class RateScheduleExtensions
    {
        public static RateSchedule ToApi(this Brarovo.CashServer.Services.Data.RateSchedule rateSchedule, Projector projector)
        {
            // The projector is checked before the schedule, so a null projector throws even when
            // the schedule itself is null.
            if (projector == null)
            {
                throw new ArgumentNullException(nameof(projector));
            }

            if (rateSchedule == null)
            {
                return null;
            }

            var serviceTimingMode = rateSchedule.IsRelative ? ServiceTimingMode.Relative : ServiceTimingMode.Absolute;
            // A null entry in Rates throws ArgumentNullException from the rate conversion below.
            var rateScheduleItems = rateSchedule.Rates.Select(rate => rate.ToApi(projector)).ToList();
            return new RateSchedule(serviceTimingMode, rateSchedule.MinimumDuration, rateSchedule.DurationStep, rateScheduleItems);
        }

        private static RateScheduleItem ToApi(this Brarovo.CashServer.Services.Data.Rate rate, Projector projector)
        {
            if (rate == null)
            {
                throw new ArgumentNullException(nameof(rate));
            }

            if (projector == null)
            {
                throw new ArgumentNullException(nameof(projector));
            }

            var intervals = rate.Intervals.Select(interval => interval.ToApi()).ToList();
            // The projector turns the rate's service into its API form.
            return new RateScheduleItem(projector.CreateFrom(rate.RateService), intervals);
        }

        private static RateScheduleInterval ToApi(this Interval interval)
        {
            if (interval == null)
            {
                throw new ArgumentNullException(nameof(interval));
            }
            // Day, begin and end are copied unchanged.
            return new RateScheduleInterval(interval.Day, interval.Begin, interval.End);
        }
    }
}
