/*
 * A concrete scheduled payment request that adds nothing to AbstractScheduledPaymentRequest and
 * only forwards constructor arguments.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass("ScheduledPaymentRequest")]
	public class ScheduledPaymentRequest : AbstractScheduledPaymentRequest
	{
		protected ScheduledPaymentRequest() {}

		public ScheduledPaymentRequest(Guid id, DateTime dateIncoming, string documentNumber, DocumentStatus status, string name, DateTime start, DateTime end, ScheduledPeriod period, decimal sum)
			: base(id, dateIncoming, documentNumber, status, name, start, end, period, sum)
		{}

		/// <summary>
		/// The short form, without status, name or period; those are left to the shorter
		/// constructor of the base class.
		/// </summary>
		public ScheduledPaymentRequest(Guid id, DateTime dateIncoming, string documentNumber, DateTime start, DateTime end, decimal sum)
			: base(id, dateIncoming, documentNumber, start, end, sum)
		{}
	}
}
