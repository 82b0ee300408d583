/*
 * Provides a shared string comparer for fast codes. It orders codes with more leading zeros first
 * and otherwise orders by length before value, with null and then empty codes sorted last. The
 * comparer instance is created lazily on first access and reused after that.
 */
using System;
using System.Collections.Generic;


namespace IxteMex.Model.Kitchen.Helpers
{
    public static class KitchenModelHelper
	{
        public static IComparer<string> FastCodeComparer => FastCodeComparerLazy.Value;
        
        private static readonly Lazy<CustomFastCodeComparer> FastCodeComparerLazy = new Lazy<CustomFastCodeComparer>(() => new CustomFastCodeComparer());

	    private sealed class CustomFastCodeComparer : IComparer<string>
	    {
	        public int Compare(string x, string y)
	        {
	            if (x == null && y == null)
	            {
	                return 0;
	            }

	            if (x == null)
	            {
	                return 1;
	            }

	            if (y == null)
	            {
	                return -1;
	            }

	            if (x == String.Empty && y == String.Empty)
	            {
	                return 0;
	            }

	            if (x == String.Empty)
	            {
	                return 1;
	            }

	            if (y == String.Empty)
	            {
	                return -1;
	            }

	            // Leading zeros are compared first. At the first position where only one side has
	            // '0', that side sorts first, so "007" precedes "07". Past the zeros, a longer
	            // code is greater and equal lengths fall back to ordinal order, so "3" precedes
	            // "12".
	            for (var i = 0; i < x.Length && i < y.Length; i++)
	            {
	                var xChar = x[i];
	                var yChar = y[i];
	                if (xChar == '0' && yChar == '0')
	                {
	                    continue;
	                }

	                if (xChar == '0')
	                {
	                    return -1;
	                }

	                if (yChar == '0')
	                {
	                    return 1;
	                }

	                if (x.Length == y.Length)
	                {
	                    return String.CompareOrdinal(x, y);
	                }

	                return x.Length >= y.Length ? 1 : -1;
	            }

	            // This point is reached only when every shared position held '0' on both sides.
	            // Equal lengths are then equal, and otherwise the longer run of zeros sorts first,
	            // so "00" precedes "0".
	            if (x.Length == y.Length)
	            {
	                return 0;
	            }

	            return x.Length <= y.Length ? 1 : -1;
	        }
	    }
	}
}
