using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// RMS class that describes departments and user groups for which schedules have been created or cleared.
	/// The key are Department of maintenance and role.
	/// </summary>
	[DataClass("RoleRequirementKey")]
	public class RoleRequirementKey
	{
		/// <summary>
		/// Used as a dictionary key in EmployeesPlanningReport; this class does not override Equals
		/// or GetHashCode, so lookups match by reference unless a base does otherwise.
		/// </summary>
		[NotNullField]
		private DepartmentEntity department;

		[NotNullField]
		private Role role;

		/// <summary>
		/// Gets department from key.
		/// Sets department of the key.
		/// </summary>
		public DepartmentEntity Department
		{
			get { return department; }
			set
			{
				if (ReferenceEquals(value, null))
				{
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				department = value;
			}
		}

		/// <summary>
		/// Gets: Role of key.
		/// Sets: sets role of the key.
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
		/// Access modifier: protected so RPC API can construct an instance directly.
		/// </summary>
		/// <remarks>
		/// Construct a new empty instance.
		/// </remarks>
		protected RoleRequirementKey()
		{
		}

		/// <summary>
		/// Fill department and role parameters in new key.
		/// </summary>
		public RoleRequirementKey(DepartmentEntity department, Role role)
		{
			// Arguments are stored unchecked; only the setters throw on null.
			this.department = department;
			this.role = role;
		}
	}
}
