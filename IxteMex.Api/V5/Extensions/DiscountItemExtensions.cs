extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using System;
using Brarovo.CashServer.Services.Data.Discounts;

namespace IxteMex.Api.V5.Extensions
{
	/// <summary>
	/// Экстеншены для DiscountItem
	/// </summary>
	static class DiscountItemExtensions
	{
		/// <summary>
		/// Проверяет, распространяется ли данная скидка заказа выборочно
		/// </summary>
		public static bool IsSelectivelyApplied(this IDiscountItem discountItem)
		{
			if (discountItem == null)
			{
				throw new ArgumentNullException("discountItem");
			}

			var simpleDiscountItem = discountItem as ISimpleDiscountItem;
			// A discount is selective only when it is a simple discount with a non-null entry
			// list. An empty list still counts as selective.
			return simpleDiscountItem != null && simpleDiscountItem.ApplicableEntryIds != null;
		}
	}
}
