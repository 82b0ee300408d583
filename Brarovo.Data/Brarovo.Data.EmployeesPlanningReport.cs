using Brarovo.Framework.Data;
using System;
using System.Collections.Generic;

namespace Brarovo.Data
{
	/// <summary>
	/// RMS class that contains employees' scheduling data
	/// </summary>
	/// <includeInCommunications />
	[DataClass("EmployeesPlanningReport")]
	public class EmployeesPlanningReport
	{
		/// <summary>
		/// The dictionaries are created here and exposed only through getters, so callers fill them
		/// in place; the reference is never null and never replaced.
		/// </summary>
		[HasDefaultValue]
		[NotNullField]
		private readonly Dictionary<User, ICollection<EmployeeAvailabilitySchedule>> employeeAvailabilitySchedules
			= new Dictionary<User, ICollection<EmployeeAvailabilitySchedule>>();

		[HasDefaultValue]
		[NotNullField]
		private readonly Dictionary<User, List<EmployeeAvailabilityEntry>> employeeAvailabilityEntries
			= new Dictionary<User, List<EmployeeAvailabilityEntry>>();

		[HasDefaultValue]
		[NotNullField]
		private readonly Dictionary<RoleRequirementKey, ICollection<RoleRequirementItem>> roleRequirementItems
			= new Dictionary<RoleRequirementKey, ICollection<RoleRequirementItem>>();

		[HasDefaultValue]
		[NotNullField]
		private readonly Dictionary<User, ICollection<EmployeeScheduleItem>> employeeScheduleItems
			= new Dictionary<User, ICollection<EmployeeScheduleItem>>();

		/// <summary>
		/// Per employee, a map from day to whether the employee appeared in a department that day.
		/// A missing day is not stated as false by this class.
		/// </summary>
		[HasDefaultValue]
		[NotNullField]
		private readonly Dictionary<User, Dictionary<DateTime, bool>> employeesTimeline
			= new Dictionary<User, Dictionary<DateTime, bool>>();

		/// <summary>
		/// Shows employees' availability periods, filtered by user and period of time. Includes both current and cleared schedules.
		/// </summary>
		public Dictionary<User, ICollection<EmployeeAvailabilitySchedule>> EmployeeAvailabilitySchedules
		{
			// Returns the live dictionary, not a copy; changes made by a caller are what gets
			// sent.
			get { return employeeAvailabilitySchedules; }
		}

		/// <summary>
		/// Shows employees' availability entries, filtered by user and period of time.
		/// </summary>
		public Dictionary<User, List<EmployeeAvailabilityEntry>> EmployeeAvailabilityEntries
		{
			get { return employeeAvailabilityEntries; }
		}

		/// <summary>
		/// Shows number of employees required by role, department and time, filtered by department and period of time.
		/// Includes both current and cleared schedules.
		/// </summary>
		public Dictionary<RoleRequirementKey, ICollection<RoleRequirementItem>> RoleRequirementItems
		{
			get { return roleRequirementItems; }
		}

		/// <summary>
		/// Shows employees' actual shift schedule, filtered by user, department and time. Includes both current and cleared schedule.
		/// </summary>
		public Dictionary<User, ICollection<EmployeeScheduleItem>> EmployeeScheduleItems
		{
			get { return employeeScheduleItems; }
		}

		/// <summary>
		/// Shows employees' appearance in departments.
		/// True means that employee appeared in a department on particular day.
		/// </summary>
		public Dictionary<User, Dictionary<DateTime, bool>> EmployeesTimeline
		{
			get { return employeesTimeline; }
		}
	}
}
