/*
 * Collapses the server's detailed payment item statuses into four API payment statuses, grouping
 * several server states into each API value. Any value without a case throws.
 */
extern alias IxteMexApiV10;
using System;
using Brarovo.Common.Extensions;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using IxteMexApiV10::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
	internal static class PaymentItemStatusExtensions
	{
		public static PaymentStatus ToApiPaymentStatus(this PaymentItemStatus status)
		{
			switch (status)
			{
				case PaymentItemStatus.Ready:
				case PaymentItemStatus.WaitingForPrepayment:
				case PaymentItemStatus.AwaitingPaymentFromExternalProvider:
				case PaymentItemStatus.WaitingForDeferredPayment:
					return PaymentStatus.NotPaidYet;
				case PaymentItemStatus.Prabill:
				case PaymentItemStatus.WaitingForCommit:
					return PaymentStatus.WaitingForPaymentCommit;
				case PaymentItemStatus.WaitingForPay:
				case PaymentItemStatus.WaitingForRevocation:
					return PaymentStatus.CurrentlyPaid;
				case PaymentItemStatus.FinalPayment:
					return PaymentStatus.Paid;
				// Because there is no fallback value, each new server status needs its own case
				// here; the exception message is the status name.
				default:
					throw new ArgumentOutOfRangeException(nameof(status), status.ToString());
			}
		}
	}
}
