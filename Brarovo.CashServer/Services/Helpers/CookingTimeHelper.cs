/*
 * Returns the cooking time for a product, peak or normal. It uses the product's own cooking time
 * standard, or falls back to its cooking place type's standard when the product has none.
 */
using System;

namespace Brarovo.CashServer.Services.Helpers
{
	public static class CookingTimeHelper
	{
		public static TimeSpan GetCookingRequiredTime(bool isTimePeak, Data.IProduct product, Data.ICookingPlaceType cookingPlaceType)
		{
			if (product == null) throw new ArgumentNullException(nameof(product));
			if (cookingPlaceType == null) throw new ArgumentNullException(nameof(cookingPlaceType));
			var cookingTimeStandard = product.CookingTime ?? cookingPlaceType.CookingTime;
			return isTimePeak ? cookingTimeStandard.Peak : cookingTimeStandard.Normal;
		}
	}
}
