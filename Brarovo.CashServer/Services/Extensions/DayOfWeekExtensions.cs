using System;

namespace Brarovo.CashServer.Services.Extensions
{
	public static class DayOfWeekExtensions
	{
		/// <summary>
		/// Returns the number of days of the week from Sunday:<br/>
		/// <c>Friday</c> will return <c>TimeSpan</c> equal to 5 days.<br/>
		/// <c>Sunday</c> and <c>Saturday</c> will return TimeSpan equal to 0 days and 6 days respectively.
		/// </summary>
		public static TimeSpan CalculateDayOfWeekOffset(this DayOfWeek day)
		{
			// The result relies on DayOfWeek numbering, where Sunday is 0.
			return TimeSpan.FromDays((int) day);
		}

		/// <summary>
		/// The interval placed on the weekly timeline: both ends shifted by the day's offset, e.g.
		/// 10:00-12:00 on Monday gives 1.10:00-1.12:00.
		/// </summary>
		public static (TimeSpan From, TimeSpan To) GetTimeIntervalWithOffsetByDayOfWeek(this Data.ITimeInterval interval, DayOfWeek day)
		{
			var offset = day.CalculateDayOfWeekOffset();
			return (interval.From + offset, interval.To + offset);
		}
	}
}
