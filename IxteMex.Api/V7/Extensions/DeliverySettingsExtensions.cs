/*
 * Turns cash-server delivery settings into API values. SMS templates are gathered per event into
 * one API object. Payment-time and bill-print-time options are mapped to their API enums, and
 * every method checks its argument for null first.
 */
extern alias IxteMexApiV7;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using System;

namespace IxteMex.Api.V7.Extensions
{
	internal static class DeliverySettingsExtensions
	{
		/// <summary>
		/// Fills one template per SMS event; the unconfirmed-status template comes from the
		/// ON_DELIVERY_STATUS_SET_UNCONFIRMED event.
		/// </summary>
		public static IxteMexApiV7::IxteMex.Api.Data.Brd.DeliverySmsNotificationTemplates GetNotificationTemplates(this IDeliverySettings deliverySettings)
		{
			if (deliverySettings == null)
			{
				throw new ArgumentNullException("deliverySettings");
			}
			// A new templates object is built on each call, so callers may change it without
			// affecting other results.
			IxteMexApiV7::IxteMex.Api.Data.Brd.DeliverySmsNotificationTemplates deliverySmsNotificationTemplates = new IxteMexApiV7::IxteMex.Api.Data.Brd.DeliverySmsNotificationTemplates();
			// Each property is filled by GetSmsTemplateForEvent, and that method alone decides
			// what an event without a configured template yields.
			deliverySmsNotificationTemplates.SumChange = deliverySettings.GetSmsTemplateForEvent(DeliverySmsSendingEventType.ON_DELIVERY_SUM_CHANGED);
			deliverySmsNotificationTemplates.ChangeToUnconfirmedStatus = deliverySettings.GetSmsTemplateForEvent(DeliverySmsSendingEventType.ON_DELIVERY_STATUS_SET_UNCONFIRMED);
			deliverySmsNotificationTemplates.ChangeToNewStatus = deliverySettings.GetSmsTemplateForEvent(DeliverySmsSendingEventType.ON_DELIVERY_STATUS_SET_NEW);
			deliverySmsNotificationTemplates.ChangeToCookingStartedStatus = deliverySettings.GetSmsTemplateForEvent(DeliverySmsSendingEventType.ON_DELIVERY_ITEMS_COOKING_STARTED);
			deliverySmsNotificationTemplates.ChangeToCookingCompletedStatus = deliverySettings.GetSmsTemplateForEvent(DeliverySmsSendingEventType.ON_DELIVERY_ITEMS_COOKING_COMPLETED);
			deliverySmsNotificationTemplates.ChangeToWaitingStatus = deliverySettings.GetSmsTemplateForEvent(DeliverySmsSendingEventType.ON_DELIVERY_STATUS_SET_WAITING);
			deliverySmsNotificationTemplates.ChangeToOnWayStatus = deliverySettings.GetSmsTemplateForEvent(DeliverySmsSendingEventType.ON_DELIVERY_STATUS_SET_ON_WAY);
			deliverySmsNotificationTemplates.ChangeToDeliveredStatus = deliverySettings.GetSmsTemplateForEvent(DeliverySmsSendingEventType.ON_DELIVERY_STATUS_SET_DELIVERED);
			deliverySmsNotificationTemplates.ChangeToCancelledStatus = deliverySettings.GetSmsTemplateForEvent(DeliverySmsSendingEventType.ON_DELIVERY_STATUS_SET_CANCELLED);
			deliverySmsNotificationTemplates.ChangeToClosedStatus = deliverySettings.GetSmsTemplateForEvent(DeliverySmsSendingEventType.ON_DELIVERY_STATUS_SET_CLOSED);
			return deliverySmsNotificationTemplates;
		}

		public static IxteMexApiV7::IxteMex.Api.Data.Brd.DeliveryPaymentTimeOption ToApi(this Brarovo.Data.DeliveryPaymentTimeOption option)
		{
			if (option == null)
			{
				throw new ArgumentNullException("option");
			}
			// Only AT_DELIVERY_SEND maps to itself, and every other option, including any not
			// named here, falls through to AT_DELIVERY, so this method never throws for an unknown
			// value.
			if (option != Brarovo.Data.DeliveryPaymentTimeOption.AT_DELIVERY_SEND)
			{
				return IxteMexApiV7::IxteMex.Api.Data.Brd.DeliveryPaymentTimeOption.AT_DELIVERY;
			}
			return IxteMexApiV7::IxteMex.Api.Data.Brd.DeliveryPaymentTimeOption.AT_DELIVERY_SEND;
		}

		public static IxteMexApiV7::IxteMex.Api.Data.Brd.DeliveryBillPrintTimeOption ToApi(this Brarovo.Data.DeliveryBillPrintTimeOption option)
		{
			if (option == null)
			{
				throw new ArgumentNullException("option");
			}
			// The five known bill-print options map one-to-one by name and are tested in sequence.
			if (option == Brarovo.Data.DeliveryBillPrintTimeOption.MANUALLY)
			{
				return IxteMexApiV7::IxteMex.Api.Data.Brd.DeliveryBillPrintTimeOption.MANUALLY;
			}
			if (option == Brarovo.Data.DeliveryBillPrintTimeOption.AT_COOKING_STARTED)
			{
				return IxteMexApiV7::IxteMex.Api.Data.Brd.DeliveryBillPrintTimeOption.AT_COOKING_STARTED;
			}
			if (option == Brarovo.Data.DeliveryBillPrintTimeOption.AT_COOKING_COMPLETED)
			{
				return IxteMexApiV7::IxteMex.Api.Data.Brd.DeliveryBillPrintTimeOption.AT_COOKING_COMPLETED;
			}
			if (option == Brarovo.Data.DeliveryBillPrintTimeOption.AT_DELIVERY_SEND)
			{
				return IxteMexApiV7::IxteMex.Api.Data.Brd.DeliveryBillPrintTimeOption.AT_DELIVERY_SEND;
			}
			if (option == Brarovo.Data.DeliveryBillPrintTimeOption.AT_ORDER_PAYMENT)
			{
				return IxteMexApiV7::IxteMex.Api.Data.Brd.DeliveryBillPrintTimeOption.AT_ORDER_PAYMENT;
			}
			// Unlike the payment-time mapping, an unlisted bill-print option throws
			// NotSupportedException, and the message includes the value.
			throw new NotSupportedException($"No mapping for {option}");
		}
	}
}
