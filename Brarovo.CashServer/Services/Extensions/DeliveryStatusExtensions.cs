/*
 * Maps between the server's delivery status objects and the model enum in both directions and
 * supplies localized names for the model values. Each of the seven statuses has a pair on both
 * sides; any unmatched value throws ArgumentOutOfRangeException.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using IxteMex.Localization.Resources;

namespace Brarovo.CashServer.Services.Extensions
{
	public static class DeliveryStatusExtensions
	{
		public static DeliveryStatus ToModelStatus(this Brarovo.Data.DeliveryStatus serverStatus)
		{
			// The server status is a reference value with an Id, so it is null-checked and then
			// compared with == against each known status.
			if (serverStatus == null)
				throw new ArgumentNullException(nameof(serverStatus));

			if (serverStatus == Brarovo.Data.DeliveryStatus.UNCONFIRMED)
				return DeliveryStatus.Unconfirmed;
			if (serverStatus == Brarovo.Data.DeliveryStatus.NEW)
				return DeliveryStatus.New;
			if (serverStatus == Brarovo.Data.DeliveryStatus.WAITING)
				return DeliveryStatus.Waiting;
			if (serverStatus == Brarovo.Data.DeliveryStatus.ON_WAY)
				return DeliveryStatus.OnWay;
			if (serverStatus == Brarovo.Data.DeliveryStatus.DELIVERED)
				return DeliveryStatus.Delivered;
			if (serverStatus == Brarovo.Data.DeliveryStatus.CLOSED)
				return DeliveryStatus.Closed;
			if (serverStatus == Brarovo.Data.DeliveryStatus.CANCELLED)
				return DeliveryStatus.Cancelled;

			// The Id of the unmatched status is included in the message.
			throw new ArgumentOutOfRangeException(nameof(serverStatus), "Actual status id = " + serverStatus.Id);
		}

		public static Brarovo.Data.DeliveryStatus ToServerStatus(this DeliveryStatus modelStatus)
		{
			// Enum values outside the seven named cases, such as casts from other integers, fall
			// through to the exception.
			switch (modelStatus)
			{
				case DeliveryStatus.Unconfirmed:
					return Brarovo.Data.DeliveryStatus.UNCONFIRMED;
				case DeliveryStatus.New:
					return Brarovo.Data.DeliveryStatus.NEW;
				case DeliveryStatus.Waiting:
					return Brarovo.Data.DeliveryStatus.WAITING;
				case DeliveryStatus.OnWay:
					return Brarovo.Data.DeliveryStatus.ON_WAY;
				case DeliveryStatus.Delivered:
					return Brarovo.Data.DeliveryStatus.DELIVERED;
				case DeliveryStatus.Closed:
					return Brarovo.Data.DeliveryStatus.CLOSED;
				case DeliveryStatus.Cancelled:
					return Brarovo.Data.DeliveryStatus.CANCELLED;
			}
			throw new ArgumentOutOfRangeException(nameof(modelStatus), "Actual status " + modelStatus);
		}

		/// <summary>
		/// Picks the localized display text for each status.
		/// </summary>
		public static string ConvertToString(this DeliveryStatus modelStatus)
		{
			switch (modelStatus)
			{
				case DeliveryStatus.Unconfirmed:
					return BrdLocalResources.DeliveryStatusUnconfirmed;
				case DeliveryStatus.New:
					return BrdLocalResources.DeliveryStatusNew;
				case DeliveryStatus.Waiting:
					return BrdLocalResources.DeliveryStatusWaiting;
				case DeliveryStatus.OnWay:
					return BrdLocalResources.DeliveryStatusOnWay;
				case DeliveryStatus.Delivered:
					return BrdLocalResources.DeliveryStatusDelivered;
				case DeliveryStatus.Closed:
					return BrdLocalResources.DeliveryStatusClosed;
				case DeliveryStatus.Cancelled:
					return BrdLocalResources.DeliveryStatusCancelled;
			}
			throw new ArgumentOutOfRangeException(nameof(modelStatus), "Actual status " + modelStatus);
		}

        /// <summary>
        /// True for the three statuses that mark the end of delivery work.
        /// </summary>
        public static bool IsDeliveredClosedOrCancelled(this DeliveryStatus status)
        {
			return status.In(DeliveryStatus.Delivered, DeliveryStatus.Closed, DeliveryStatus.Cancelled);
        }
    }
}
