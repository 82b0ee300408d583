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
				case BrarovoPaymentItemStatus.New:
				// Оплата в процессе
				case BrarovoPaymentItemStatus.Processing:
				// Оплата на паузе
				case BrarovoPaymentItemStatus.Paused:
				// Запрошена зависшая оплата
				case BrarovoPaymentItemStatus.Holding:
					return PaymentStatus.NOT_PROCESSED;

				// Оплата прошла
				case BrarovoPaymentItemStatus.Processed:
				// Оплата прошла офлайн
				case BrarovoPaymentItemStatus.ProcessedOffline:
					return PaymentStatus.PROCESSED;

				// Возврат
				case BrarovoPaymentItemStatus.Refunded:
				// Возврат в процессе
				case BrarovoPaymentItemStatus.Refunding:
					// A refund still in progress is already reported as REFUNDED.
					return PaymentStatus.REFUNDED;

				// Платеж исключен из заказа
				case BrarovoPaymentItemStatus.Deleted:
					return PaymentStatus.DELETED;

				default:
					// Any status not listed, including ones added later, throws here.
					throw new ArgumentOutOfRangeException(nameof(status), status.ToString());
			}
		}
	}
}
