/*
 * Folds the server's payment item statuses into four API payment statuses, with several server
 * states grouped under each API value.
 */
using System;

namespace IxteMex.Api.V10.Extensions
{
	using Data = Brarovo.Data;
	using Api = IxteMex.Api.Data.Orders;

	internal static class PaymentItemStatusExtensions
	{
		public static Api.PaymentStatus ToApiPaymentStatus(this Data.PaymentItemStatus status)
		{
			switch (status)
			{
				// Pending, Processed, Approved and Prepay all come out as Checked, so API callers
				// cannot tell these states apart.
				case Data.PaymentItemStatus.Pending:
				case Data.PaymentItemStatus.Processed:
				case Data.PaymentItemStatus.Approved:
				case Data.PaymentItemStatus.Prepay:
					return Api.PaymentStatus.Checked;
				case Data.PaymentItemStatus.Paid:
				case Data.PaymentItemStatus.PaidEInvoicing:
					return Api.PaymentStatus.Paid;
				case Data.PaymentItemStatus.New:
				case Data.PaymentItemStatus.Processing:
					return Api.PaymentStatus.ReadyForPay;
				case Data.PaymentItemStatus.Payment:
					return Api.PaymentStatus.Fiscalization;
				// Any status not listed above throws ArgumentOutOfRangeException, with the status
				// name as its message.
				default:
					throw new ArgumentOutOfRangeException(nameof(status), status.ToString());
			}
		}
	}
}
