/*
 * Converts delivery statuses in both directions between the cash server and the API. The forward
 * table lists seven pairs by hand, and the reverse table is built from it by swapping keys and
 * values, so both directions always agree.
 */
extern alias IxteMexApiV7;
using Brarovo.CashServer.Services.Data;
using IxteMexApiV7::IxteMex.Api.Data.Brd;
using System.Collections.Generic;
using System.Linq;
using BrdDeliveryStatus = IxteMexApiV7::IxteMex.Api.Data.Brd.DeliveryStatus;
using CashServerDeliverStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;

namespace IxteMex.Api.V7.Extensions
{
	internal static class DeliveryStatusExtensions
	{
		private static readonly Dictionary<CashServerDeliverStatus, BrdDeliveryStatus> CashServerDeliveryStatusToApiDeliveryStatus = new Dictionary<CashServerDeliverStatus, BrdDeliveryStatus>
		{
			{
				CashServerDeliverStatus.New,
				BrdDeliveryStatus.NEW
			},
			{
				CashServerDeliverStatus.CookingStarted,
				BrdDeliveryStatus.COOKING
			},
			{
				CashServerDeliverStatus.Waiting,
				BrdDeliveryStatus.WAITING
			},
			{
				CashServerDeliverStatus.OnWay,
				BrdDeliveryStatus.ON_WAY
			},
			{
				CashServerDeliverStatus.Delivered,
				BrdDeliveryStatus.DELIVERED
			},
			{
				CashServerDeliverStatus.Closed,
				BrdDeliveryStatus.CLOSED
			},
			{
				CashServerDeliverStatus.Cancelled,
				BrdDeliveryStatus.CANCELLED
			}
		};

		/// <summary>
		/// Static field initializers run in textual order, so this field must stay after the
		/// forward table, or it would read null. ToDictionary throws on duplicate keys, so every
		/// API status in the forward table must be distinct, or the class fails to initialize on
		/// first use.
		/// </summary>
		private static readonly Dictionary<BrdDeliveryStatus, CashServerDeliverStatus> ApiDeliveryStatusToCashServerDeliveryStatus = CashServerDeliveryStatusToApiDeliveryStatus.ToDictionary((KeyValuePair<CashServerDeliverStatus, BrdDeliveryStatus> kv) => kv.Value, (KeyValuePair<CashServerDeliverStatus, BrdDeliveryStatus> kv) => kv.Key);

		public static BrdDeliveryStatus ToApiDeliveryStatus(this CashServerDeliverStatus status)
		{
			// A status missing from the table throws KeyNotFoundException.
			return CashServerDeliveryStatusToApiDeliveryStatus[status];
		}

		public static CashServerDeliverStatus ToCashServerDeliveryStatus(this BrdDeliveryStatus status)
		{
			// Only the seven API statuses in the table convert back, and any other value throws
			// KeyNotFoundException.
			return ApiDeliveryStatusToCashServerDeliveryStatus[status];
		}
	}
}
