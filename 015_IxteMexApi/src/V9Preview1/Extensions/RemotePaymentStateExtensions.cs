/*
 * Translates a remote payment state reported by the cash server into the reason carried by a
 * payment-action failure, using a fixed lookup table that the static constructor builds once. Only
 * four states have a specific reason: cancellation by the user, cancellation by the terminal,
 * insufficient funds and rejection. Every other listed state yields Unknown, including states that
 * describe success or progress. The extension method does nothing beyond the table lookup, so the
 * table alone decides the result.
 */
using System.Collections.Generic;
using System.Linq;
using IxteMex.Api.Exceptions;
using CashServices = Brarovo.CashServer.Services;

namespace IxteMex.Api.V9Preview1.Extensions
{
    /// <summary>
    /// Extensions to entities from CashServer.Services.
    /// </summary>
    internal static class RemotePaymentStateExtensions
    {
        /// <summary>
        /// Lookup table keyed by every cash-server state the conversion accepts. It is assigned
        /// only in the static constructor and only read afterwards, so every caller sees the same
        /// mapping.
        /// </summary>
        private static readonly Dictionary<CashServices.RemotePaymentState, PaymentActionFailedExceptionReason> RemotePaymentStateToPaymentActionFailedExceptionReason;

        /// <summary>
        /// Converts CashServices.RemotePaymentState to PaymentActionFailedExceptionReason.
        /// </summary>
        /// <param name="state">State to convert.</param>
        /// <returns>PaymentActionFailedExceptionReason converted from ServerType.</returns>
        public static PaymentActionFailedExceptionReason ToPaymentActionFailedExceptionReason(this CashServices.RemotePaymentState state)
        {
            // The indexer throws KeyNotFoundException for a state missing from the table, such as
            // an integer cast to the enum that matches no listed member, so each state that can
            // reach this call needs an entry. The method does not check whether the state actually
            // describes a failure; that is up to the caller. For example, PAYMENT_REJECTED gives
            // PaymentDenied and TERMINAL_BUSY gives Unknown.
            return RemotePaymentStateToPaymentActionFailedExceptionReason[state];
        }

