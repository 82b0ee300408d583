/*
 * Converts cash-server delivery settings into V10 API DTOs. One method gathers a set of SMS
 * templates, one for each delivery event. Two ToApi overloads translate the payment-time option
 * and the bill-print-time option. Each method throws ArgumentNullException on a null input before
 * doing anything else. The option conversions compare the input with == against named static
 * values, not through a dictionary, so the two overloads treat unknown options differently.
 */
extern alias IxteMexApiV10;
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using DeliveryBillPrintTimeOptionDto = IxteMexApiV10::IxteMex.Api.Data.Brd.DeliveryBillPrintTimeOption;
using DeliveryPaymentTimeOptionDto = IxteMexApiV10::IxteMex.Api.Data.Brd.DeliveryPaymentTimeOption;
using DeliverySmsNotificationTemplatesDto = IxteMexApiV10::IxteMex.Api.Data.Brd.DeliverySmsNotificationTemplates;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
	internal static class DeliverySettingsExtensions
	{
		/// <exception cref="ArgumentNullException"><paramref name="deliverySettings"/> is <see langword="null" />.</exception>
		public static DeliverySmsNotificationTemplatesDto GetNotificationTemplates(this IDeliverySettings deliverySettings)
		{
			if (deliverySettings == null)
				throw new ArgumentNullException(nameof(deliverySettings));

			// Each of the ten DTO properties is filled by its own GetSmsTemplateForEvent call: the
			// sum change, cooking start and completion, and the status changes. Events not named
			// here are not carried into the DTO.
			return new DeliverySmsNotificationTemplatesDto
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
				ChangeToClosedStatus = deliverySettings.GetSmsTemplateForEvent(DeliverySmsSendingEventType.ON_DELIVERY_STATUS_SET_CLOSED)
			};
		}
		/// <exception cref="ArgumentNullException"><paramref name="option"/> is <see langword="null"/>.</exception>
		public static DeliveryPaymentTimeOptionDto ToApi(this DeliveryPaymentTimeOption option)
		{
			if (option == null)
				throw new ArgumentNullException(nameof(option));

			// Only AT_DELIVERY_SEND is checked explicitly. Every other non-null option becomes
			// AT_DELIVERY_PAYMENT, including any option added later.
			if (option == DeliveryPaymentTimeOption.AT_DELIVERY_SEND)
				return DeliveryPaymentTimeOptionDto.AT_DELIVERY_SEND;

			return DeliveryPaymentTimeOptionDto.AT_DELIVERY_PAYMENT;
		}

		/// <exception cref="ArgumentNullException"><paramref name="option"/> is <see langword="null"/>.</exception>
		/// <exception cref="NotSupportedException">No matching value for <paramref name="option"/>.</exception>
		public static DeliveryBillPrintTimeOptionDto ToApi(this DeliveryBillPrintTimeOption option)
		{
			if (option == null)
				throw new ArgumentNullException(nameof(option));

			// The five known options are tested one at a time, and each maps to the DTO value of
			// the same name. Unlike the payment-time overload, there is no fallback value.
			if (option == DeliveryBillPrintTimeOption.MANUALLY)
				return DeliveryBillPrintTimeOptionDto.MANUALLY;

			if (option == DeliveryBillPrintTimeOption.AT_COOKING_STARTED)
				return DeliveryBillPrintTimeOptionDto.AT_COOKING_STARTED;

			if (option == DeliveryBillPrintTimeOption.AT_COOKING_COMPLETED)
				return DeliveryBillPrintTimeOptionDto.AT_COOKING_COMPLETED;

			if (option == DeliveryBillPrintTimeOption.AT_DELIVERY_SEND)
				return DeliveryBillPrintTimeOptionDto.AT_DELIVERY_SEND;

			if (option == DeliveryBillPrintTimeOption.AT_ORDER_PAYMENT)
				return DeliveryBillPrintTimeOptionDto.AT_ORDER_PAYMENT;

			// Any non-null option outside those five ends here. A new bill-print option therefore
			// needs its own branch above, or callers get NotSupportedException with the option's
			// text in the message.
			throw new NotSupportedException($"No mapping for {option}");
		}
	}
}
