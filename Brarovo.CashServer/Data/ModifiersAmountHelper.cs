/*
 * Clamps modifier amounts into valid ranges. A minimum is kept within the global bounds, and a
 * maximum between a given minimum and the upper bound. A default is kept between a given minimum
 * and maximum, and a free-of-charge amount between zero and a given maximum. Each public method
 * first checks that the bounds it receives lie inside the global range, and the default method
 * also checks that the maximum is not below the minimum. Any failed check throws
 * ArgumentOutOfRangeException, so the shared clamp always gets a lower bound that is not above the
 * upper one.
 */
namespace Brarovo.CashServer.Data
{
	using System;

	// Данные ограничения взяты из логики фронта при добавлении блюд в заказ. Количество модификаторов ограниченно пределами [0:99].
	internal static class ModifiersAmountHelper
	{
		private const int MinimumAmount = 0;
		private const int MaximumAmount = 99;

		internal static int CoerceMinimumAmount(int value)
		{
			return CoerceAmount(value, MinimumAmount, MaximumAmount);
		}

		internal static int CoerceMaximumAmount(int value, int minimumAmount)
		{
			if(minimumAmount < MinimumAmount || minimumAmount > MaximumAmount)
				throw new ArgumentOutOfRangeException("minimumAmount", minimumAmount, 
				                                      String.Format("minimumAmount must be greater or equal to {0} and less or equal to {1}", MinimumAmount, MaximumAmount));
			// For example, a value of 3 with minimumAmount 5 gives 5, and a value of 150 gives 99.
			return CoerceAmount(value, minimumAmount, MaximumAmount);
		}

		internal static int CoerceDefaultAmount(int value, int minimumAmount, int maximumAmount)
		{
			if(minimumAmount < MinimumAmount || minimumAmount > MaximumAmount)
				throw new ArgumentOutOfRangeException("minimumAmount", minimumAmount,
				                                      String.Format("minimumAmount must be greater or equal to {0} and less or equal to {1}", MinimumAmount, MaximumAmount));
			
			if(maximumAmount < MinimumAmount || maximumAmount > MaximumAmount)
				throw new ArgumentOutOfRangeException("maximumAmount", maximumAmount,
				                                      String.Format("maximumAmount must be greater or equal to {0} and less or equal to {1}", MinimumAmount, MaximumAmount));
			
			if(maximumAmount < minimumAmount)
				throw new ArgumentOutOfRangeException("maximumAmount", maximumAmount, 
				                                      String.Format("maximumAmount must be equal or greater than minimumAmount {0}", minimumAmount));
				
			return CoerceAmount(value, minimumAmount, maximumAmount);
		}

		internal static int CoerceFreeOfChargeAmount(int value, int maximumAmount)
		{
			if(maximumAmount < MinimumAmount || maximumAmount > MaximumAmount)
				throw new ArgumentOutOfRangeException("maximumAmount", maximumAmount,
				                                      String.Format("maximumAmount must be greater or equal to {0} and less or equal to {1}", MinimumAmount, MaximumAmount));

			return CoerceAmount(value, MinimumAmount, maximumAmount);
		}

		private static int CoerceAmount(int value, int minimumAmount, int maximumAmount)
		{
			// Out-of-range values are replaced by the nearer bound rather than rejected: with
			// bounds 0 and 99, -5 gives 0 and 120 gives 99.
			return value >= minimumAmount ? value <= maximumAmount ? value : maximumAmount : minimumAmount;
		}
	}
}
