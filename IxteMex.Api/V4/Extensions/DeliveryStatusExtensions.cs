extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using System.Collections.Generic;
using CashServerDeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;
using ApiDeliveryStatus = IxteMexApiV4::IxteMex.Api.V4.Data.Brd.DeliveryStatus;

namespace IxteMex.Api.V4.Extensions
{
	/// <summary>
	/// The server's delivery status as V4's, as V5's converter does it (V4's Projector calls it).
	/// </summary>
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
		/// Any other server status throws KeyNotFoundException.
		/// </summary>
		public static ApiDeliveryStatus ToApiDeliveryStatus(this CashServerDeliveryStatus status) =>
			CashServerDeliveryStatusToApiDeliveryStatus[status];
	}
}