        /// <summary>
        /// Runs once, before the first use of ToPaymentActionFailedExceptionReason. If it throws,
        /// the type cannot be initialized and every later call fails with
        /// TypeInitializationException.
        /// </summary>
        static RemotePaymentStateExtensions()
        {
            // The collection initializer calls Add for each pair, so listing a state twice throws
            // ArgumentException here and breaks the whole class; a later entry never silently
            // overrides an earlier one. The rows that are not Unknown are PAYMENT_CANCELLED to
            // UserCanceled, PAYMENT_CANCELED_BY_TERMINAL to Canceled, PAYMENT_INSUFFICIENT_FUNDS
            // to InsufficientFunds and PAYMENT_REJECTED to PaymentDenied. Cancellation by the user
            // and cancellation by the terminal therefore give different reasons. Giving any other
            // state a more specific reason only means changing its own row.
            RemotePaymentStateToPaymentActionFailedExceptionReason = new Dictionary<CashServices.RemotePaymentState, PaymentActionFailedExceptionReason>
            {
                { CashServices.RemotePaymentState.INITIALIZING, PaymentActionFailedExceptionReason.Unknown },
                { CashServices.RemotePaymentState.INITIALIZATION_FAILED, PaymentActionFailedExceptionReason.Unknown },
                { CashServices.RemotePaymentState.READY, PaymentActionFailedExceptionReason.Unknown },
                { CashServices.RemotePaymentState.TERMINAL_CONNECTION_REQUESTED, PaymentActionFailedExceptionReason.Unknown },
                { CashServices.RemotePaymentState.TERMINAL_CONNECTED, PaymentActionFailedExceptionReason.Unknown },
                { CashServices.RemotePaymentState.TERMINAL_DISCONNECTED, PaymentActionFailedExceptionReason.Unknown },
                { CashServices.RemotePaymentState.TERMINAL_CONNECTION_TIMED_OUT, PaymentActionFailedExceptionReason.Unknown },
                { CashServices.RemotePaymentState.TERMINAL_NO_RESPONSE, PaymentActionFailedExceptionReason.Unknown },
                { CashServices.RemotePaymentState.TERMINAL_NO_CONFIRMATION, PaymentActionFailedExceptionReason.Unknown },
                { CashServices.RemotePaymentState.TERMINAL_INTERNAL_ERROR, PaymentActionFailedExceptionReason.Unknown },
                { CashServices.RemotePaymentState.TERMINAL_CONFIGURATION_ERROR, PaymentActionFailedExceptionReason.Unknown },
                { CashServices.RemotePaymentState.TERMINAL_BUSY, PaymentActionFailedExceptionReason.Unknown },
                { CashServices.RemotePaymentState.TERMINAL_ERROR, PaymentActionFailedExceptionReason.Unknown },
                { CashServices.RemotePaymentState.PAYMENT_REQUESTED, PaymentActionFailedExceptionReason.Unknown },
                { CashServices.RemotePaymentState.PAYMENT_CANCELLED, PaymentActionFailedExceptionReason.UserCanceled },
                { CashServices.RemotePaymentState.PAYMENT_CANCELLATION_IMPOSSIBLE, PaymentActionFailedExceptionReason.Unknown },
                { CashServices.RemotePaymentState.PAYMENT_CANCELED_BY_TERMINAL, PaymentActionFailedExceptionReason.Canceled },
                { CashServices.RemotePaymentState.CARD_REQUIRED_BY_TERMINAL, PaymentActionFailedExceptionReason.Unknown },
                { CashServices.RemotePaymentState.CARD_ROLLED_OUT_BY_TERMINAL, PaymentActionFailedExceptionReason.Unknown },
                { CashServices.RemotePaymentState.PIN_CODE_REQUESTED_BY_TERMINAL, PaymentActionFailedExceptionReason.Unknown },
                { CashServices.RemotePaymentState.PAYMENT_AUTHORIZING, PaymentActionFailedExceptionReason.Unknown },
                { CashServices.RemotePaymentState.PAYMENT_AUTHORIZATION_TIMED_OUT, PaymentActionFailedExceptionReason.Unknown },
                { CashServices.RemotePaymentState.PAYMENT_AUTHORIZED, PaymentActionFailedExceptionReason.Unknown },
                { CashServices.RemotePaymentState.PAYMENT_INSUFFICIENT_FUNDS, PaymentActionFailedExceptionReason.InsufficientFunds },
                { CashServices.RemotePaymentState.PAYMENT_PROCESSING_ERROR, PaymentActionFailedExceptionReason.Unknown },
                { CashServices.RemotePaymentState.PAYMENT_REJECTED, PaymentActionFailedExceptionReason.PaymentDenied },
                { CashServices.RemotePaymentState.COMMIT_REQUESTED, PaymentActionFailedExceptionReason.Unknown },
                { CashServices.RemotePaymentState.FUNDS_HOLDING_SUCCESSFUL, PaymentActionFailedExceptionReason.Unknown },
                { CashServices.RemotePaymentState.FUNDS_HOLDING_FAILED, PaymentActionFailedExceptionReason.Unknown },
                { CashServices.RemotePaymentState.REVERSAL_REQUESTED, PaymentActionFailedExceptionReason.Unknown },
                { CashServices.RemotePaymentState.REVERSAL_SUCCESSFUL, PaymentActionFailedExceptionReason.Unknown },
                { CashServices.RemotePaymentState.REVERSAL_FAILED, PaymentActionFailedExceptionReason.Unknown },
                { CashServices.RemotePaymentState.REFUND_REQUESTED, PaymentActionFailedExceptionReason.Unknown },
                { CashServices.RemotePaymentState.REFUND_SUCCESSFUL, PaymentActionFailedExceptionReason.Unknown },
                { CashServices.RemotePaymentState.REFUND_FAILED, PaymentActionFailedExceptionReason.Unknown },
                { CashServices.RemotePaymentState.PAYMENT_CHECK, PaymentActionFailedExceptionReason.Unknown },
                { CashServices.RemotePaymentState.REMOTE_PAYMENT_DEVICE_CONFIGURING, PaymentActionFailedExceptionReason.Unknown },
                { CashServices.RemotePaymentState.REMOTE_PAYMENT_DEVICE_CONFIGURED, PaymentActionFailedExceptionReason.Unknown },
                { CashServices.RemotePaymentState.REMOTE_PAYMENT_TERMINAL_CONFIGURING, PaymentActionFailedExceptionReason.Unknown },
                { CashServices.RemotePaymentState.REMOTE_PAYMENT_TERMINAL_CONFIGURED, PaymentActionFailedExceptionReason.Unknown },
                { CashServices.RemotePaymentState.PAYMENT_INIT_TIMED_OUT, PaymentActionFailedExceptionReason.Unknown },
                { CashServices.RemotePaymentState.REMOTE_PAYMENT_TERMINAL_FIRMWARE_UPDATE, PaymentActionFailedExceptionReason.Unknown },
                { CashServices.RemotePaymentState.CREDIT_TIMED_OUT, PaymentActionFailedExceptionReason.Unknown },
                { CashServices.RemotePaymentState.REMOTE_PAYMENT_FIRMWARE_UPDATE_FAILED, PaymentActionFailedExceptionReason.Unknown },
                { CashServices.RemotePaymentState.REMOTE_PAYMENT_DEVICE_CONFIGURATION_FAILED, PaymentActionFailedExceptionReason.Unknown },
                { CashServices.RemotePaymentState.REMOTE_PAYMENT_TERMINAL_CONFIGURATION_FAILED, PaymentActionFailedExceptionReason.Unknown },
                { CashServices.RemotePaymentState.CLOSE_USER_SESSION_STARTED, PaymentActionFailedExceptionReason.Unknown },
                { CashServices.RemotePaymentState.CLOSE_USER_SESSION_FAILED, PaymentActionFailedExceptionReason.Unknown },
                { CashServices.RemotePaymentState.CLOSE_USER_SESSION_SUCCEED, PaymentActionFailedExceptionReason.Unknown },
                { CashServices.RemotePaymentState.REMOTE_PAYMENT_TERMINAL_ALREADY_UPDATED, PaymentActionFailedExceptionReason.Unknown },
                { CashServices.RemotePaymentState.REMOTE_PAYMENT_TERMINAL_DEVICE_MANUAL_UPDATING, PaymentActionFailedExceptionReason.Unknown },
                { CashServices.RemotePaymentState.REMOTE_PAYMENT_CARD_IDENTIFICATION, PaymentActionFailedExceptionReason.Unknown },
                { CashServices.RemotePaymentState.REMOTE_PAYMENT_INQUIRING_BONUSES, PaymentActionFailedExceptionReason.Unknown },
                { CashServices.RemotePaymentState.REMOTE_PAYMENT_COUPON_VALIDATION_REQUESTED, PaymentActionFailedExceptionReason.Unknown },
                { CashServices.RemotePaymentState.REMOTE_PAYMENT_COUPON_VALIDATED, PaymentActionFailedExceptionReason.Unknown },
                { CashServices.RemotePaymentState.REMOTE_PAYMENT_COUPON_INVALID, PaymentActionFailedExceptionReason.Unknown },
                { CashServices.RemotePaymentState.REMOTE_PAYMENT_BANKING_SESSION_CLOSE_REQUESTED, PaymentActionFailedExceptionReason.Unknown },
                { CashServices.RemotePaymentState.REMOTE_PAYMENT_BANKING_SESSION_CLOSE_FAILED, PaymentActionFailedExceptionReason.Unknown },
                { CashServices.RemotePaymentState.REMOTE_PAYMENT_BANKING_SESSION_CLOSED, PaymentActionFailedExceptionReason.Unknown },
                { CashServices.RemotePaymentState.DYNAMIC_CURRENCY_CONVERSION_INITIALIZATION, PaymentActionFailedExceptionReason.Unknown },
                { CashServices.RemotePaymentState.DYNAMIC_CURRENCY_CONVERSION_FAILED, PaymentActionFailedExceptionReason.Unknown },
                { CashServices.RemotePaymentState.DYNAMIC_CURRENCY_CONVERSION_INITIALIZED, PaymentActionFailedExceptionReason.Unknown },
                { CashServices.RemotePaymentState.REMOTE_PAYMENT_CLIENT_DEVICE_ERROR, PaymentActionFailedExceptionReason.Unknown },
                { CashServices.RemotePaymentState.BALANCE_WITHDRAWN, PaymentActionFailedExceptionReason.Unknown },
            };
        }
    }

}
