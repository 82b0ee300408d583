/*
 * Splits a non-negative int into decimal digits, most significant first, zero-padded on the left.
 */
using System;
using System.Collections.Generic;

namespace IxteMex.Common.Core
{
	public static class Int32Extensions
	{
		public static List<int> GetDigits(this int value, int minDigitsCount = 0)
		{
			if (value < 0)
				throw new ArgumentOutOfRangeException(nameof(value));

			if (minDigitsCount < 0)
				throw new ArgumentOutOfRangeException(nameof(minDigitsCount));

			var digits = new List<int>();
			while (value > 0)
			{
				digits.Add(value % 10);
				value /= 10;
			}

			// Example: 42 with a minimum of 4 collects [2,4], pads to [2,4,0,0], then reverses to
			// [0,0,4,2]; 0 with a minimum of 0 gives an empty list.
			while (digits.Count < minDigitsCount)
				digits.Add(0);

			digits.Reverse();
			return digits;
		}
	}
}
