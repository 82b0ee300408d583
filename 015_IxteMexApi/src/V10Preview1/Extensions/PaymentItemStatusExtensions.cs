extern alias IxteMexApiV10Preview1;
using System;
using Brarovo.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    /// <summary>
    /// Collapses the server's detailed payment item states into the four states the plugin
    /// interface exposes.
    /// </summary>
    internal static class PaymentItemStatusExtensions
    {
        public static PaymentStatus ToApiPaymentStatus(this PaymentItemStatus status)
        {
            // Any state without a case here throws, so a new server state must be mapped before it
            // can reach plugins.
            switch (status)
            {
                // States before the payment is completed count as added.
                case PaymentItemStatus.NEW:
                case PaymentItemStatus.WAITING:
                case PaymentItemStatus.WAITING_REQUIRE:
                case PaymentItemStatus.CONFIRMED:
                    return PaymentStatus.Added;
                case PaymentItemStatus.PAID:
                case PaymentItemStatus.ASYNC_RESULT_PROCESSED:
                    return PaymentStatus.Success;
                // Both a cancellation and a void surface to plugins as cancelled; only a decline
                // counts as an error.
                case PaymentItemStatus.CANCELED:
                case PaymentItemStatus.VOID:
                    return PaymentStatus.Cancelled;
                case PaymentItemStatus.DECLINED:
                    return PaymentStatus.Error;
                default:
                    throw new ArgumentOutOfRangeException(nameof(status), status.ToString());
            }
        }
    }
}
