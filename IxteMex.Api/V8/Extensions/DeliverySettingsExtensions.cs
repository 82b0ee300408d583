/*
 * Converts delivery settings data into V8 API forms. It builds a set of SMS notification templates
 * read per delivery event, and it maps two options: when payment happens and when the bill is
 * printed. All three methods reject a null argument with ArgumentNullException.
 */
extern alias IxteMexApiV8;
using System;
using ApiDeliverySmsNotificationTemplates = IxteMexApiV8::IxteMex.Api.Data.Brd.DeliverySmsNotificationTemplates;
using ApiDeliveryPaymentTimeOption = IxteMexApiV8::IxteMex.Api.Data.Brd.DeliveryPaymentTimeOption;
using ApiDeliveryPrintBillTimeOption = IxteMexApiV8::IxteMex.Api.Data.Brd.DeliveryBillPrintTimeOption;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;

namespace IxteMex.Api.V8.Extensions
{
    internal static class DeliverySettingsExtensions
    {
        public static ApiDeliverySmsNotificationTemplates GetNotificationTemplates(this IDeliverySettings deliverySettings)
        {
            if (deliverySettings == null)
                throw new ArgumentNullException(nameof(deliverySettings));
            // Each template property is filled by one GetSmsTemplateForEvent call with its
            // matching event type, ten calls in all. Pairing a property with the wrong event type
            // would still compile but would store another event's template in it.
            return new ApiDeliverySmsNotificationTemplates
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

        /// <summary>
        /// Преобразует данные о времени оплаты в api объект
        /// </summary>
        public static ApiDeliveryPaymentTimeOption ToApi(this DeliveryPaymentTimeOption option)
        {
            if (option == null)
                throw new ArgumentNullException(nameof(option));
            // Only AT_DELIVERY_SEND maps to itself. Every other value becomes AT_ORDER_PAYMENT, so
            // a newly added payment time option would map to AT_ORDER_PAYMENT without any error.
            return option == DeliveryPaymentTimeOption.AT_DELIVERY_SEND
                ? ApiDeliveryPaymentTimeOption.AT_DELIVERY_SEND
                : ApiDeliveryPaymentTimeOption.AT_ORDER_PAYMENT;
        }

        public static ApiDeliveryPrintBillTimeOption ToApi(this DeliveryBillPrintTimeOption option)
        {
            if (option == null)
                throw new ArgumentNullException(nameof(option));
            // Five values are matched one by one by equality. Unlike the payment option mapping,
            // an unmatched value gets no default and throws instead.
            if (option == DeliveryBillPrintTimeOption.MANUALLY)
                return ApiDeliveryPrintBillTimeOption.MANUALLY;
            if (option == DeliveryBillPrintTimeOption.AT_COOKING_STARTED)
                return ApiDeliveryPrintBillTimeOption.AT_COOKING_STARTED;
            if (option == DeliveryBillPrintTimeOption.AT_COOKING_COMPLETED)
                return ApiDeliveryPrintBillTimeOption.AT_COOKING_COMPLETED;
            if (option == DeliveryBillPrintTimeOption.AT_DELIVERY_SEND)
                return ApiDeliveryPrintBillTimeOption.AT_DELIVERY_SEND;
            if (option == DeliveryBillPrintTimeOption.AT_ORDER_PAYMENT)
                return ApiDeliveryPrintBillTimeOption.AT_ORDER_PAYMENT;

            // Thrown for any bill print option outside the five above, and the message includes
            // the option's string form.
            throw new NotSupportedException($"No mapping for {option}");
        }
    }
}
