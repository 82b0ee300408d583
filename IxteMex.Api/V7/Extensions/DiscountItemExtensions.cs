extern alias IxteMexApiV7;
using System;
using Brarovo.CashServer.Services.Data.Discounts;

namespace IxteMex.Api.V7.Extensions
{
	/// <summary>
	/// Расширения для типа <see cref="IDiscountItem"/>.
	/// </summary>
	internal static class DiscountItemExtensions
	{
		/// <summary>
		/// Возвращает <see langword="true"/>, если скидка выборочная.
		/// </summary>
		/// <param name="discountItem">Скидка.</param>
		public static bool IsSelectivelyApplied(this IDiscountItem discountItem)
		{
			if (discountItem == null)
				throw new ArgumentNullException(nameof(discountItem));

			// Only simple discounts can be selective: any other discount kind, or a simple one
			// with null ApplicableEntryIds, counts as applying to the whole order.
			var applyToSomePositions = (discountItem as ISimpleDiscountItem)?.ApplicableEntryIds != null;

			return applyToSomePositions;
		}
	}
}
