/*
 * Read-only record of one payment with its type, sum and prepay flag.
 */
using System;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.Orders
{
	public class StornedPastOrderPayment
	{
		public Guid PaymentTypeId { get; }

		public bool IsPrepay { get; }

		public decimal Sum { get; }

		internal StornedPastOrderPayment(Guid paymentTypeId, TransactionType transactionType, decimal sum) 
		{
			this.PaymentTypeId = paymentTypeId;
			// Only PREPAY_CLOSED and PREPAY_CLOSED_RETURN count as prepay.
			this.IsPrepay = transactionType == TransactionType.PREPAY_CLOSED || transactionType == TransactionType.PREPAY_CLOSED_RETURN;
			this.Sum = sum;
		}
	}
}
