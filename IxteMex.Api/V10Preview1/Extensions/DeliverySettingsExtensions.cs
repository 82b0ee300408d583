/*
 * Converts delivery settings from the cash server model into the API model.
 * GetNotificationTemplates asks the settings for one SMS template per delivery event and gathers
 * them into a single DeliverySmsNotificationTemplates object. The two ToApi overloads map the
 * server's payment-time and bill-print-time options to the matching API enums by comparing against
 * the server's named option values. Each method rejects a null argument before doing any work.
 */
extern alias IxteMexApiV10Preview1;
using System;

using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Brd;

using DeliveryPaymentTimeOption = IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.DeliveryPaymentTimeOption;
using BrarovoDeliveryPaymentTimeOption = Brarovo.Data.DeliveryPaymentTimeOption;
using DeliveryBillPrintTimeOption = IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.DeliveryBillPrintTimeOption;
using BrarovoDeliveryBillPrintTimeOption = Brarovo.Data.DeliveryBillPrintTimeOption;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	/// <summary>
	/// Содержит методы расширения для <see cref="IDeliverySettings"/>
	/// </summary>
	internal static class DeliverySettingsExtensions
	{
		/// <summary>
		/// Возвращает шаблоны смс оповещения по событиям
		/// </summary>
		/// <param name="deliverySettings">Настройки доставки</param>
		public static DeliverySmsNotificationTemplates GetNotificationTemplates(this IDeliverySettings deliverySettings)
		{
			// Fail fast, before any template lookup is made on a null receiver.
			if (deliverySettings == null)
				throw new ArgumentNullException("deliverySettings");

			// Each property gets the result of one GetSmsTemplateForEvent call for its own event,
			// ten calls in all. Adding an event to the API object needs a matching line here, or
			// that property keeps its default.
			var result = new DeliverySmsNotificationTemplates
				{
					SumChange = deliverySettings.GetSmsTemplateForEvent(DeliverySmsSendingEventType.ON_DELIVERY_SUM_CHANGED),
					ChangeToUnconfirmedStatus = deliverySettings.GetSmsTemplateForEvent(DeliverySmsSendingEventType.ON_DELIVERY_STATUS_SET_UNCONFIRMED),
					ChangeToNewStatus = deliverySettings.GetSmsTemplateForEvent(DeliverySmsSendingEventType.ON_DELIVERY_STATUS_SET_NEW),
					ChangeToCookingStartedStatus = deliverySettings.GetSmsTemplateForEvent(DeliverySmsSendingEventType.ON_DELIVERY_ITEMS_COOKING_STARTED),
					ChangeToCookingCompletedStatus = deliverySettings.GetSmsTemplateForEvent(DeliverySmsSendingEventType.ON_DELIVERY_ITEMS_COOKING_COMPLETED),
					ChangeToWaitingStatus = deliverySettings.GetSmsTemplateForEvent(DeliverySmsSendingEventType.ON_DELIVERY_STATUS_SET_WAITING),
					ChangeToOnWayStatus = deliverySettings.GetSmsTemplateForEvent(DeliverySmsSendingEventType.ON_DELIVERY_STATUS_SET_ON_WAY),
					ChangeToDeliveredStatus = deliverySettings.GetSmsTemplateForEvent(DeliverySmsSendingEventType.ON_DELIVERY_STATUS_SET_DELIVERED),
					ChangeToCancelledStatus = deliverySettings.GetSmsTemplateForEvent(DeliverySmsSendingEventType.ON_DELIVERY_STATUS_SET_CANCELLED),
					ChangeToClosedStatus = deliverySettings.GetSmsTemplateForEvent(DeliverySmsSendingEventType.ON_DELIVERY_STATUS_SET_CLOSED),
				};
			return result;
		}

		/// <summary>
		/// Конвертирует опцию времени оплаты в API-тип
		/// </summary>
		/// <param name="option">Исходная опция</param>
		public static DeliveryPaymentTimeOption ToApi(this BrarovoDeliveryPaymentTimeOption option) {
			// A null option is rejected here rather than compared below, where it would silently
			// fall into the second branch.
			if (option == null)
				throw new ArgumentNullException("option");

			// Only AT_DELIVERY_SEND is tested. Every other non-null option, whatever it is,
			// becomes AT_DELIVERY_PAYMENT.
			return option == BrarovoDeliveryPaymentTimeOption.AT_DELIVERY_SEND ?
				DeliveryPaymentTimeOption.AT_DELIVERY_SEND :
				DeliveryPaymentTimeOption.AT_DELIVERY_PAYMENT;
		}

		/// <summary>
		/// Конвертирует опцию печати накладной в API-тип
		/// </summary>
		/// <param name="option">Исходная опция</param>
		public static DeliveryBillPrintTimeOption ToApi(this BrarovoDeliveryBillPrintTimeOption option)
		{
			// Null is rejected here, so the message at the end is never built from a null option.
			if (option == null)
				throw new ArgumentNullException("option");

			// The five server options are tested one by one. Their names match the API values
			// except that AT_DELIVERY_SEND maps to AtDeliverySent.
			if (option == BrarovoDeliveryBillPrintTimeOption.MANUALLY)
				return DeliveryBillPrintTimeOption.Manually;
			if (option == BrarovoDeliveryBillPrintTimeOption.AT_COOKING_STARTED)
				return DeliveryBillPrintTimeOption.AtCookingStarted;
			if (option == BrarovoDeliveryBillPrintTimeOption.AT_COOKING_COMPLETED)
				return DeliveryBillPrintTimeOption.AtCookingCompleted;
			if (option == BrarovoDeliveryBillPrintTimeOption.AT_DELIVERY_SEND)
				return DeliveryBillPrintTimeOption.AtDeliverySent;
			if (option == BrarovoDeliveryBillPrintTimeOption.AT_ORDER_PAYMENT)
				return DeliveryBillPrintTimeOption.AtOrderPayment;

			// Any option not matched above ends here, with its string form in the message. A new
			// server option needs its own branch above.
			throw new NotSupportedException(string.Format("No mapping for {0}", option));
		}
	}
}
