/*
 * Converts a server-side remote payment state into the API's PaymentActionFailedExceptionReason by
 * looking it up in a static read-only dictionary, which is built once when the class is
 * initialized. The extension method reads the dictionary through its indexer, so a state with no
 * pair throws KeyNotFoundException instead of falling back to a default reason. Most pairs keep
 * the same name on both sides, but a few are renamed: CanceledByUser becomes UserCanceled, Timeout
 * becomes TimeExpired, DuplicateTransaction becomes PaymentDoublePayment, and ConnectionError
 * becomes NetworkError. The extern alias takes the API types from the IxteMexApiV10 assembly
 * inside this V10Preview2 namespace.
 */
extern alias IxteMexApiV10;
using System.Collections.Generic;

using Brarovo.CashServer.Services;
using IxteMexApiV10::IxteMex.Api.Exceptions;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
	/// <summary>
	/// Расширения для конвертации состояний безналичной оплаты.
	/// </summary>
	internal static class RemotePaymentStateExtensions
	{
		/// <summary>
		/// Словарь соответствий состояний серверных и API обработчиков заказов.
		/// </summary>
		private static readonly IReadOnlyDictionary<RemotePaymentState, PaymentActionFailedExceptionReason> RemotePaymentStateToPaymentActionFailedExceptionReason =
			new Dictionary<RemotePaymentState, PaymentActionFailedExceptionReason>
			{
				{ RemotePaymentState.ActIsOpened, PaymentActionFailedExceptionReason.ActIsOpened },
				{ RemotePaymentState.ActIsClosed, PaymentActionFailedExceptionReason.ActIsClosed },
				{ RemotePaymentState.CanceledByUser, PaymentActionFailedExceptionReason.UserCanceled },
				{ RemotePaymentState.ServerError, PaymentActionFailedExceptionReason.ServerError },
				{ RemotePaymentState.MappingNotFound, PaymentActionFailedExceptionReason.MappingNotFound },
				{ RemotePaymentState.OrderNotFound, PaymentActionFailedExceptionReason.OrderNotFound },
				{ RemotePaymentState.PaySystemOffline, PaymentActionFailedExceptionReason.PaySystemOffline },
				{ RemotePaymentState.Timeout, PaymentActionFailedExceptionReason.TimeExpired },
				{ RemotePaymentState.DuplicateTransaction, PaymentActionFailedExceptionReason.PaymentDoublePayment },
				{ RemotePaymentState.DriverError, PaymentActionFailedExceptionReason.DriverError },
				{ RemotePaymentState.PrintPhotoLoop, PaymentActionFailedExceptionReason.PrintPhotoLoop },
				{ RemotePaymentState.PrintReceiptLoop, PaymentActionFailedExceptionReason.PrintReceiptLoop },
				{ RemotePaymentState.BadTransData, PaymentActionFailedExceptionReason.BadTransData },
				{ RemotePaymentState.TerminalUnreachable, PaymentActionFailedExceptionReason.TerminalUnreachable },
				{ RemotePaymentState.UserSessionIsNull, PaymentActionFailedExceptionReason.UserSessionIsNull },
				{ RemotePaymentState.TerminalLockError, PaymentActionFailedExceptionReason.TerminalLockError },
				{ RemotePaymentState.NullReceiptInVpos, PaymentActionFailedExceptionReason.NullReceiptInVpos },
				{ RemotePaymentState.NullCheckInVpos, PaymentActionFailedExceptionReason.NullCheckInVpos },
				{ RemotePaymentState.ReceiptNumberMismatch, PaymentActionFailedExceptionReason.ReceiptNumberMismatch },
				{ RemotePaymentState.InvalidPaymentForOrderSum, PaymentActionFailedExceptionReason.InvalidPaymentForOrderSum },
				{ RemotePaymentState.InvalidPaymentForOrderClosed, PaymentActionFailedExceptionReason.InvalidPaymentForOrderClosed },
				{ RemotePaymentState.InvalidPaymentForOrderDeleted, PaymentActionFailedExceptionReason.InvalidPaymentForOrderDeleted },
				{ RemotePaymentState.InvalidPaymentForOrderPrepayment, PaymentActionFailedExceptionReason.InvalidPaymentForOrderPrepayment },
				{ RemotePaymentState.UnsupportedModeDynamicQrCodeUnsupported, PaymentActionFailedExceptionReason.UnsupportedModeDynamicQrCodeUnsupported },
				{ RemotePaymentState.UnsupportedModeRefundNotSupported, PaymentActionFailedExceptionReason.UnsupportedModeRefundNotSupported },
				{ RemotePaymentState.UnsupportedModeSubscriptionsNotSupported, PaymentActionFailedExceptionReason.UnsupportedModeSubscriptionsNotSupported },
				{ RemotePaymentState.InvalidPaymentForOrderRefusedOrderReturn, PaymentActionFailedExceptionReason.InvalidPaymentForOrderRefusedOrderReturn },
				{ RemotePaymentState.InvalidPaymentForOrderPreregistered, PaymentActionFailedExceptionReason.InvalidPaymentForOrderPreregistered },
				{ RemotePaymentState.InvalidPaymentForOrderUnvalid, PaymentActionFailedExceptionReason.InvalidPaymentForOrderUnvalid },
				{ RemotePaymentState.NotCalculatedOrder, PaymentActionFailedExceptionReason.NotCalculatedOrder },
				{ RemotePaymentState.NotEnoughOrderData, PaymentActionFailedExceptionReason.NotEnoughOrderData },
				{ RemotePaymentState.InvalidFiscalServiceResponse, PaymentActionFailedExceptionReason.InvalidFiscalServiceResponse },
				{ RemotePaymentState.UnexpectedErrorFromTerminal, PaymentActionFailedExceptionReason.UnexpectedErrorFromTerminal },
				{ RemotePaymentState.InvalidTransactionId, PaymentActionFailedExceptionReason.InvalidTransactionId },
				{ RemotePaymentState.AnotherOrder, PaymentActionFailedExceptionReason.AnotherOrder },
				{ RemotePaymentState.ConnectionError, PaymentActionFailedExceptionReason.NetworkError },
				{ RemotePaymentState.NullRequestResponse, PaymentActionFailedExceptionReason.NullRequestResponse },
				{ RemotePaymentState.ErrorResponseToRequest, PaymentActionFailedExceptionReason.ErrorResponseToRequest },
				{ RemotePaymentState.UnexpectedStateUnanticipatedError, PaymentActionFailedExceptionReason.UnexpectedStateUnanticipatedError },
				{ RemotePaymentState.PaymentNotFound, PaymentActionFailedExceptionReason.PaymentNotFound },
				{ RemotePaymentState.InvalidReceiptNumber, PaymentActionFailedExceptionReason.InvalidReceiptNumber },
				{ RemotePaymentState.NotOpen, PaymentActionFailedExceptionReason.NotOpen },
				{ RemotePaymentState.InvalidOrderType, PaymentActionFailedExceptionReason.InvalidOrderType }
			};

		/// <summary>
		/// Преобразует состояние безналичной оплаты в причину исключения PaymentActionFailedException.
		/// </summary>
		public static PaymentActionFailedExceptionReason ToPaymentActionFailedExceptionReason(this RemotePaymentState state)
		{
			// **NOTE** не следует использовать TryGetValue для получения результата, т.к. выбрасываемое исключение не будет содержать полезной информации.
			var result = RemotePaymentStateToPaymentActionFailedExceptionReason[state];
			// The looked-up reason is returned unchanged. For example, RemotePaymentState.Timeout
			// returns TimeExpired, and RemotePaymentState.ConnectionError returns NetworkError.
			// Because there is no fallback, any new RemotePaymentState value needs its own pair in
			// the dictionary above. Without that pair, every call with the new value fails at the
			// lookup before this return is reached.
			return result;
		}
	}
}
