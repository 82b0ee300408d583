extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using IxteMexApiV4::IxteMex.Api.V4.Data.DataTransferObjects;

namespace IxteMex.Api.V4.Extensions
{
	internal static class DeliverySettingsExtensions
	{
		/// <summary>
		/// Builds one template per SMS event, covering ten events. No template is requested for the
		/// TO_COOKING_STARTED or status-free events beyond those listed here. A null argument
		/// throws.
		/// </summary>
		public static DeliverySmsNotificationSettings GetNotificationSettings(this IDeliverySettings deliverySettings)
		{
			if (deliverySettings == null)
				throw new ArgumentNullException(nameof(deliverySettings));

			// Whatever GetSmsTemplateForEvent returns is passed through unchanged, including for
			// events that have no configured template.
			return new DeliverySmsNotificationSettings
			{
				TemplateForSumChange = deliverySettings.GetSmsTemplateForEvent(DeliverySmsSendingEventType.ON_DELIVERY_SUM_CHANGED),
				TemplateForChangeToUnconfirmedStatus = deliverySettings.GetSmsTemplateForEvent(DeliverySmsSendingEventType.ON_DELIVERY_STATUS_SET_UNCONFIRMED),
				TemplateForChangeToNewStatus = deliverySettings.GetSmsTemplateForEvent(DeliverySmsSendingEventType.ON_DELIVERY_STATUS_SET_NEW),
				TemplateForChangeToCookingStartedStatus = deliverySettings.GetSmsTemplateForEvent(DeliverySmsSendingEventType.ON_DELIVERY_ITEMS_COOKING_STARTED),
				TemplateForChangeToCookingCompletedStatus = deliverySettings.GetSmsTemplateForEvent(DeliverySmsSendingEventType.ON_DELIVERY_ITEMS_COOKING_COMPLETED),
				TemplateForChangeToWaitingStatus = deliverySettings.GetSmsTemplateForEvent(DeliverySmsSendingEventType.ON_DELIVERY_STATUS_SET_WAITING),
				TemplateForChangeToOnWayStatus = deliverySettings.GetSmsTemplateForEvent(DeliverySmsSendingEventType.ON_DELIVERY_STATUS_SET_ON_WAY),
				TemplateForChangeToDeliveredStatus = deliverySettings.GetSmsTemplateForEvent(DeliverySmsSendingEventType.ON_DELIVERY_STATUS_SET_DELIVERED),
				TemplateForChangeToCancelledStatus = deliverySettings.GetSmsTemplateForEvent(DeliverySmsSendingEventType.ON_DELIVERY_STATUS_SET_CANCELLED),
				TemplateForChangeToClosedStatus = deliverySettings.GetSmsTemplateForEvent(DeliverySmsSendingEventType.ON_DELIVERY_STATUS_SET_CLOSED)
			};
		}
	}
}
