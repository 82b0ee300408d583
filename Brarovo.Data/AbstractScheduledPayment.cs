/*
 * Holds the shared state of one scheduled money movement that points back to its request through
 * PaymentRequestId: number, name, due date, type, sum, two accounts, counteragent, department,
 * cash flow category, conception and a paid flag. ScheduledIncoming and ScheduledPayment add no
 * state of their own and only forward their constructors here. The full constructor hands the
 * validity range to the base time-table item and sets the core fields. The short one sets only the
 * request link, due date and sum, so the rest stay at their defaults until assigned through
 * properties.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
	/// <summary>
	///AbstractScheduledPayment. Начала
	///</summary>
	[DataClass("AbstractScheduledPayment")]
	public abstract class AbstractScheduledPayment : AbstractKeyedTimeTableItem {
		private string number;
		private Guid paymentRequestId;
		private string name;
		private DateTime dueDate;
		private ScheduledPaymentType paymentType;
		[HasDefaultValue]
		private decimal sum;
		private Account writeoffAccount;
		private Account expenseAccount;
		private User counteragent;
		private DepartmentEntity department;
		private CashFlowCategory cashFlowCategory;
		private Conception conception;
		private bool paid;

		protected AbstractScheduledPayment() {}

		/// <summary>
		/// Leaves the two accounts, counteragent, cash flow category and conception null; callers
		/// set them through properties after construction.
		/// </summary>
		protected AbstractScheduledPayment(Guid id, DateTime? dateFrom, DateTime? dateTo,
		                                   string number, Guid paymentRequestId, string name,
		                                   DateTime dueDate, ScheduledPaymentType paymentType, decimal sum,
		                                   DepartmentEntity department, bool paid)
			: base(id, dateFrom, dateTo) {
			this.number = number;
			this.paymentRequestId = paymentRequestId;
			this.name = name;
			this.dueDate = dueDate;
			this.paymentType = paymentType;
			this.sum = sum;
			this.department = department;
			this.paid = paid;
		}

		/// <summary>
		/// Passes only the id to the base, with no date range; number, name, type and department
		/// stay null and paid stays false.
		/// </summary>
		protected AbstractScheduledPayment(Guid id, Guid paymentRequestId, DateTime dueDate, decimal sum) : base(id) {
			this.paymentRequestId = paymentRequestId;
			this.dueDate = dueDate;
			this.sum = sum;
		}

		public string Number {
			get { return number; }
			set { number = value; }
		}

		public Guid PaymentRequestId {
			get { return paymentRequestId; }
			set { paymentRequestId = value; }
		}

		public string Name {
			get { return name; }
			set { name = value; }
		}

		public DateTime DueDate {
			get { return dueDate; }
			set { dueDate = value; }
		}

		public ScheduledPaymentType PaymentType {
			get { return paymentType; }
			set { paymentType = value; }
		}

		public decimal Sum {
			get { return sum; }
			set { sum = value; }
		}

		public Account WriteoffAccount {
			get { return writeoffAccount; }
			set { writeoffAccount = value; }
		}

		public Account ExpenseAccount {
			get { return expenseAccount; }
			set { expenseAccount = value; }
		}

		public User Counteragent {
			get { return counteragent; }
			set { counteragent = value; }
		}

		public DepartmentEntity Department {
			get { return department; }
			set { department = value; }
		}

		public CashFlowCategory CashFlowCategory {
			get { return cashFlowCategory; }
			set { cashFlowCategory = value; }
		}

		public Conception Conception {
			get { return conception; }
			set { conception = value; }
		}

		public bool Paid {
			get { return paid; }
			set { paid = value; }
		}
	}
}
