using System;
using Brarovo.Framework.Data;
namespace Brarovo.Data
{
	/// <summary>
	/// RMS class that represents employees number planning according to ware and
	/// appropriate department. Can be actual (marked status <see cref="ScheduleModificationStatus.CREATED"/>) or in cart
	/// (marked status <see cref="ScheduleModificationStatus.CART"/>)
	/// </summary>
	[DataClass("RoleRequirementItem")]
	public class RoleRequirementItem : AbstractKeyedTimeTableItem
	{
		/// <summary>
		/// Not nullable, unlike the dateFrom and dateTo passed to the base class, so it always
		/// holds a value; the short constructor sets it while leaving the base dates unset.
		/// </summary>
		private DateTime dateToLimit;

		[NotNullField]
		private DepartmentEntity department;

		[NotNullField]
		private Role role;

		private ScheduleType scheduleType;

		/// <summary>
		/// The short constructor leaves this at zero and scheduleType at its default value.
		/// </summary>
		private int employeesRequired;

		/// <summary>
		/// Specified in schedule as empty dateTo
		/// </summary>
		public DateTime DateToLimit
		{
			get { return dateToLimit; }
			set { dateToLimit = value; }
		}

		/// <summary>
		/// Department, that schedule concerns
		/// </summary>
		public DepartmentEntity Department
		{
			get { return department; }
			set
			{
				// Null is refused here, but the constructors store department and role without
				// checking.
				if (ReferenceEquals(value, null))
				{
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				department = value;
			}
		}

		/// <summary>
		/// Role, that schedule concerns
		/// </summary>
		public Role Role
		{
			get { return role; }
			set
			{
				if (ReferenceEquals(value, null))
				{
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				role = value;
			}
		}

		/// <summary>
		/// Granularity of schedule in minutes
		/// </summary>
		public ScheduleType ScheduleType
		{
			get { return scheduleType; }
			set { scheduleType = value; }
		}

		/// <summary>
		/// Number of employees required during this time.
		/// </summary>
		public int EmployeesRequired
		{
			get { return employeesRequired; }
			set { employeesRequired = value; }
		}

		/// <summary>
		/// Access modifier: protected so RPC API can construct an instance directly.
		/// </summary>
		/// <remarks>
		/// Construct a new empty <see cref="RoleRequirementItem"/> instance.
		/// </remarks>
		protected RoleRequirementItem()
		{
		}

		/// <include file='RoleRequirementItem.xml' path='doc/constructor[@name="full"]/*' />
		public RoleRequirementItem(Guid id, DateTime? dateFrom, DateTime? dateTo, DateTime dateToLimit,
			DepartmentEntity department, Role role, ScheduleType scheduleType, int employeesRequired)
			: base(id, dateFrom, dateTo)
		{
			this.dateToLimit = dateToLimit;
			this.department = department;
			this.role = role;
			this.scheduleType = scheduleType;
			this.employeesRequired = employeesRequired;
		}

		/// <include file='RoleRequirementItem.xml' path='doc/constructor[@name="short"]/*' />
		public RoleRequirementItem(Guid id, DateTime dateToLimit, DepartmentEntity department,
			Role role) : base(id)
		{
			this.dateToLimit = dateToLimit;
			this.department = department;
			this.role = role;
		}
	}
}
