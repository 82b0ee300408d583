extern alias IxteMexApiV10Preview1;
using System;

using Brarovo.CashServer.Services.Data.Discounts;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	/// <summary>
	/// Содержит методы расширения для <see cref="IDiscountItem"/>
	/// </summary>
	internal static class DiscountItemExtensions
	{
		/// <summary>
		/// Возвращает значение, обозначающее, применяется ли селективно скидка
		/// </summary>
		/// <param name="discountItem">Элемент скидки</param>
		public static bool IsSelectivelyApplied(this IDiscountItem discountItem)
		{
			// Null is rejected before the type test, because the as-cast would quietly turn null
			// into false.
			if (discountItem == null)
				throw new ArgumentNullException("discountItem");

		    // Only simple discount items can be selective; any other IDiscountItem implementation
		    // yields false.
		    var simpleItem = discountItem as ISimpleDiscountItem;
            // A non-null ApplicableEntryIds marks the item as selective even when the collection
            // is empty.
            return simpleItem != null &&
				   simpleItem.ApplicableEntryIds != null;
		}
	}
}
