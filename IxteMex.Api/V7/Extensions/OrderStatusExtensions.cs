extern alias IxteMexApiV7;
using System.Collections.Generic;

using ApiOrderStatus = IxteMexApiV7::IxteMex.Api.Data.Orders.OrderStatus;
using CashServerOrderStatus = Brarovo.CashServer.Services.Data.OrderStatus;

namespace IxteMex.Api.V7.Extensions
{
	internal static class OrderStatusExtensions
	{
		/// <summary>
		/// The mapping is many-to-one: BILL and CLOSING both become PAYMENT_1, and Cancelled
		/// becomes CLOSED, so API status cannot be converted back.
		/// </summary>
		private static readonly Dictionary<CashServerOrderStatus, ApiOrderStatus> ServerOrderStatusToApiOrderStatus =
			new Dictionary<CashServerOrderStatus, ApiOrderStatus>
			{
				{ CashServerOrderStatus.NEW, ApiOrderStatus.NEW },
				{ CashServerOrderStatus.BILL, ApiOrderStatus.PAYMENT_1 },
				{ CashServerOrderStatus.CLOSED, ApiOrderStatus.CLOSED },
				{ CashServerOrderStatus.DELETED, ApiOrderStatus.DELETED },
				{ CashServerOrderStatus.Cancelled, ApiOrderStatus.CLOSED },
				{ CashServerOrderStatus.CLOSING, ApiOrderStatus.PAYMENT_1 }
			};

		public static ApiOrderStatus ToApiOrderStatus(this CashServerOrderStatus status)
		{
			return ServerOrderStatusToApiOrderStatus[status];
		}
	}
}
