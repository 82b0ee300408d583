extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using IxteMexApiV5::IxteMex.Api.V5.Data.DataTransferObjects;

namespace IxteMex.Api.V5.Extensions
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
				TemplateForSumChange = deliverySettings.GetSmsTemplateForEvent(DeliverySmsSendingEventType.SUM_CHANGE),
				TemplateForChangeToUnconfirmedStatus = deliverySettings.GetSmsTemplateForEvent(DeliverySmsSendingEventType.TO_UNCONFIRMED_STATUS),
				TemplateForChangeToNewStatus = deliverySettings.GetSmsTemplateForEvent(DeliverySmsSendingEventType.TO_NEW_STATUS),
				TemplateForChangeToCookingStartedStatus = deliverySettings.GetSmsTemplateForEvent(DeliverySmsSendingEventType.TO_COOKING_STARTED_STATUS),
				TemplateForChangeToCookingCompletedStatus = deliverySettings.GetSmsTemplateForEvent(DeliverySmsSendingEventType.TO_COOKING_COMPLETED_STATUS),
				TemplateForChangeToWaitingStatus = deliverySettings.GetSmsTemplateForEvent(DeliverySmsSendingEventType.TO_WAITING_STATUS),
				TemplateForChangeToOnWayStatus = deliverySettings.GetSmsTemplateForEvent(DeliverySmsSendingEventType.TO_ON_WAY_STATUS),
				TemplateForChangeToDeliveredStatus = deliverySettings.GetSmsTemplateForEvent(DeliverySmsSendingEventType.TO_DELIVERED_STATUS),
				TemplateForChangeToCancelledStatus = deliverySettings.GetSmsTemplateForEvent(DeliverySmsSendingEventType.TO_CANCELLED_STATUS),
				TemplateForChangeToClosedStatus = deliverySettings.GetSmsTemplateForEvent(DeliverySmsSendingEventType.TO_CLOSED_STATUS)
			};
		}
	}
}
