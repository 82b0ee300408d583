extern alias IxteMexApiV8;
using System.Collections.Generic;
using ApiOrderStatus = IxteMexApiV8::IxteMex.Api.Data.Orders.OrderStatus;
using ServerOrderStatus = Brarovo.CashServer.Services.Data.OrderStatus;

namespace IxteMex.Api.V8.Extensions
{
	internal static class OrderStatusExtensions
	{
		/// <summary>
		/// Several server states fold into one API state: Paid and VerificationRequired both read
		/// as Closed, and Payment reads as Bill, so this mapping cannot be reversed.
		/// </summary>
		private static readonly Dictionary<ServerOrderStatus, ApiOrderStatus> ServerOrderStatusToApiOrderStatus = new Dictionary<ServerOrderStatus, ApiOrderStatus>
		{
			{ServerOrderStatus.New, ApiOrderStatus.New},
			{ServerOrderStatus.Bill, ApiOrderStatus.Bill},
			{ServerOrderStatus.Paid, ApiOrderStatus.Closed},
			{ServerOrderStatus.Deleted, ApiOrderStatus.Deleted},
			{ServerOrderStatus.VerificationRequired, ApiOrderStatus.Closed},
			{ServerOrderStatus.Payment, ApiOrderStatus.Bill}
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
