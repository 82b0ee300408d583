/*
 * Converts a cash server order status to the API order status through a lookup table.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using System.Collections.Generic;
using CashServerOrderStatus = Brarovo.CashServer.Services.Data.OrderStatus;
using ApiOrderStatus = IxteMexApiV5::IxteMex.Api.V5.Data.Orders.OrderStatus;


namespace IxteMex.Api.V5.Extensions
{
	internal static class OrderStatusExtensions
	{
		/// <summary>
		/// Six server statuses fold into four API ones. ORDINARY becomes Opened, DESELECTED joins
		/// WRITTENOFF as WrittenOff, and CLOSED_NO_ITEMS joins CLOSED as Closed, so this mapping
		/// cannot be inverted.
		/// </summary>
		private static readonly Dictionary<CashServerOrderStatus, ApiOrderStatus> ServerOrderStatusToApiOrderStatus = new Dictionary<CashServerOrderStatus, ApiOrderStatus>
			{
				{ CashServerOrderStatus.ORDINARY, ApiOrderStatus.Opened },
				{ CashServerOrderStatus.CLOSED, ApiOrderStatus.Closed },
				{ CashServerOrderStatus.WRITTENOFF, ApiOrderStatus.WrittenOff },
				{ CashServerOrderStatus.PROCESSING, ApiOrderStatus.Processing },
				{ CashServerOrderStatus.DESELECTED , ApiOrderStatus.WrittenOff },
				{ CashServerOrderStatus.CLOSED_NO_ITEMS, ApiOrderStatus.Closed }
			};

		/// <summary>
		/// A status that is not in the table throws KeyNotFoundException.
		/// </summary>
		public static ApiOrderStatus ToApiOrderStatus(this CashServerOrderStatus status) => ServerOrderStatusToApiOrderStatus[status];
	}
}
