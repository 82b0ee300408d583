/*
 * Translates a cash-server payment state into the reason value carried by the API's
 * payment-failure exception, using a table built once per application domain. The static
 * constructor fills the table before the first call to the extension method, and the table is not
 * changed afterwards. Each entry pairs two enum members that share a name, so the mapping goes by
 * name and does not depend on the two enums having matching numeric values or member order. States
 * that are absent from the table are not converted; the lookup throws instead.
 */
extern alias IxteMexApiV9;
#region

using System.Collections.Generic;

using Brarovo.CashServer.Services;
using IxteMexApiV9::IxteMex.Api.Exceptions;

#endregion

namespace IxteMex.Api.V9.Extensions {
    internal static partial class RemotePaymentStateExtensions {
        /// <summary>
        /// Lookup table keyed by server state. It is assigned only in the static constructor and
        /// only read afterwards, so every conversion sees the same fixed set of pairs.
        /// </summary>
        private static readonly Dictionary<RemotePaymentState, PaymentActionFailedExceptionReason> RemotePaymentStateToPaymentActionFailedExceptionReason;

        static RemotePaymentStateExtensions() {
            // A collection initializer calls Add for each pair, so listing the same state twice
            // would throw ArgumentException here. Because this runs inside the static constructor,
            // that error would surface as TypeInitializationException on any later use of the
            // class. Every entry maps a state to the same-named reason, including Ok, Pending and
            // PinVerificatedSuccessfully, which are therefore returned as ordinary reasons rather
            // than filtered out. A new RemotePaymentState member needs its own line here.
            RemotePaymentStateToPaymentActionFailedExceptionReason =
                new Dictionary<RemotePaymentState, PaymentActionFailedExceptionReason> {
                    { RemotePaymentState.Ok, PaymentActionFailedExceptionReason.Ok },
                    { RemotePaymentState.Error, PaymentActionFailedExceptionReason.Error },
                    { RemotePaymentState.NotFound, PaymentActionFailedExceptionReason.NotFound },
                    { RemotePaymentState.CantWrite, PaymentActionFailedExceptionReason.CantWrite },
                    { RemotePaymentState.IncorrectRequest, PaymentActionFailedExceptionReason.IncorrectRequest },
                    { RemotePaymentState.NotImpementedYet, PaymentActionFailedExceptionReason.NotImpementedYet },
                    { RemotePaymentState.CanceledByUser, PaymentActionFailedExceptionReason.CanceledByUser },
                    { RemotePaymentState.CanceledByCashier, PaymentActionFailedExceptionReason.CanceledByCashier },
                    { RemotePaymentState.EmployeeNotFound, PaymentActionFailedExceptionReason.EmployeeNotFound },
                    { RemotePaymentState.EmployeeNotFoundByCardNumber, PaymentActionFailedExceptionReason.EmployeeNotFoundByCardNumber },
                    { RemotePaymentState.IncorrectPinCode, PaymentActionFailedExceptionReason.IncorrectPinCode },
                    { RemotePaymentState.NotEnoughRights, PaymentActionFailedExceptionReason.NotEnoughRights },
                    { RemotePaymentState.NotEnoughMoney, PaymentActionFailedExceptionReason.NotEnoughMoney },
                    { RemotePaymentState.CreditCardReadingError, PaymentActionFailedExceptionReason.CreditCardReadingError },
                    { RemotePaymentState.PinVerificatedSuccessfully, PaymentActionFailedExceptionReason.PinVerificatedSuccessfully },
                    { RemotePaymentState.ReaderNotAvaliable, PaymentActionFailedExceptionReason.ReaderNotAvaliable },
                    { RemotePaymentState.PrintCheckFailed, PaymentActionFailedExceptionReason.PrintCheckFailed },
                    { RemotePaymentState.CheckAlreadyPrinted, PaymentActionFailedExceptionReason.CheckAlreadyPrinted },
                    { RemotePaymentState.EmployeeAlreadyExists, PaymentActionFailedExceptionReason.EmployeeAlreadyExists },
                    { RemotePaymentState.LicenseOver, PaymentActionFailedExceptionReason.LicenseOver },
                    { RemotePaymentState.OrderCanceledByDriver, PaymentActionFailedExceptionReason.OrderCanceledByDriver },
                    { RemotePaymentState.OrderCommitedByDriver, PaymentActionFailedExceptionReason.OrderCommitedByDriver },
                    { RemotePaymentState.ExportingFiles, PaymentActionFailedExceptionReason.ExportingFiles },
                    { RemotePaymentState.PersonNotFoundByRFID, PaymentActionFailedExceptionReason.PersonNotFoundByRFID },
                    { RemotePaymentState.IncorrectPinCodeReCharge, PaymentActionFailedExceptionReason.IncorrectPinCodeReCharge },
                    { RemotePaymentState.UnkonwnError, PaymentActionFailedExceptionReason.UnkonwnError },
                    { RemotePaymentState.EmployeeNotActive, PaymentActionFailedExceptionReason.EmployeeNotActive },
                    { RemotePaymentState.NothingToPrint, PaymentActionFailedExceptionReason.NothingToPrint },
                    { RemotePaymentState.Pending, PaymentActionFailedExceptionReason.Pending },
                    { RemotePaymentState.PluginNotCompatibleServer, PaymentActionFailedExceptionReason.PluginNotCompatibleServer },
                    { RemotePaymentState.PluginNotCompatible, PaymentActionFailedExceptionReason.PluginNotCompatible },
                    { RemotePaymentState.PaymentDeviceNotAvailable, PaymentActionFailedExceptionReason.PaymentDeviceNotAvailable },
                    { RemotePaymentState.IncorrectPinCodeSneaky, PaymentActionFailedExceptionReason.IncorrectPinCodeSneaky },
                    { RemotePaymentState.PaymentFailed, PaymentActionFailedExceptionReason.PaymentFailed },
                    { RemotePaymentState.ActivationRequired, PaymentActionFailedExceptionReason.ActivationRequired },
                    { RemotePaymentState.PaymentNotFound, PaymentActionFailedExceptionReason.PaymentNotFound },
                    { RemotePaymentState.PaymentFailedWithoutRollback, PaymentActionFailedExceptionReason.PaymentFailedWithoutRollback },
                    { RemotePaymentState.RegisteredNotByCurrentUser, PaymentActionFailedExceptionReason.RegisteredNotByCurrentUser },
                    { RemotePaymentState.RefundRequired, PaymentActionFailedExceptionReason.RefundRequired },
                    { RemotePaymentState.AccessDenied, PaymentActionFailedExceptionReason.AccessDenied },
                    { RemotePaymentState.Canceled, PaymentActionFailedExceptionReason.Canceled },
                    { RemotePaymentState.Failed, PaymentActionFailedExceptionReason.Failed },
                    { RemotePaymentState.CardBlocked, PaymentActionFailedExceptionReason.CardBlocked },
                    { RemotePaymentState.CardExpired, PaymentActionFailedExceptionReason.CardExpired },
                    { RemotePaymentState.CardNotFound, PaymentActionFailedExceptionReason.CardNotFound },
                    { RemotePaymentState.InvalidAmount, PaymentActionFailedExceptionReason.InvalidAmount },
                    { RemotePaymentState.LimitExceeded, PaymentActionFailedExceptionReason.LimitExceeded },
                    { RemotePaymentState.Timeout, PaymentActionFailedExceptionReason.Timeout },
                    { RemotePaymentState.ConnectionError, PaymentActionFailedExceptionReason.ConnectionError },
                    { RemotePaymentState.ServiceUnavailable, PaymentActionFailedExceptionReason.ServiceUnavailable },
                    { RemotePaymentState.TransactionNotFound, PaymentActionFailedExceptionReason.TransactionNotFound },
                    { RemotePaymentState.DuplicateTransaction, PaymentActionFailedExceptionReason.DuplicateTransaction },
                    { RemotePaymentState.PaymentRejected, PaymentActionFailedExceptionReason.PaymentRejected },
                    { RemotePaymentState.OperationNotSupported, PaymentActionFailedExceptionReason.OperationNotSupported },
                    { RemotePaymentState.AuthorizationFailed, PaymentActionFailedExceptionReason.AuthorizationFailed },
                    { RemotePaymentState.OrderNotFound, PaymentActionFailedExceptionReason.OrderNotFound },
                    { RemotePaymentState.InvalidCurrency, PaymentActionFailedExceptionReason.InvalidCurrency },
                    { RemotePaymentState.PartialPaymentNotAllowed, PaymentActionFailedExceptionReason.PartialPaymentNotAllowed }
                };
        }

        /// <summary>
        /// Uses the dictionary indexer, so a state with no entry, such as a newly added enum member
        /// or an integer cast to RemotePaymentState, throws KeyNotFoundException rather than
        /// returning a default reason. For example, RemotePaymentState.Timeout returns
        /// PaymentActionFailedExceptionReason.Timeout. The method does not decide whether the state
        /// is a failure; callers get back whatever is mapped.
        /// </summary>
        public static PaymentActionFailedExceptionReason ToPaymentActionFailedExceptionReason(this RemotePaymentState state)
            => RemotePaymentStateToPaymentActionFailedExceptionReason[state];
    }
}
