using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// RMS class that represents report for printing personnel information.
	/// </summary>
	/// <includeInCommunications />
	[DataClass("PersonalReport")]
	public class PersonalReport : BrarovoReport
	{
		/// <summary>
		/// Every field here stays null after the short constructor.
		/// </summary>
		private User user;

		private DateInterval dateInterval;

		/// <summary>
		/// Departments is not a constructor parameter, so it stays null until set, even with the
		/// full constructor.
		/// </summary>
		private HashSet<DepartmentEntity> departments;

		/// <summary>
		/// Each column field holds the column definition used to lay out the matching value in
		/// PersonalReportRow; any may be null.
		/// </summary>
		private EmployeeReportColumn columnRowName;

		private EmployeeReportColumn columnBizDate;

		private EmployeeReportColumn columnAttendance;

		private EmployeeReportColumn columnAttendanceId;

		private EmployeeReportColumn columnScheduleItemName;

		private EmployeeReportColumn columnRoleName;

		private EmployeeReportColumn columnRoleId;

		private EmployeeReportColumn columnDepartment;

		private EmployeeReportColumn columnTimeCounted;

		private EmployeeReportColumn columnSumCounted;

		private EmployeeReportColumn columnIncentivePayments;

		private EmployeeReportColumn columnDishReceiptsSum;

		private EmployeeReportColumn columnOrderReceiptsSum;

		private EmployeeReportColumn columnLateComingTime;

		private EmployeeReportColumn columnEarlyLeavingTime;

		private EmployeeReportColumn columnAdditions;

		private EmployeeReportColumn columnDeductions;

		private EmployeeReportColumn columnCash;

		private EmployeeReportColumn columnMoneyTotal;

		/// <summary>
		/// Access modifier: protected so RPC API can construct an instance directly.
		/// </summary>
		/// <remarks>
		/// Construct a new empty <see cref="PersonalReport"/> instance.
		/// </remarks>
		protected PersonalReport()
		{
		}

		/// <include file='PersonalReport.xml' path='doc/constructor[@name="full"]/*' />
		public PersonalReport(
			Guid id,
			DateTime? printDate,
			string companyName,
			string reportName,
			string reportCode,
			bool autoWidth,
			bool allowSort,
			User user,
			DateInterval dateInterval,
			EmployeeReportColumn columnRowName,
			EmployeeReportColumn columnBizDate,
			EmployeeReportColumn columnAttendance,
			EmployeeReportColumn columnAttendanceId,
			EmployeeReportColumn columnScheduleItemName,
			EmployeeReportColumn columnRoleName,
			EmployeeReportColumn columnRoleId,
			EmployeeReportColumn columnDepartment,
			EmployeeReportColumn columnTimeCounted,
			EmployeeReportColumn columnSumCounted,
			EmployeeReportColumn columnIncentivePayments,
			EmployeeReportColumn columnDishReceiptsSum,
			EmployeeReportColumn columnOrderReceiptsSum,
			EmployeeReportColumn columnLateComingTime,
			EmployeeReportColumn columnEarlyLeavingTime, 
			EmployeeReportColumn columnAdditions,
			EmployeeReportColumn columnDeductions,
			EmployeeReportColumn columnCash,
			EmployeeReportColumn columnMoneyTotal)
			: base(id, printDate, companyName, reportName, reportCode, autoWidth, allowSort) 
		{
			// Stored as given; no null checks on user, interval or columns.
			this.user = user;
			this.dateInterval = dateInterval;
			this.columnRowName = columnRowName;
			this.columnBizDate = columnBizDate;
			this.columnAttendance = columnAttendance;
			this.columnAttendanceId = columnAttendanceId;
			this.columnScheduleItemName = columnScheduleItemName;
			this.columnRoleName = columnRoleName;
			this.columnRoleId = columnRoleId;
			this.columnDepartment = columnDepartment;
			this.columnTimeCounted = columnTimeCounted;
			this.columnSumCounted = columnSumCounted;
			this.columnIncentivePayments = columnIncentivePayments;
			this.columnDishReceiptsSum = columnDishReceiptsSum;
			this.columnOrderReceiptsSum = columnOrderReceiptsSum;
			this.columnLateComingTime = columnLateComingTime;
			this.columnEarlyLeavingTime = columnEarlyLeavingTime;
			this.columnAdditions = columnAdditions;
			this.columnDeductions = columnDeductions;
			this.columnCash = columnCash;
			this.columnMoneyTotal = columnMoneyTotal;
		}

		/// <include file='PersonalReport.xml' path='doc/constructor[@name="short"]/*' />
		public PersonalReport(Guid id) : base(id)
		{
		}

		/// <summary>
		/// Gets: Employee.
		/// Sets: This value specifies employee
		/// </summary>
		public User User
		{
			get { return user; }
			set { user = value; }
		}

		/// <summary>
		/// Gets: Date interval concerned by this report.
		/// Sets: This value specifies date interval concerned by this report.
		/// </summary>
		public DateInterval DateInterval
		{
			get { return dateInterval; }
			set { dateInterval = value; }
		}

		/// <summary>
		/// Gets: Departments in this report.
		/// Sets: This value specifies departments in this report.
		/// </summary>
		public HashSet<DepartmentEntity> Departments
		{
			get { return departments; }
			set { departments = value; }
		}

		/// <summary>
		/// Gets: Name column.
		/// Sets: This value specifies name column.
		/// </summary>
		public EmployeeReportColumn ColumnRowName
		{
			get { return columnRowName; }
			set { columnRowName = value; }
		}

		/// <summary>
		/// Gets: Test printing date column.
		/// Sets: This value specifies test printing date column.
		/// </summary>
		public EmployeeReportColumn ColumnBizDate
		{
			get { return columnBizDate; }
			set { columnBizDate = value; }
		}

		/// <summary>
		/// Gets: Attendance type column in report.
		/// Sets: This value specifies attendance type column in report.
		/// </summary>
		public EmployeeReportColumn ColumnAttendance
		{
			get { return columnAttendance; }
			set { columnAttendance = value; }
		}

		/// <summary>
		/// Gets: Codes of attendance types.
		/// Sets: This value specifies codes of attendance types
		/// </summary>
		public EmployeeReportColumn ColumnAttendanceId
		{
			get { return columnAttendanceId; }
			set { columnAttendanceId = value; }
		}

		/// <summary>
		/// Gets: Column with shift name from schedule.
		/// Sets: This value specifies column with shift name from schedule.
		/// </summary>
		public EmployeeReportColumn ColumnScheduleItemName
		{
			get { return columnScheduleItemName; }
			set { columnScheduleItemName = value; }
		}

		/// <summary>
		/// Gets: Column with <paramref name="columnRoleName"/> values.
		/// Sets: This value specifies column with <paramref name="columnRoleName"/> values.
		/// </summary>
		public EmployeeReportColumn ColumnRoleName
		{
			get { return columnRoleName; }
			set { columnRoleName = value; }
		}

		/// <summary>
		/// Gets: Column with role codes.
		/// Sets: This value specifies column with role codes.
		/// </summary>
		public EmployeeReportColumn ColumnRoleId
		{
			get { return columnRoleId; }
			set { columnRoleId = value; }
		}

		/// <summary>
		/// Gets: Column with department names.
		/// Sets: This value specifies column with department names.
		/// </summary>
		public EmployeeReportColumn ColumnDepartment
		{
			get { return columnDepartment; }
			set { columnDepartment = value; }
		}

		/// <summary>
		/// Gets: Column with time counted with taking schedule in account.
		/// Sets: This value specifies column with time counted with taking schedule in account
		/// </summary>
		public EmployeeReportColumn ColumnTimeCounted
		{
			get { return columnTimeCounted; }
			set { columnTimeCounted = value; }
		}

		/// <summary>
		/// Gets: Column with <paramref name="columnSumCounted"/> values.
		/// Sets: This value specifies column with <paramref name="columnSumCounted"/> values.
		/// </summary>
		public EmployeeReportColumn ColumnSumCounted
		{
			get { return columnSumCounted; }
			set { columnSumCounted = value; }
		}

		/// <summary>
		/// Gets: Column with incentive payments value.
		/// Sets: This value specifies column with incentive payments value.
		/// </summary>
		public EmployeeReportColumn ColumnIncentivePayments
		{
			get { return columnIncentivePayments; }
			set { columnIncentivePayments = value; }
		}

		/// <summary>
		/// Gets: Column with <paramref name="columnDishReceiptsSum"/> values.
		/// Sets: This value specifies column with <paramref name="columnDishReceiptsSum"/> values.
		/// </summary>
		public EmployeeReportColumn ColumnDishReceiptsSum
		{
			get { return columnDishReceiptsSum; }
			set { columnDishReceiptsSum = value; }
		}

		/// <summary>
		/// Gets: Column with <paramref name="columnOrderReceiptsSum"/> values.
		/// Sets: This value specifies column with <paramref name="columnOrderReceiptsSum"/> values.
		/// </summary>
		public EmployeeReportColumn ColumnOrderReceiptsSum
		{
			get { return columnOrderReceiptsSum; }
			set { columnOrderReceiptsSum = value; }
		}

		/// <summary>
		/// Gets: Column with <paramref name="columnLateComingTime"/> values.
		/// Sets: This value specifies column with <paramref name="columnLateComingTime"/> values.
		/// </summary>
		public EmployeeReportColumn ColumnLateComingTime
		{
			get { return columnLateComingTime; }
			set { columnLateComingTime = value; }
		}

		/// <summary>
		/// Gets: Column with <paramref name="columnEarlyLeavingTime"/> values.
		/// Sets: This value specifies column with <paramref name="columnEarlyLeavingTime"/> values.
		/// </summary>
		public EmployeeReportColumn ColumnEarlyLeavingTime
		{
			get { return columnEarlyLeavingTime; }
			set { columnEarlyLeavingTime = value; }
		}

		/// <summary>
		/// Gets: Column with additions values.
		/// Sets: This value specifies column with additions values.
		/// </summary>
		public EmployeeReportColumn ColumnAdditions
		{
			get { return columnAdditions; }
			set { columnAdditions = value; }
		}

		/// <summary>
		/// Gets: Column with column deductions values.
		/// Sets: This value specifies column with column deductions values.
		/// </summary>
		public EmployeeReportColumn ColumnDeductions
		{
			get { return columnDeductions; }
			set { columnDeductions = value; }
		}

		/// <summary>
		/// Gets: Column with cash values.
		/// Sets: This value specifies column with cash values.
		/// </summary>
		public EmployeeReportColumn ColumnCash
		{
			get { return columnCash; }
			set { columnCash = value; }
		}

		/// <summary>
		/// Gets: Column with <paramref name="columnMoneyTotal"/> values.
		/// Sets: This value specifies column with <paramref name="columnMoneyTotal"/> values.
		/// </summary>
		public EmployeeReportColumn ColumnMoneyTotal
		{
			get { return columnMoneyTotal; }
			set { columnMoneyTotal = value; }
		}
	}
}
