/*
 * Maps the server's detailed payment item status onto the smaller set of API payment statuses.
 */
extern alias IxteMexApiV10Preview1;
using System;
using Brarovo.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    internal static class PaymentItemStatusExtensions
    {
        public static PaymentStatus ToApiPaymentStatus(this PaymentItemStatus status)
        {
            // Every status still in progress, including Approved, counts as Added. Only Paid and
            // Processed count as Success, and only Declined counts as Error.
            switch (status)
            {
                case PaymentItemStatus.New:
                case PaymentItemStatus.WaitingForProcessing:
                case PaymentItemStatus.Pending:
                case PaymentItemStatus.Approved:
                    return PaymentStatus.Added;
                case PaymentItemStatus.Paid:
                case PaymentItemStatus.Processed:
                    return PaymentStatus.Success;
                case PaymentItemStatus.Cancelled:
                case PaymentItemStatus.Voided:
                    return PaymentStatus.Cancelled;
                case PaymentItemStatus.Declined:
                    return PaymentStatus.Error;
                // Any value not listed above throws ArgumentOutOfRangeException, with the status
                // name as the message.
                default:
                    throw new ArgumentOutOfRangeException(nameof(status), status.ToString());
            }
        }
    }
}
