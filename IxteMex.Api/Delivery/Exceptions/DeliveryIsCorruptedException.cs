/*
 * Exception for a delivery whose data is corrupted; it passes the delivery id and message to the
 * base and can wrap an inner exception.
 */
using System;
using IxteMex.Api.Exceptions;

namespace IxteMex.Api.Delivery.Exceptions
{
    internal sealed class DeliveryIsCorruptedException : EntityUsingException
	{
		public DeliveryIsCorruptedException(Guid deliveryId, string message) : base(deliveryId, message)
		{
		}

		public DeliveryIsCorruptedException(Guid deliveryId, string message, Exception innerException) : base(deliveryId, message, innerException)
		{
		}
	}
}
