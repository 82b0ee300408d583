/*
 * Concrete scheduled incoming item that adds nothing to AbstractScheduledPayment. Its two public
 * constructors pass their arguments unchanged to the matching base constructors, and the protected
 * one leaves every field at its default.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
	/// <summary>
	///ScheduledIncoming. Начала
	///</summary>
	[DataClass("ScheduledIncoming")]
	public class ScheduledIncoming : AbstractScheduledPayment {
		protected ScheduledIncoming() {}

		public ScheduledIncoming(Guid id, DateTime? dateFrom, DateTime? dateTo,
		                         string number, Guid paymentRequestId, string name,
		                         DateTime dueDate, ScheduledPaymentType paymentType, decimal sum,
		                         DepartmentEntity department, bool paid)
			: base(id, dateFrom, dateTo, number, paymentRequestId, name, dueDate, paymentType, sum, department, paid) {}

		public ScheduledIncoming(Guid id, Guid paymentRequestId, DateTime dueDate, decimal sum)
			: base(id, paymentRequestId, dueDate, sum) {}
	}
}
