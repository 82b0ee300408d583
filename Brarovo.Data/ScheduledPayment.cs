/*
 * Concrete scheduled payment with no members beyond constructors, which forward to
 * AbstractScheduledPayment just as ScheduledIncoming's do, so the two types differ only in class
 * name and DataClass name.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
	/// <summary>
	///ScheduledPayment. Начала
	///</summary>
	[DataClass("ScheduledPayment")]
	public class ScheduledPayment : AbstractScheduledPayment {
		protected ScheduledPayment() {}

		public ScheduledPayment(Guid id, DateTime? dateFrom, DateTime? dateTo,
		                        string number, Guid paymentRequestId, string name,
		                        DateTime dueDate, ScheduledPaymentType paymentType, decimal sum,
		                        DepartmentEntity department, bool paid)
			: base(id, dateFrom, dateTo, number, paymentRequestId, name, dueDate, paymentType, sum, department, paid) {}

		public ScheduledPayment(Guid id, Guid paymentRequestId, DateTime dueDate, decimal sum)
			: base(id, paymentRequestId, dueDate, sum) {}
	}
}
