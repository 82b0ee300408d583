/*
 * Defines three persisted data classes. SalaryReport extends EmployeeReport with a date interval,
 * an employee, a set of departments, a show-all-employees flag and nineteen EmployeeReportColumn
 * slots, each set on its own. BraratroCardSettings keeps the set of payment types that apply, and
 * BraratroNewsItem holds the date, text, link, picture, priority and button label of one news
 * entry. None of the classes checks its values or ties one property to another.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
	/// <summary>
	///Печать начислений ЗП. Начала
	///</summary>
	[DataClass("SalaryReport")]
	public class SalaryReport : EmployeeReport {
		/// <summary>
		/// The interval the report covers; the short constructor leaves it null and the setter
		/// accepts any value.
		/// </summary>
		private DateInterval dateInterval;
		private User employee;
		/// <summary>
		/// Neither constructor sets this, so it is null until DepartmentsSet is assigned.
		/// </summary>
		private HashSet<DepartmentEntity> departmentsSet;
		[HasDefaultValue]
		private bool showAllEmployees;
		/// <summary>
		/// Each column field is filled from one positional argument of the long constructor; all
		/// nineteen share one type, so swapping two arguments still compiles and moves a column to
		/// the wrong slot.
		/// </summary>
		private EmployeeReportColumn employeeNameColumn;
		private EmployeeReportColumn employeeCodeColumn;
		private EmployeeReportColumn employeeRoleColumn;
		private EmployeeReportColumn employeeIdColumn;
		private EmployeeReportColumn employeeInitialBalanceColumn;
		private EmployeeReportColumn employeeSteadySalarySumColumn;
		private EmployeeReportColumn employeeAdvanceSumColumn;
		private EmployeeReportColumn employeeAcceptedHoursColumn;
		private EmployeeReportColumn employeeAcceptedMinutesColumn;
		private EmployeeReportColumn employeePaymentPerHourSumColumn;
		private EmployeeReportColumn receiptsDishSumColumn;
		private EmployeeReportColumn receiptsOrderSumColumn;
		private EmployeeReportColumn receiptsPaymentColumn;
		private EmployeeReportColumn otherPaymentsColumn;
		/// <summary>
		/// Lacks the Column suffix the other column fields carry, in both field and property names,
		/// so a search for names ending in Column misses it.
		/// </summary>
		private EmployeeReportColumn totalEarnings;
		private EmployeeReportColumn advanceColumn;
		private EmployeeReportColumn paymentsColumn;
		private EmployeeReportColumn totalColumn;
		private EmployeeReportColumn employeeOutgoingBalanceColumn;

		protected SalaryReport() {}

		/// <summary>
		/// Passes the print date, company and report names, code and the autoWidth and allowSort
		/// flags to EmployeeReport, then stores the interval, the employee and the nineteen columns
		/// in order; departmentsSet and showAllEmployees are not among the parameters.
		/// </summary>
		public SalaryReport(Guid id, DateTime? printDate, string companyName, string reportName, string reportCode,
		                    bool autoWidth, bool allowSort, DateInterval dateInterval, User employee,
		                    EmployeeReportColumn employeeNameColumn, EmployeeReportColumn employeeCodeColumn,
		                    EmployeeReportColumn employeeRoleColumn, EmployeeReportColumn employeeIdColumn,
		                    EmployeeReportColumn employeeInitialBalanceColumn,
		                    EmployeeReportColumn employeeSteadySalarySumColumn,
		                    EmployeeReportColumn employeeAdvanceSumColumn,
		                    EmployeeReportColumn employeeAcceptedHoursColumn,
		                    EmployeeReportColumn employeeAcceptedMinutesColumn,
		                    EmployeeReportColumn employeePaymentPerHourSumColumn,
		                    EmployeeReportColumn receiptsDishSumColumn, EmployeeReportColumn receiptsOrderSumColumn,
		                    EmployeeReportColumn receiptsPaymentColumn, EmployeeReportColumn otherPaymentsColumn,
		                    EmployeeReportColumn totalEarnings, EmployeeReportColumn advanceColumn,
		                    EmployeeReportColumn paymentsColumn, EmployeeReportColumn totalColumn,
		                    EmployeeReportColumn employeeOutgoingBalanceColumn)
			: base(id, printDate, companyName, reportName, reportCode, autoWidth, allowSort) {
			this.dateInterval = dateInterval;
			this.employee = employee;
			this.employeeNameColumn = employeeNameColumn;
			this.employeeCodeColumn = employeeCodeColumn;
			this.employeeRoleColumn = employeeRoleColumn;
			this.employeeIdColumn = employeeIdColumn;
			this.employeeInitialBalanceColumn = employeeInitialBalanceColumn;
			this.employeeSteadySalarySumColumn = employeeSteadySalarySumColumn;
			this.employeeAdvanceSumColumn = employeeAdvanceSumColumn;
			this.employeeAcceptedHoursColumn = employeeAcceptedHoursColumn;
			this.employeeAcceptedMinutesColumn = employeeAcceptedMinutesColumn;
			this.employeePaymentPerHourSumColumn = employeePaymentPerHourSumColumn;
			this.receiptsDishSumColumn = receiptsDishSumColumn;
			this.receiptsOrderSumColumn = receiptsOrderSumColumn;
			this.receiptsPaymentColumn = receiptsPaymentColumn;
			this.otherPaymentsColumn = otherPaymentsColumn;
			this.totalEarnings = totalEarnings;
			this.advanceColumn = advanceColumn;
			this.paymentsColumn = paymentsColumn;
			this.totalColumn = totalColumn;
			this.employeeOutgoingBalanceColumn = employeeOutgoingBalanceColumn;
		}

		/// <summary>
		/// Sets only the id; every other field stays null or false until assigned through its
		/// property.
		/// </summary>
		public SalaryReport(Guid id) : base(id) {}

		public DateInterval DateInterval {
			get { return dateInterval; }
			set { dateInterval = value; }
		}

		public User Employee {
			get { return employee; }
			set { employee = value; }
		}

		/// <summary>
		/// Returns the stored set itself, so adding or removing departments through it changes this
		/// report.
		/// </summary>
		public HashSet<DepartmentEntity> DepartmentsSet {
			get { return departmentsSet; }
			set { departmentsSet = value; }
		}

		public bool ShowAllEmployees {
			get { return showAllEmployees; }
			set { showAllEmployees = value; }
		}

		public EmployeeReportColumn EmployeeNameColumn {
			get { return employeeNameColumn; }
			set { employeeNameColumn = value; }
		}

		public EmployeeReportColumn EmployeeCodeColumn {
			get { return employeeCodeColumn; }
			set { employeeCodeColumn = value; }
		}

		public EmployeeReportColumn EmployeeRoleColumn {
			get { return employeeRoleColumn; }
			set { employeeRoleColumn = value; }
		}

		public EmployeeReportColumn EmployeeIdColumn {
			get { return employeeIdColumn; }
			set { employeeIdColumn = value; }
		}

		public EmployeeReportColumn EmployeeInitialBalanceColumn {
			get { return employeeInitialBalanceColumn; }
			set { employeeInitialBalanceColumn = value; }
		}

		public EmployeeReportColumn EmployeeSteadySalarySumColumn {
			get { return employeeSteadySalarySumColumn; }
			set { employeeSteadySalarySumColumn = value; }
		}

		public EmployeeReportColumn EmployeeAdvanceSumColumn {
			get { return employeeAdvanceSumColumn; }
			set { employeeAdvanceSumColumn = value; }
		}

		public EmployeeReportColumn EmployeeAcceptedHoursColumn {
			get { return employeeAcceptedHoursColumn; }
			set { employeeAcceptedHoursColumn = value; }
		}

		public EmployeeReportColumn EmployeeAcceptedMinutesColumn {
			get { return employeeAcceptedMinutesColumn; }
			set { employeeAcceptedMinutesColumn = value; }
		}

		public EmployeeReportColumn EmployeePaymentPerHourSumColumn {
			get { return employeePaymentPerHourSumColumn; }
			set { employeePaymentPerHourSumColumn = value; }
		}

		public EmployeeReportColumn ReceiptsDishSumColumn {
			get { return receiptsDishSumColumn; }
			set { receiptsDishSumColumn = value; }
		}

		public EmployeeReportColumn ReceiptsOrderSumColumn {
			get { return receiptsOrderSumColumn; }
			set { receiptsOrderSumColumn = value; }
		}

		public EmployeeReportColumn ReceiptsPaymentColumn {
			get { return receiptsPaymentColumn; }
			set { receiptsPaymentColumn = value; }
		}

		public EmployeeReportColumn OtherPaymentsColumn {
			get { return otherPaymentsColumn; }
			set { otherPaymentsColumn = value; }
		}

		public EmployeeReportColumn TotalEarnings {
			get { return totalEarnings; }
			set { totalEarnings = value; }
		}

		public EmployeeReportColumn AdvanceColumn {
			get { return advanceColumn; }
			set { advanceColumn = value; }
		}

		public EmployeeReportColumn PaymentsColumn {
			get { return paymentsColumn; }
			set { paymentsColumn = value; }
		}

		public EmployeeReportColumn TotalColumn {
			get { return totalColumn; }
			set { totalColumn = value; }
		}

		public EmployeeReportColumn EmployeeOutgoingBalanceColumn {
			get { return employeeOutgoingBalanceColumn; }
			set { employeeOutgoingBalanceColumn = value; }
		}
	}
	/// <summary>
	///BraratroCardSettings. Начала
	///</summary>
	[RootEntity]
	[DataClass("BraratroCardSettings")]
	public class BraratroCardSettings : PersistedEntity {
		/// <summary>
		/// Created empty with the object and exposed without a setter, so callers add or remove
		/// payment types in place but cannot swap in a different set.
		/// </summary>
		[NotNullField]
		[HasDefaultValue]
		private readonly HashSet<PaymentType> applicablePaymentTypes = new HashSet<PaymentType>();

		protected BraratroCardSettings() {}

		/// <summary>
		/// Only the id is passed on; the payment type set starts empty.
		/// </summary>
		public BraratroCardSettings(Guid id) : base(id) {}

		public HashSet<PaymentType> ApplicablePaymentTypes {
			get { return applicablePaymentTypes; }
		}
	}
	/// <summary>
	///BraratroNewsItem. Начала
	///</summary>
	[RootEntity]
	[DataClass("BraratroNewsItem")]
	public class BraratroNewsItem : PersistedEntity {
		/// <summary>
		/// Nullable, so an item can exist without a date; the constructors store a null date as
		/// given.
		/// </summary>
		private DateTime? date;
		private string header;
		private string description;
		private string detailsUrl;
		private string picture;
		[HasDefaultValue]
		private int priority;
		/// <summary>
		/// Like priority, set by no constructor, so it stays null until assigned.
		/// </summary>
		private string buttonLabel;

		/// <summary>
		/// Sets no field here, so all strings and the date stay null and priority stays 0.
		/// </summary>
		[Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public BraratroNewsItem() {}

		/// <summary>
		/// Takes every field except priority and buttonLabel.
		/// </summary>
		public BraratroNewsItem(Guid id, DateTime? date, string header, string description, string detailsUrl, string picture) : base(id) {
			this.date = date;
			this.header = header;
			this.description = description;
			this.detailsUrl = detailsUrl;
			this.picture = picture;
		}

		/// <summary>
		/// Sets only the id; the date and all text fields stay null.
		/// </summary>
		public BraratroNewsItem(Guid id) : base(id) {}

		public DateTime? Date {
			get { return date; }
			set { date = value; }
		}

		public string Header {
			get { return header; }
			set { header = value; }
		}

		public string Description {
			get { return description; }
			set { description = value; }
		}

		/// <summary>
		/// Stored as a plain string with no format check.
		/// </summary>
		public string DetailsUrl {
			get { return detailsUrl; }
			set { detailsUrl = value; }
		}

		public string Picture {
			get { return picture; }
			set { picture = value; }
		}

		/// <summary>
		/// No range is enforced; negative values are stored as given.
		/// </summary>
		public int Priority {
			get { return priority; }
			set { priority = value; }
		}

		public string ButtonLabel {
			get { return buttonLabel; }
			set { buttonLabel = value; }
		}
	}
}
