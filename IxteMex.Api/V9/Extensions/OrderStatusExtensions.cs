/*
 * Maps server order statuses to API order statuses through a fixed table with six entries. Server
 * statuses that have no API counterpart are folded into a neighbouring one.
 */
extern alias IxteMexApiV9;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Api.V9.Extensions
{
	/// <summary>
	/// Расширения статусов заказа.
	/// </summary>
	internal static class OrderStatusExtensions
	{
		/// <summary>
		/// Problem is reported as Closed and CLOSING as Bill, so the API cannot tell those apart
		/// from the plain states.
		/// </summary>
		private static readonly Dictionary<OrderStatus, IxteMexApiV9::IxteMex.Api.Data.Orders.OrderStatus> ServerOrderStatusToApiOrderStatus = new Dictionary<OrderStatus, IxteMexApiV9::IxteMex.Api.Data.Orders.OrderStatus>
			{
				{ OrderStatus.NEW, IxteMexApiV9::IxteMex.Api.Data.Orders.OrderStatus.New },
				{ OrderStatus.BILL, IxteMexApiV9::IxteMex.Api.Data.Orders.OrderStatus.Bill },
				{ OrderStatus.CLOSED, IxteMexApiV9::IxteMex.Api.Data.Orders.OrderStatus.Closed },
				{ OrderStatus.DELETED, IxteMexApiV9::IxteMex.Api.Data.Orders.OrderStatus.Deleted },
				{ OrderStatus.Problem, IxteMexApiV9::IxteMex.Api.Data.Orders.OrderStatus.Closed },
				{ OrderStatus.CLOSING, IxteMexApiV9::IxteMex.Api.Data.Orders.OrderStatus.Bill },
			};

		/// <summary>
		/// Конвертирует тип заказа <see cref="OrderStatus"/> в <see cref="Data.Orders.OrderStatus"/>.
		/// </summary>
		/// <returns>Тип заказа в новом интерфейсе.</returns>
		public static IxteMexApiV9::IxteMex.Api.Data.Orders.OrderStatus ToApiOrderStatus(this OrderStatus status)
		{
			// A status missing from the table throws KeyNotFoundException here.
			return ServerOrderStatusToApiOrderStatus[status];
		}
	}
}
