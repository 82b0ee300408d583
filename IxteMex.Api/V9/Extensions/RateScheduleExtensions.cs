/*
 * Converts a cash-server rate schedule into the V9 API schedule: the public entry maps each rate,
 * each rate maps its service through the projector and its intervals by copying day, begin and
 * end. A null schedule yields null, while a null rate or interval throws.
 */
extern alias IxteMexApiV9;
using System.Linq;
using Rate = Brarovo.CashServer.Services.Data.Rate;
using BrarovoInterval = Brarovo.CashServer.Services.Data.Interval;

using IxteMex.Api.V9.Data;
using Interval = IxteMexApiV9::IxteMex.Api.Data.Orders.RateScheduleInterval;
using ServiceTimingMode = IxteMexApiV9::IxteMex.Api.Data.Orders.ServiceTimingMode;
using WaiterRateSchedule = Brarovo.CashServer.Services.Data.RateSchedule;
using WaiterScheduleRate = IxteMexApiV9::IxteMex.Api.Data.Orders.RateScheduleItem;
using ItemServiceTimingMode = IxteMexApiV9::IxteMex.Api.Data.Orders.RateSchedule;

namespace IxteMex.Api.V9.Extensions
{
    internal static class RateScheduleExtensions
    {
        public static ItemServiceTimingMode ToApi(this WaiterRateSchedule rateSchedule, Projector projector)
        {
            // The projector is checked before the schedule, so a missing projector throws even
            // when the schedule is null.
            if (projector == null)
                throw new System.ArgumentNullException("projector");

            if (rateSchedule == null)
                return null;

            // The flag is cast through its numeric value: relative schedules get the
            // ServiceTimingMode member with value 1, others the member with value 0.
            var isRelative = rateSchedule.IsRelative ? 1 : 0;
            var rates = rateSchedule.Rates.Select(rate => rate.ToApi(projector)).ToList();
            return new ItemServiceTimingMode(
                (ServiceTimingMode) isRelative,
                rateSchedule.MinimumDuration,
                rateSchedule.DurationStep,
                rates);
        }

        private static WaiterScheduleRate ToApi(this Rate rate, Projector projector)
        {
            if (rate == null)
                throw new System.ArgumentNullException("rate");
            if (projector == null)
                throw new System.ArgumentNullException("projector");

            var intervals = rate.Intervals.Select(interval => interval.ToApi()).ToList();
            // The rate's service is converted by the same projector given to the public entry.
            return new WaiterScheduleRate(projector.CreateFrom(rate.RateService), intervals);
        }

        private static Interval ToApi(this BrarovoInterval interval)
        {
            if (interval == null)
                throw new System.ArgumentNullException("interval");

            return new Interval(interval.Day, interval.Begin, interval.End);
        }
    }
}
