extern alias IxteMexApiV6;
using System.Linq;

namespace IxteMex.Api.V6.Extensions
{
	/// <summary>
	/// Расширения для <see cref="Brarovo.CashServer.Services.Data.RateSchedule"/> API.
	/// </summary>
	/// <exclude/>
	internal static class RateScheduleExtensions
	{
		/// <summary>
		/// Возвращает Api-представление расписания тарификации.
		/// </summary>
		/// <param name="rateSchedule">Расписания тарификации.</param>
		/// <param name="projector">Проектор в API.</param>
		/// <returns>Api-представление расписания тарификации.</returns>
		public static IxteMexApiV6::IxteMex.Api.Data.Assortment.RateSchedule ToApi(this Brarovo.CashServer.Services.Data.RateSchedule rateSchedule, IxteMex.Api.V6.Data.Projector projector)
		{
			// The projector check comes before the null-schedule check, so a null projector throws
			// even when there is no schedule to convert.
			if (projector == null)
				throw new System.ArgumentNullException("projector");
			// A null schedule maps to null rather than throwing, unlike the private overloads
			// below, which reject a null rate or interval.
			if (rateSchedule == null)
				return null;

			// The API has no boolean flag; IsRelative true selects Relative timing, false selects
			// Absolute.
			var mode = rateSchedule.IsRelative ? IxteMexApiV6::IxteMex.Api.Data.Assortment.ServiceTimingMode.Relative : IxteMexApiV6::IxteMex.Api.Data.Assortment.ServiceTimingMode.Absolute;
			// ToList materializes the rates immediately, so the API object holds a fixed list
			// rather than a deferred query over the server collection.
			var rates = rateSchedule.Rates.Select(rate => rate.ToApi(projector)).ToList();
			return new IxteMexApiV6::IxteMex.Api.Data.Assortment.RateSchedule(mode, rateSchedule.MinimumDuration, rateSchedule.DurationStep, rates);
		}

		private static IxteMexApiV6::IxteMex.Api.Data.Assortment.RateScheduleItem ToApi(this Brarovo.CashServer.Services.Data.Rate rate, IxteMex.Api.V6.Data.Projector projector)
		{
			if (rate == null)
				throw new System.ArgumentNullException("rate");
			if (projector == null)
				throw new System.ArgumentNullException("projector");

			var intervals = rate.Intervals.Select(interval => interval.ToApi()).ToList();
			// The rate's service goes through the projector so the API item refers to the
			// projected object rather than the server one.
			return new IxteMexApiV6::IxteMex.Api.Data.Assortment.RateScheduleItem(projector.CreateFrom(rate.RateService), intervals);
		}

		private static IxteMexApiV6::IxteMex.Api.Data.Assortment.RateScheduleInterval ToApi(this Brarovo.CashServer.Services.Data.Interval interval)
		{
			if (interval == null)
				throw new System.ArgumentNullException("interval");

			// Day, Begin and End are copied as they are, with no check that Begin precedes End.
			return new IxteMexApiV6::IxteMex.Api.Data.Assortment.RateScheduleInterval(interval.Day, interval.Begin, interval.End);
		}
	}
}
