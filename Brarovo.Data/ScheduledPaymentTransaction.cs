/*
 * An accounting transaction that also records the Guid of the event that caused it. Both
 * constructors take that id. The long constructor forwards every accounting field to
 * AccountingTransaction; the short one forwards only the id, date, type and the two transaction
 * parts.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass("ScheduledPaymentTransaction")]
	public class ScheduledPaymentTransaction : AccountingTransaction
	{
		/// <summary>
		/// Not nullable, unlike documentId and sessionId, and can be changed after construction
		/// through the property.
		/// </summary>
		private Guid causeEventId;

		protected ScheduledPaymentTransaction() {}

		public ScheduledPaymentTransaction(Guid id, DepartmentEntity department, DateTime date, ProductSize productSize, TransactionType type, AccountingTransactionPart from, AccountingTransactionPart to, decimal? sum, string num, Guid? documentId, Guid? documentItemId, string comment, Guid? sessionId, Guid causeEventId)
			: base(id, department, date, productSize, type, from, to, sum, num, documentId, documentItemId, comment, sessionId)
		{
			this.causeEventId = causeEventId;
		}

		public ScheduledPaymentTransaction(Guid id, DateTime date, TransactionType type, AccountingTransactionPart from, AccountingTransactionPart to, Guid causeEventId)
			: base(id, date, type, from, to)
		{
			this.causeEventId = causeEventId;
		}

		public Guid CauseEventId
		{
			get { return causeEventId; }
			set { causeEventId = value; }
		}
	}
}
