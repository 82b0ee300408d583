extern alias IxteMexApiV8;
using System.Collections.Generic;
using ApiOrderStatus = IxteMexApiV8::IxteMex.Api.Data.Orders.OrderStatus;
using ServerOrderStatus = Brarovo.CashServer.Services.Data.OrderStatus;

namespace IxteMex.Api.V8.Extensions
{
	internal static class OrderStatusExtensions
	{
		/// <summary>
		/// Several server states fold into one API state: CLOSED and Problem both read
		/// as Closed, and CLOSING reads as Bill, so this mapping cannot be reversed.
		/// </summary>
		private static readonly Dictionary<ServerOrderStatus, ApiOrderStatus> ServerOrderStatusToApiOrderStatus = new Dictionary<ServerOrderStatus, ApiOrderStatus>
		{
			{ServerOrderStatus.NEW, ApiOrderStatus.New},
			{ServerOrderStatus.BILL, ApiOrderStatus.Bill},
			{ServerOrderStatus.CLOSED, ApiOrderStatus.Closed},
			{ServerOrderStatus.DELETED, ApiOrderStatus.Deleted},
			{ServerOrderStatus.Problem, ApiOrderStatus.Closed},
			{ServerOrderStatus.CLOSING, ApiOrderStatus.Bill}
		};

		/// <summary>
		/// get an apiOrderStatus from a serverOrderStatus
		/// </summary>
		public static ApiOrderStatus ToApiOrderStatus(this ServerOrderStatus status)
		{
			// Throws KeyNotFoundException for a server status not listed above.
			return ServerOrderStatusToApiOrderStatus[status];
		}
	}
}
