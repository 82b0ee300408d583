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
	}
}
