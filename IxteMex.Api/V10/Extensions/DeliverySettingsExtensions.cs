/*
 * Translates cash-server delivery settings into API shapes: one method gathers the SMS template
 * for each delivery event, and two ToApi overloads map the payment-time and bill-print-time
 * options. The payment-time mapping has a fallback for any option it does not name, while the
 * bill-print mapping throws on an option it does not know.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Common;
using DeliveryPaymentTimeOption = IxteMex.Api.Data.Brd.DeliveryPaymentTimeOption;
using DeliveryBillPrintTimeOption = IxteMex.Api.Data.Brd.DeliveryBillPrintTimeOption;

namespace IxteMex.Api.V10.Extensions
{
    [CLSCompliant(false)]
    internal static class DeliverySettingsExtensions
    {
        public static DeliverySmsNotificationTemplates GetNotificationTemplates(this IDeliverySettings deliverySettings)
        {
            if (deliverySettings == null)
            {
                throw new ArgumentNullException("deliverySettings");
            }

            // Each property comes from its own GetSmsTemplateForEvent call keyed by one event
            // type; ten events are read, covering the sum change, each status change and the
            // cooking start and completion.
            var templates = new DeliverySmsNotificationTemplates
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

            return templates;
        }

        public static DeliveryPaymentTimeOption ToApi(this Brarovo.Data.DeliveryPaymentTimeOption option)
        {
            if (option == null)
            {
                throw new ArgumentNullException(nameof(option));
            }

            // Only AT_DELIVERY_SEND is matched explicitly; every other non-null option the server
            // type offers comes out as AT_DELIVERY_PAYMENT.
            if (option == Brarovo.Data.DeliveryPaymentTimeOption.AT_DELIVERY_SEND)
            {
                return DeliveryPaymentTimeOption.AT_DELIVERY_SEND;
            }

            return DeliveryPaymentTimeOption.AT_DELIVERY_PAYMENT;
        }

        public static DeliveryBillPrintTimeOption ToApi(this Brarovo.Data.DeliveryBillPrintTimeOption option)
        {
            if (option == null)
            {
                throw new ArgumentNullException(nameof(option));
            }

            // The five known options are tested in turn, each mapping to the API option of the
            // same name; the order of the tests does not change the result since each compares
            // against a different value.
            if (option == Brarovo.Data.DeliveryBillPrintTimeOption.MANUALLY) { return DeliveryBillPrintTimeOption.MANUALLY; }
            if (option == Brarovo.Data.DeliveryBillPrintTimeOption.AT_COOKING_STARTED) { return DeliveryBillPrintTimeOption.AT_COOKING_STARTED; }
            if (option == Brarovo.Data.DeliveryBillPrintTimeOption.AT_COOKING_COMPLETED) { return DeliveryBillPrintTimeOption.AT_COOKING_COMPLETED; }
            if (option == Brarovo.Data.DeliveryBillPrintTimeOption.AT_DELIVERY_SEND) { return DeliveryBillPrintTimeOption.AT_DELIVERY_SEND; }
            if (option == Brarovo.Data.DeliveryBillPrintTimeOption.AT_ORDER_PAYMENT) { return DeliveryBillPrintTimeOption.AT_ORDER_PAYMENT; }

            // Reached only when none of the five comparisons matched, so an unmapped option throws
            // instead of receiving a default.
            throw new NotSupportedException($"No mapping for {option}");
        }
    }
}
