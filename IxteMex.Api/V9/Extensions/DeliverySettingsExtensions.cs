/*
 * Translates cash-server delivery settings into API v9 types. It gathers the per-event SMS
 * templates into one DeliverySmsNotificationTemplates object and maps the server's payment-time
 * and bill-print-time options to the matching API options. The three methods share no state and
 * can be called in any order. Each one rejects a null argument with ArgumentNullException before
 * doing any work.
 */
extern alias IxteMexApiV9;
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using IxteMexApiV9::IxteMex.Api.Data.Brd;
using ApiDeliveryPaymentTimeOption = IxteMexApiV9::IxteMex.Api.Data.Brd.DeliveryPaymentTimeOption;
using ApiDeliveryBillPrintTimeOption = IxteMexApiV9::IxteMex.Api.Data.Brd.DeliveryBillPrintTimeOption;
using ServerDeliveryPaymentTimeOption = Brarovo.Data.DeliveryPaymentTimeOption;
using ServerDeliveryBillPrintTimeOption = Brarovo.Data.DeliveryBillPrintTimeOption;

namespace IxteMex.Api.V9.Extensions
{
    /// <summary>Вспомогательные методы расширения для работы с настройками доставки.</summary>
    internal static class DeliverySettingsExtensions
    {
        /// <summary>
        /// Creates a new templates object on every call and fills it with ten lookups on the same
        /// settings, one per delivery event. Each result is assigned exactly as
        /// GetSmsTemplateForEvent returns it.
        /// </summary>
        public static DeliverySmsNotificationTemplates GetNotificationTemplates(this IDeliverySettings deliverySettings)
        {
            if (deliverySettings == null)
            {
                throw new ArgumentNullException(nameof(deliverySettings));
            }

            DeliverySmsNotificationTemplates templates = new DeliverySmsNotificationTemplates();

            // Each API property reads the template of the delivery event it is paired with here.
            templates.SumChange = deliverySettings.GetSmsTemplateForEvent(DeliverySmsSendingEventType.ON_DELIVERY_SUM_CHANGED);
            templates.ChangeToUnconfirmedStatus = deliverySettings.GetSmsTemplateForEvent(DeliverySmsSendingEventType.ON_DELIVERY_STATUS_SET_UNCONFIRMED);
            templates.ChangeToNewStatus = deliverySettings.GetSmsTemplateForEvent(DeliverySmsSendingEventType.ON_DELIVERY_STATUS_SET_NEW);
            // The two cooking properties are filled from item cooking events, not from status-set
            // events like the properties around them.
            templates.ChangeToCookingStartedStatus = deliverySettings.GetSmsTemplateForEvent(DeliverySmsSendingEventType.ON_DELIVERY_ITEMS_COOKING_STARTED);
            templates.ChangeToCookingCompletedStatus = deliverySettings.GetSmsTemplateForEvent(DeliverySmsSendingEventType.ON_DELIVERY_ITEMS_COOKING_COMPLETED);
            templates.ChangeToWaitingStatus = deliverySettings.GetSmsTemplateForEvent(DeliverySmsSendingEventType.ON_DELIVERY_STATUS_SET_WAITING);
            templates.ChangeToOnWayStatus = deliverySettings.GetSmsTemplateForEvent(DeliverySmsSendingEventType.ON_DELIVERY_STATUS_SET_ON_WAY);
            templates.ChangeToDeliveredStatus = deliverySettings.GetSmsTemplateForEvent(DeliverySmsSendingEventType.ON_DELIVERY_STATUS_SET_DELIVERED);
            templates.ChangeToCancelledStatus = deliverySettings.GetSmsTemplateForEvent(DeliverySmsSendingEventType.ON_DELIVERY_STATUS_SET_CANCELLED);
            templates.ChangeToClosedStatus = deliverySettings.GetSmsTemplateForEvent(DeliverySmsSendingEventType.ON_DELIVERY_STATUS_SET_CLOSED);

            return templates;
        }

        /// <summary>
        /// Maps a server payment-time option to the API one. The null check comes first because the
        /// option type accepts null here.
        /// </summary>
        public static ApiDeliveryPaymentTimeOption ToApi(this ServerDeliveryPaymentTimeOption option)
        {
            if (option == null)
            {
                throw new ArgumentNullException(nameof(option));
            }

            // Only AT_DELIVERY_SEND is matched explicitly. Every other non-null value becomes
            // AT_DELIVERY_FINISHED, including any value other than these two.
            return option == ServerDeliveryPaymentTimeOption.AT_DELIVERY_SEND
                ? ApiDeliveryPaymentTimeOption.AT_DELIVERY_SEND
                : ApiDeliveryPaymentTimeOption.AT_DELIVERY_FINISHED;
        }

        /// <summary>
        /// Maps a server bill-print option by testing the five known values in turn and returning
        /// the API value of the same name.
        /// </summary>
        public static ApiDeliveryBillPrintTimeOption ToApi(this ServerDeliveryBillPrintTimeOption option)
        {
            if (option == null)
            {
                throw new ArgumentNullException(nameof(option));
            }

            if (option == ServerDeliveryBillPrintTimeOption.MANUALLY)
            {
                return ApiDeliveryBillPrintTimeOption.MANUALLY;
            }

            if (option == ServerDeliveryBillPrintTimeOption.AT_COOKING_STARTED)
            {
                return ApiDeliveryBillPrintTimeOption.AT_COOKING_STARTED;
            }

            if (option == ServerDeliveryBillPrintTimeOption.AT_COOKING_COMPLETED)
            {
                return ApiDeliveryBillPrintTimeOption.AT_COOKING_COMPLETED;
            }

            if (option == ServerDeliveryBillPrintTimeOption.AT_DELIVERY_SEND)
            {
                return ApiDeliveryBillPrintTimeOption.AT_DELIVERY_SEND;
            }

            if (option == ServerDeliveryBillPrintTimeOption.AT_ORDER_PAYMENT)
            {
                return ApiDeliveryBillPrintTimeOption.AT_ORDER_PAYMENT;
            }

            // Any value not among the five ends here with a NotSupportedException whose message
            // includes the option, rather than falling back to a default.
            throw new NotSupportedException($"No mapping for {option}");
        }
    }
}
