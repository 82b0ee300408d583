/*
 * Collects the SMS text templates configured in delivery settings into one API
 * DeliverySmsNotificationTemplates object. Each template property is filled by asking the settings
 * for the template of a single delivery event. These events cover the sum change, the start and
 * end of cooking, and each status change from unconfirmed through closed.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using IxteMexApiV6::IxteMex.Api.Data.Brd;

namespace IxteMex.Api.V6.Extensions
{
    static class DeliverySettingsExtensions
    {
        public static DeliverySmsNotificationTemplates GetNotificationTemplates(this IDeliverySettings deliverySettings)
        {
            // A null settings object is rejected up front, since every property below calls into
            // it.
            if (deliverySettings == null)
            {
                throw new ArgumentNullException("deliverySettings");
            }

            // Each property takes exactly one DeliverySmsSendingEventType. The two cooking
            // properties use item cooking events, while the other status properties use the
            // matching status-set events.
            return new DeliverySmsNotificationTemplates
            {
                SumChange = deliverySettings.GetSmsTemplateForEvent(DeliverySmsSendingEventType.ON_DELIVERY_SUM_CHANGED),
                ChangeToUnconfirmedStatus =
                    deliverySettings.GetSmsTemplateForEvent(DeliverySmsSendingEventType.ON_DELIVERY_STATUS_SET_UNCONFIRMED),
                ChangeToNewStatus = deliverySettings.GetSmsTemplateForEvent(DeliverySmsSendingEventType.ON_DELIVERY_STATUS_SET_NEW),
                ChangeToCookingStartedStatus =
                    deliverySettings.GetSmsTemplateForEvent(DeliverySmsSendingEventType.ON_DELIVERY_ITEMS_COOKING_STARTED),
                ChangeToCookingCompletedStatus =
                    deliverySettings.GetSmsTemplateForEvent(DeliverySmsSendingEventType.ON_DELIVERY_ITEMS_COOKING_COMPLETED),
                ChangeToWaitingStatus = deliverySettings.GetSmsTemplateForEvent(DeliverySmsSendingEventType.ON_DELIVERY_STATUS_SET_WAITING),
                ChangeToOnWayStatus = deliverySettings.GetSmsTemplateForEvent(DeliverySmsSendingEventType.ON_DELIVERY_STATUS_SET_ON_WAY),
                ChangeToDeliveredStatus =
                    deliverySettings.GetSmsTemplateForEvent(DeliverySmsSendingEventType.ON_DELIVERY_STATUS_SET_DELIVERED),
                ChangeToCancelledStatus =
                    deliverySettings.GetSmsTemplateForEvent(DeliverySmsSendingEventType.ON_DELIVERY_STATUS_SET_CANCELLED),
                ChangeToClosedStatus =
                    deliverySettings.GetSmsTemplateForEvent(DeliverySmsSendingEventType.ON_DELIVERY_STATUS_SET_CLOSED)
            };
        }
    }
}
