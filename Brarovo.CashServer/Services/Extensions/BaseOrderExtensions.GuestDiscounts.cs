using System;
using System.Linq;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;

namespace Brarovo.CashServer.Services.Extensions
{
	public static partial class BaseOrderExtensions
	{
		/// <summary>
		/// True when a discount of the order applies to a guest who has no prepayment, that is,
		/// when <see cref="ClearGuestDiscountsIfNeed"/> would change the order.
		/// </summary>
		/// <param name="order"> Заказ. </param>
		public static bool NeedClearGuestDiscounts(this IBaseOrder order)
		{
			if(order == null)
				throw new ArgumentNullException(nameof(order));

			var guestIds = order.GetGuestIdsWithoutPrepays();
			return order.Discounts.Items
				.OfType<ISimpleDiscountItem>()
				.Any(d => d.ApplicableGuestIds != null && d.ApplicableGuestIds.Keys.Any(guestIds.Contains));
		}
	}
}
