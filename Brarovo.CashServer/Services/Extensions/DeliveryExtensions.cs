/*
 * Extension helpers for deliveries: when a delivery counts as sent, loading its customer through
 * the common entity service, and wrapping its courier for display.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services.Extensions
{
	public static class DeliveryExtensions
	{
		public static DateTime? SendTime(this IDelivery delivery)
		{
			if (delivery == null)
				throw new ArgumentNullException(nameof(delivery));

			// A send time is reported only after the status has moved past Unconfirmed, New and
			// Waiting; before that the result is null even if LastSendTime is set.
			return delivery.Status.NotIn(DeliveryStatus.Unconfirmed, DeliveryStatus.New, DeliveryStatus.Waiting) ? delivery.LastSendTime : null;
		}

		public static ICustomerEntity GetCustomer(this IDelivery delivery)
		{
			if (delivery == null)
				throw new ArgumentNullException(nameof(delivery));
			// Returns null without a lookup when no customer is attached; the lookup below uses
			// TryGet instead of Get.
			return !delivery.CustomerId.HasValue ? null : ServiceFactory.Instance.CommonEntities.Get<ICustomerEntity>(delivery.CustomerId.Value);
		}

		public static ICustomerEntity TryGetCustomer(this IDelivery delivery)
		{
			if (delivery == null)
				throw new ArgumentNullException(nameof(delivery));
			return !delivery.CustomerId.HasValue ? null : ServiceFactory.Instance.CommonEntities.TryGet<ICustomerEntity>(delivery.CustomerId.Value);
		}

		public static ICourier GetDeliveryCourier(this IDelivery delivery)
		{
			if (delivery == null)
				throw new ArgumentNullException(nameof(delivery));

			var responsibleWaiter = delivery.Courier;
			var externalCourierService = delivery.ExternalCourierServiceData;
			// An external courier service takes precedence over the assigned courier; with neither
			// set the result is null.
			if (externalCourierService != null)
				return new Courier(externalCourierService);
			if (responsibleWaiter != null)
				return new Courier(responsibleWaiter);
			return null;
		}
	}
}
