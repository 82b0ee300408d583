extern alias IxteMexApiV7;
using System;

using BrarovoPaymentItemStatus = Brarovo.Data.PaymentItemStatus;
using PaymentStatus = IxteMexApiV7::IxteMex.Api.Data.Orders.PaymentStatus;

namespace IxteMex.Api.V7.Extensions
{
	/// <summary>
	/// Расширения для типа <see cref="BrarovoPaymentItemStatus"/>.
	/// </summary>
	internal static class PaymentItemStatusExtensions
	{
		/// <summary>
		/// Конвертирует <see cref="BrarovoPaymentItemStatus"/> в <see cref="IxteMex.Api.Data.Orders.PaymentStatus"/>.
		/// </summary>
		/// <param name="status">Статус платежа.</param>
		/// <exception cref="ArgumentOutOfRangeException">Выбрасывается, если передано неизвестый код статуса.</exception>
		public static PaymentStatus ToApiPaymentStatus(this BrarovoPaymentItemStatus status)
		{
			// Every state in which no money has moved yet, including paused and holding, is shown
			// as NOT_PROCESSED.
			switch (status)
			{
				// Оплата не начата
				case BrarovoPaymentItemStatus.NOT_PROCESSED:
				// Оплата в процессе
				case BrarovoPaymentItemStatus.PROCESSING:
				// Оплата на паузе
				case BrarovoPaymentItemStatus.PAUSED:
				// Запрошена зависшая оплата
				case BrarovoPaymentItemStatus.HOLDING:
					return PaymentStatus.NOT_PROCESSED;

				// Оплата прошла
				case BrarovoPaymentItemStatus.PROCESSED:
				// Оплата прошла офлайн
				case BrarovoPaymentItemStatus.PROCESSED_OFFLINE:
					return PaymentStatus.PROCESSED;

				// Возврат
				case BrarovoPaymentItemStatus.REFUND_PROCESSED:
				// Возврат в процессе
				case BrarovoPaymentItemStatus.REFUND_PROCESSING:
					// A refund still in progress is already reported as REFUNDED.
					return PaymentStatus.REFUNDED;

				// Платеж исключен из заказа
				case BrarovoPaymentItemStatus.DELETED:
					return PaymentStatus.DELETED;

				default:
					// Any status not listed, including ones added later, throws here.
					throw new ArgumentOutOfRangeException(nameof(status), status.ToString());
			}
		}
	}
}
