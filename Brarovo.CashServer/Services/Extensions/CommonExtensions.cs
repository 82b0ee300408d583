/*
 * Sorts a non-null order into fast-food or table-service, the two being exact opposites.
 */
using System;
using Brarovo.CashServer.Services.Data.Orders;

namespace Brarovo.CashServer.Services.Extensions
{
	public static class CommonExtensions
	{
		public static bool IsFastFoodOrder(this ICommonOrder order)
		{
			if (order == null)
			{
				throw new ArgumentNullException("order");
			}
			// Any non-null owner terminal id marks fast food; a null one means table service.
			return order.OwnerTerminalId != null;
		}

		public static bool IsTableServiceOrder(this ICommonOrder order)
		{
			if (order == null)
			{
				throw new ArgumentNullException("order");
			}
			return !order.IsFastFoodOrder();
		}
	}
}
