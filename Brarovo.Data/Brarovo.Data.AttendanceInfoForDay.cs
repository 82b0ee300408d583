using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// RMS class that describes attendance time tracking information for particular day.
	/// </summary>
	/// <includeInCommunications />
	[DataClass("AttendanceInfoForDay")]
	public class AttendanceInfoForDay
	{
		private DateInfo day;

		/// <summary>
		/// The constructor takes no attendance types; the set starts empty and is filled through
		/// the getter.
		/// </summary>
		private long totalMinutes;

		/// <summary>
		/// Set of attendances types, that can be found on that day.
		/// </summary>
		[HasDefaultValue]
		[NotNullField]
		private readonly HashSet<AttendanceType> attendanceTypes = new HashSet<AttendanceType>();

		/// <summary>
		/// Access modifier: protected so RPC API can construct an instance directly.
		/// </summary>
		/// <remarks>
		/// Construct a new empty <see cref="AttendanceInfoForDay"/> instance.
		/// </remarks>
		protected AttendanceInfoForDay()
		{
		}

		/// <include file='AttendanceInfoForDay.xml' path='doc/constructor[@name="full"]/*' />
		public AttendanceInfoForDay(
			DateInfo day,
			long totalMinutes)
		{
			this.day = day;
			this.totalMinutes = totalMinutes;
		}

		/// <summary>
		/// Gets: Day. 
		/// Sets: This value specifies day.
		/// </summary>
		public DateInfo Day
		{
			get { return day; }
			set { day = value; }
		}

		/// <summary>
		/// Gets: Total minutes.
		/// Sets: total minutes.
		/// </summary>
		public long TotalMinutes
		{
			get { return totalMinutes; }
			set { totalMinutes = value; }
		}

		/// <summary>
		/// Gets: comprehensive collection of attendance kinds.
		/// </summary>
		public HashSet<AttendanceType> AttendanceTypes
		{
			// Returns the live set, so duplicates added by callers are dropped by HashSet
			// semantics.
			get { return attendanceTypes; }
		}
	}
}
