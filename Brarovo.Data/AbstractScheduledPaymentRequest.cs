/*
 * Describes a document that asks for a payment to recur over a span: name, start and end dates, a
 * ScheduledPeriod, a sum, accounts, a counteragent, a cash flow category and a set of departments.
 * It builds on AbstractDocument, passing it the id, incoming date and number, plus the status in
 * the full constructor. No setter checks its value, so the properties can be assigned in any order
 * and in any combination.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
	/// <summary>
	///AbstractScheduledPaymentRequest. Начала
	///</summary>
	[DataClass("AbstractScheduledPaymentRequest")]
	public abstract class AbstractScheduledPaymentRequest : AbstractDocument {
		private string name;
		private DateTime start;
		private DateTime end;
		private ScheduledPeriod period;
		[HasDefaultValue]
		private decimal sum;
		private Account writeoffAccount;
		private Account expenseAccount;
		private User counteragent;
		private CashFlowCategory cashFlowCategory;
		/// <summary>
		/// Neither constructor creates this set, so it is null until the Departments setter assigns
		/// one; the getter returns the stored set itself, so edits made through it change this
		/// request.
		/// </summary>
		private HashSet<DepartmentEntity> departments;

		protected AbstractScheduledPaymentRequest() {}

		protected AbstractScheduledPaymentRequest(Guid id, DateTime dateIncoming, string documentNumber, DocumentStatus status,
		                                          string name, DateTime start, DateTime end, ScheduledPeriod period, decimal sum)
			: base(id, dateIncoming, documentNumber, status) {
			this.name = name;
			this.start = start;
			this.end = end;
			this.period = period;
			this.sum = sum;
		}

		/// <summary>
		/// Omits status, name and period, passing only the id, incoming date and number to the
		/// base; name stays null and period is not assigned.
		/// </summary>
		protected AbstractScheduledPaymentRequest(Guid id, DateTime dateIncoming, string documentNumber,
		                                          DateTime start, DateTime end, decimal sum)
			: base(id, dateIncoming, documentNumber) {
			this.start = start;
			this.end = end;
			this.sum = sum;
		}

		public string Name {
			get { return name; }
			set { name = value; }
		}

		public DateTime Start {
			get { return start; }
			set { start = value; }
		}

		public DateTime End {
			get { return end; }
			set { end = value; }
		}

		public ScheduledPeriod Period {
			get { return period; }
			set { period = value; }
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

		public CashFlowCategory CashFlowCategory {
			get { return cashFlowCategory; }
			set { cashFlowCategory = value; }
		}

		public HashSet<DepartmentEntity> Departments {
			get { return departments; }
			set { departments = value; }
		}
	}
}
