using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// RMS class that describe availability periods of employees. Concern only actual entries.
	/// </summary>
	[DataClass("EmployeeAvailabilitySchedule")]
	public class EmployeeAvailabilitySchedule : AbstractKeyedTimeTableItem
	{
		/// <summary>
		/// Employee
		/// </summary>
		[NotNullField]
		private User employee;

		/// <summary>
		/// Name and managemend data object.
		/// </summary>
		[NotNullField]
		private ShiftScheduleInfo shiftScheduleInfo;

		/// <summary>
		/// Access modifier:
		/// other classes cannot get access to this constructor
		/// See: <a class="el" href="interface_brarovo_1_1_framework_1_1_rpc.html">Rpc interface</a>
		/// </summary>
		/// <remarks>
		/// Construct a new empty <see cref="EmployeeAvailabilitySchedule"/> instance.
		/// Although this constructor is exposed to C# API, its usage is strongly not recommended.
		/// It should be used for Rpc purposes only.
		/// </remarks>
		[Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public EmployeeAvailabilitySchedule()
		{
		}

		/// <include file='EmployeeAvailabilitySchedule.xml' path='doc/constructor[@name="full"]/*' />
		public EmployeeAvailabilitySchedule(Guid id, DateTime? dateFrom, DateTime? dateTo, User employee,
			ShiftScheduleInfo shiftScheduleInfo)
			: base(id, dateFrom, dateTo)
		{
			// The constructors store employee and shiftScheduleInfo without the null checks the
			// setters apply.
			this.employee = employee;
			this.shiftScheduleInfo = shiftScheduleInfo;
		}

		/// <include file='EmployeeAvailabilitySchedule.xml' path='doc/constructor[@name="short"]/*' />
		public EmployeeAvailabilitySchedule(Guid id, User employee, ShiftScheduleInfo shiftScheduleInfo)
			: base(id)
		{
			this.employee = employee;
			this.shiftScheduleInfo = shiftScheduleInfo;
		}

		/// <summary>
		/// Gets: Employee who has availability entry
		/// Sets: This value specifies employee who has availability entry.
		/// </summary>
		public User Employee
		{
			get { return employee; }
			set
			{
				// Rejects null so a schedule always names its employee after any assignment
				// through this property.
				if (ReferenceEquals(value, null))
				{
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				employee = value;
			}
		}

		/// <summary>
		/// Gets: Name and time period during which employee is available.
		/// Sets: This value specifies name and time period during which employee is available.
		/// </summary>
		public ShiftScheduleInfo ShiftScheduleInfo
		{
			get { return shiftScheduleInfo; }
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				shiftScheduleInfo = value;
			}
		}
	}
}
