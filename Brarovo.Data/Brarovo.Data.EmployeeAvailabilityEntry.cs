using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// RMS class that describe availability periods of employees. Can be actual (marked status <see cref="EmployeeAvailabilityEntryStatus.Created"/>) 
	/// or in cart (marked status <see cref="EmployeeAvailabilityEntryStatus.Cart"/>)
	/// </summary>
	/// <includeInCommunications/>
	[DataClass("EmployeeAvailabilityEntry")]
	public class EmployeeAvailabilityEntry : CachedEntity
	{
		/// <summary>
		/// The short constructor leaves available false, priority zero and the approved, deleted
		/// and modified infos null.
		/// </summary>
		private DateTime dateFrom;
		private DateTime dateTo;

		/// <summary>
		/// Not null by contract, but the parameterless and both other constructors do not check it;
		/// only the Employee setter throws on null.
		/// </summary>
		[NotNullField]
		private User employee;
		private bool available;
		private EmployeeAvailabilityEntryStatus status;

		private long priority;

		/// <summary>
		/// Same rule as employee: only the CreatedInfo setter rejects null, the constructors pass
		/// the argument through unchecked.
		/// </summary>
		[NotNullField]
		private OperationInfo createdInfo;

		private OperationInfo approvedInfo;

		private OperationInfo deletedInfo;

		private OperationInfo modifiedInfo;

		/// <summary>
		/// Access modifier:
		/// other classes cannot get access to this constructor
		/// See: <a class="el" href="interface_brarovo_1_1_framework_1_1_rpc.html">Rpc interface</a>
		/// </summary>
		/// <remarks>
		/// Construct a new empty EmployeeAvailabilityEntry instance.
		/// Although this constructor is exposed to C# API, its usage is strongly not recommended.
		/// It should be used for Rpc purposes only.
		/// </remarks>
		[Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public EmployeeAvailabilityEntry()
		{
		}

		/// <include file='EmployeeAvailabilityEntry.xml' path='doc/constructor[@name="full"]/*' />
		public EmployeeAvailabilityEntry(
			Guid id,
			DateTime dateFrom,
			DateTime dateTo,
			User employee,
			bool available,
			EmployeeAvailabilityEntryStatus status,
			long priority,
			OperationInfo createdInfo,
			OperationInfo approvedInfo,
			OperationInfo deletedInfo,
			OperationInfo modifiedInfo)
			: base(id)
		{
			// Fields are copied as given; no check that dateFrom precedes dateTo.
			this.dateFrom = dateFrom;
			this.dateTo = dateTo;
			this.employee = employee;
			this.available = available;
			this.status = status;
			this.priority = priority;
			this.createdInfo = createdInfo;
			this.approvedInfo = approvedInfo;
			this.deletedInfo = deletedInfo;
			this.modifiedInfo = modifiedInfo;
		}

		/// <include file='EmployeeAvailabilityEntry.xml' path='doc/constructor[@name="short"]/*' />
		public EmployeeAvailabilityEntry(
			Guid id,
			DateTime dateFrom,
			DateTime dateTo,
			User employee,
			EmployeeAvailabilityEntryStatus status,
			OperationInfo createdInfo)
			: base(id)
		{
			this.dateFrom = dateFrom;
			this.dateTo = dateTo;
			this.employee = employee;
			this.status = status;
			this.createdInfo = createdInfo;
		}

		/// <summary>
		/// Gets: The date from which entry's work starts.
		/// Sets: The date from which entry's work starts.
		/// </summary>
		public DateTime DateFrom
		{
			get { return dateFrom; }
			set { dateFrom = value; }
		}

		/// <summary>
		/// Gets: The endless entry's work
		/// Sets: The date from which entry's work ends.
		/// </summary>
		public DateTime DateTo
		{
			get { return dateTo; }
			set { dateTo = value; }
		}

		/// <summary>
		/// Gets: Employee who entry concerns.
		/// Sets: Employee which concerns entry.
		/// </summary>
		public User Employee
		{
			get { return employee; }
			set
			{
				// ReferenceEquals is used so that an overloaded equality operator on User cannot
				// let null through.
				if (ReferenceEquals(value, null))
				{
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				employee = value;
			}
		}

		/// <summary>
		/// Gets: Is the employee is available during this time.
		/// Sets: This value specifies is the employee is available during this time.
		/// </summary>
		public bool Available
		{
			get { return available; }
			set { available = value; }
		}

		/// <summary>
		/// Gets: The status of the entry: created, cart or removed.
		/// Sets:The status of the entry.
		/// </summary>
		public EmployeeAvailabilityEntryStatus Status
		{
			get { return status; }
			set { status = value; }
		}

		/// <summary>
		/// Gets: The number of enabled schedules for one resource.
		/// Sets: This value specifies then number of enabled schedules for one resource.
		/// </summary>
		public long Priority
		{
			get { return priority; }
			set { priority = value; }
		}

		/// <summary>
		/// Gets: Operation Info of create operation which has created this entry.
		/// Sets: This value specifies operation Info of create operation.
		/// </summary>
		public OperationInfo CreatedInfo
		{
			get { return createdInfo; }
			set
			{
				// Plain null comparison here, unlike the ReferenceEquals check on Employee.
				if (value == null)
				{
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				createdInfo = value;
			}
		}

		/// <summary>
		/// Gets: The operation info of approve operation which has made this entry available.
		/// Sets: This value specifies operation Info of approve operation.
		/// </summary>
		public OperationInfo ApprovedInfo
		{
			get { return approvedInfo; }
			set { approvedInfo = value; }
		}

		/// <summary>
		/// Gets: The operation info of delete operation which has deletec this operation info.
		/// Sets:This value specifies operation Info of delete operation.
		/// </summary>
		public OperationInfo DeletedInfo
		{
			get { return deletedInfo; }
			set { deletedInfo = value; }
		}

		/// <summary>
		/// Gets: The operation info of modify operation which has modified this operation info.
		/// Sets: This value specifies operation Info of modify operation.
		/// </summary>
		public OperationInfo ModifiedInfo
		{
			get { return modifiedInfo; }
			set { modifiedInfo = value; }
		}
	}
}
