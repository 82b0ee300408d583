/*
 * Concrete scheduled incoming request that adds no state to AbstractScheduledPaymentRequest. Both
 * public constructors pass their arguments straight to the base, the short one omitting status,
 * name and period, while the protected one sets nothing.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
	/// <summary>
	///ScheduledIncomingRequest. Начала
	///</summary>
	[DataClass("ScheduledIncomingRequest")]
	public class ScheduledIncomingRequest : AbstractScheduledPaymentRequest {
		protected ScheduledIncomingRequest() {}

		public ScheduledIncomingRequest(Guid id, DateTime dateIncoming, string documentNumber, DocumentStatus status,
		                                string name, DateTime start, DateTime end, ScheduledPeriod period, decimal sum)
			: base(id, dateIncoming, documentNumber, status, name, start, end, period, sum) {}

		public ScheduledIncomingRequest(Guid id, DateTime dateIncoming, string documentNumber,
		                                DateTime start, DateTime end, decimal sum)
			: base(id, dateIncoming, documentNumber, start, end, sum) {}
	}
}
