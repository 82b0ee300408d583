using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// RMS class that describes attendance time tracking information for particular period of time.
	/// </summary>
	/// <includeInCommunications />
	[DataClass("AttendanceInfoForPeriod")]
	public class AttendanceInfoForPeriod
	{
		private DateInterval interval;

		/// <summary>
		/// Per the property comment this is also true when the entry has a line supervisor or lasts
		/// more than 12 hours, not only on a real overlap.
		/// </summary>
		private bool hasIntersection;

		private long countedMinutes;

		private long lateMinutes;

		private long earlyMinutes;

		/// <summary>
		/// Either reference may be null; nothing here requires both an attendance entry and a
		/// schedule item.
		/// </summary>
		private EmployeeAttendanceEntry attendanceEntry;

		private EmployeeScheduleItem scheduleItem;

		/// <summary>
		/// Access modifier: protected so RPC API can construct an instance directly.
		/// </summary>
		/// <remarks>
		/// Construct a new empty <see cref="AttendanceInfoForPeriod"/> instance.
		/// </remarks>
		protected AttendanceInfoForPeriod()
		{
		}

		/// <include file='AttendanceInfoForPeriod.xml' path='doc/constructor[@name="full"]/*' />
		public AttendanceInfoForPeriod(
			DateInterval interval, 
			bool hasIntersection, 
			long countedMinutes, 
			long lateMinutes, 
			long earlyMinutes, 
			EmployeeAttendanceEntry attendanceEntry, 
			EmployeeScheduleItem scheduleItem)
		{
			// Minutes are stored as given; no check that late or early values are non-negative.
			this.interval = interval;
			this.hasIntersection = hasIntersection;
			this.countedMinutes = countedMinutes;
			this.lateMinutes = lateMinutes;
			this.earlyMinutes = earlyMinutes;
			this.attendanceEntry = attendanceEntry;
			this.scheduleItem = scheduleItem;
		}

		/// <summary>
		/// Gets: Date interval. 
		/// Sets: This value specifies date interval.
		/// </summary>
		public DateInterval Interval
		{
			get { return interval; }
			set { interval = value; }
		}

		/// <summary>
		/// Gets: If schedule item and attendance entry has intersection or if attendance entry contains line supervisor or if attendance entry's duration is more than 12 hours.
		/// Sets: This value specifies whether schedule item and attendance entry has intersection or if attendance entry contains line supervisor or if attendance entry's duration is more than 12 hours.
		/// </summary>
		public bool HasIntersection
		{
			get { return hasIntersection; }
			set { hasIntersection = value; }
		}

		/// <summary>
		/// Gets: Duration of attendance entry.
		/// Sets: sets duration of attendance entry.
		/// </summary>
		public long CountedMinutes
		{
			get { return countedMinutes; }
			set { countedMinutes = value; }
		}

		/// <summary>
		/// Gets: Describes how late employee arrived at work. More than 0, if employee is late.
		/// Sets: This value specifies how late employee arrived at work.
		/// </summary>
		public long LateMinutes
		{
			get { return lateMinutes; }
			set { lateMinutes = value; }
		}

		/// <summary>
		/// Gets: Describes how early employee leaved from work. More than 0, if employee comes early.
		/// Sets: This value specifies how early employee leaved from work.
		/// </summary>
		public long EarlyMinutes
		{
			get { return earlyMinutes; }
			set { earlyMinutes = value; }
		}

		/// <summary>
		/// Gets: <see cref="EmployeeAttendanceEntry"/> of employee.
		/// Sets: sets <see cref="EmployeeAttendanceEntry"/> for employee.
		/// </summary>
		public EmployeeAttendanceEntry AttendanceEntry
		{
			get { return attendanceEntry; }
			set { attendanceEntry = value; }
		}

		/// <summary>
		/// Gets: employees associated schedule.
		/// Sets: This value specifies employees associated schedule.
		/// </summary>
		public EmployeeScheduleItem ScheduleItem
		{
			get { return scheduleItem; }
			set { scheduleItem = value; }
		}
	}
}
