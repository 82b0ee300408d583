using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;

namespace IxteMex.Api.Extensions
{
	internal static class BaseOrderExtensions
	{
		// IEnumerable<T> указан явно потому что, чтобы явно показать что можно использовать родное OfType<>
		public static IEnumerable<IRootOrderItem> GetLegacyItems(this IBaseOrder order)
		{
			// Only product items and time-pay service items are kept; every other item type is
			// skipped.
			return order.Items.Where(
				item => item is IProductOrderItem
				|| item is ITimePayServiceOrderItem);
		}

		// IEnumerable<T> указан явно потому что, чтобы явно показать что можно использовать родное OfType<>
		public static IEnumerable<IRootOrderItemBuilder> GetLegacyItems(this IBaseOrderBuilder order)
		{
			// Builder counterpart of the method above, with the same filter applied to builder
			// item types.
			return order.Items.Where(
				item => item is IProductOrderItemBuilder
				|| item is ITimePayServiceOrderItemBuilder);
		}
	}
}
