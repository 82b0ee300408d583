/*
 * Translates delivery statuses between the cash server and the API in both directions. One
 * hand-written table maps server statuses to API statuses, and the reverse table is derived from
 * it, so a pair added to the forward table serves both conversions.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using System.Collections.Generic;
using System.Linq;
using CashServerDeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;
using ApiDeliveryStatus = IxteMexApiV5::IxteMex.Api.V5.Data.Brd.DeliveryStatus;


namespace IxteMex.Api.V5.Extensions
{
	internal static class DeliveryStatusExtensions
	{
		private static readonly Dictionary<CashServerDeliveryStatus, ApiDeliveryStatus> CashServerDeliveryStatusToApiDeliveryStatus = new Dictionary<CashServerDeliveryStatus, ApiDeliveryStatus>
		{
			{ CashServerDeliveryStatus.Unconfirmed, ApiDeliveryStatus.Unconfirmed },
			{ CashServerDeliveryStatus.New, ApiDeliveryStatus.New },
			{ CashServerDeliveryStatus.Waiting, ApiDeliveryStatus.Waiting },
			{ CashServerDeliveryStatus.OnWay, ApiDeliveryStatus.OnWay },
			{ CashServerDeliveryStatus.Delivered, ApiDeliveryStatus.Delivered },
			{ CashServerDeliveryStatus.Closed, ApiDeliveryStatus.Closed },
			{ CashServerDeliveryStatus.Cancelled, ApiDeliveryStatus.Cancelled }
		};

		/// <summary>
		/// Built by swapping keys and values. ToDictionary throws while the class initializes if
		/// two server statuses map to the same API status, so the forward table must stay
		/// one-to-one.
		/// </summary>
		private static readonly Dictionary<ApiDeliveryStatus, CashServerDeliveryStatus> ApiDeliveryStatusToCashServerDeliveryStatus =
			CashServerDeliveryStatusToApiDeliveryStatus.ToDictionary(kv => kv.Value, kv => kv.Key);

		public static ApiDeliveryStatus ToApiDeliveryStatus(this CashServerDeliveryStatus status) =>
			CashServerDeliveryStatusToApiDeliveryStatus[status];

		/// <summary>
		/// Like the forward conversion, this throws KeyNotFoundException for a status that is not
		/// in the table.
		/// </summary>
		public static CashServerDeliveryStatus ToCashServerDeliveryStatus(this ApiDeliveryStatus status) =>
			ApiDeliveryStatusToCashServerDeliveryStatus[status];
	}
}
