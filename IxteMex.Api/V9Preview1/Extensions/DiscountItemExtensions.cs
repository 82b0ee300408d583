/*
 * Reports whether a discount item is a simple discount whose ApplicableEntryIds is set; any other
 * item kind returns false, and null input throws.
 */
namespace IxteMex.Api.V9Preview1.Extensions
{
	using System;

	using Brarovo.CashServer.Services.Data.Discounts;

	internal static class DiscountItemExtensions
	{
		public static bool IsSelectivelyApplied(this IDiscountItem discountItem)
		{
			if (discountItem == null)
				throw new ArgumentNullException(nameof(discountItem));

			var simpleDiscountItem = discountItem as ISimpleDiscountItem;
			return simpleDiscountItem != null && simpleDiscountItem.ApplicableEntryIds != null;
		}
	}
}
