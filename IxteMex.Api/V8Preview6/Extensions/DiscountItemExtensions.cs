/*
 * Returns true only for simple discount items whose applicable entry id list is non-null. Other
 * items return false, and null input throws ArgumentNullException.
 */
using System;
using Brarovo.CashServer.Services.Data.Discounts;

namespace IxteMex.Api.V8Preview6.Extensions
{
	internal static class DiscountItemExtensions
	{
		public static bool IsSelectivelyApplied(this IDiscountItem discountItem)
		{
			if (discountItem == null)
			{
				throw new ArgumentNullException(nameof(discountItem));
			}

			return discountItem is ISimpleDiscountItem simpleDiscount && simpleDiscount.ApplicableEntryIds != null;
		}
	}
}
