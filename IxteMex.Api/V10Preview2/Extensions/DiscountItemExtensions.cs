/*
 * Decides whether a discount applies only to selected order entries, by checking its runtime type
 * and its entry list.
 */
extern alias IxteMexApiV10;
using System;
using Brarovo.CashServer.Services.Data.Discounts;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
	internal static class DiscountItemExtensions
	{
		/// <exception cref="ArgumentNullException"><paramref name="discountItem"/> is <see langword="null" />.</exception>
		public static bool IsSelectivelyApplied(this IDiscountItem discountItem)
		{
			if (discountItem == null)
			{
				throw new ArgumentNullException(nameof(discountItem));
			}

			// Only simple discount items are checked for ApplicableEntryIds, so any other kind of
			// item returns false. A list that is present but empty still returns true.
			var simpleDiscountItem = discountItem as ISimpleDiscountItem;
			return simpleDiscountItem != null && simpleDiscountItem.ApplicableEntryIds != null;
		}
	}
}
