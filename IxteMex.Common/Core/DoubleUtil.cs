using System;
using System.Runtime.InteropServices;

namespace IxteMex.Common.Core
{
	/// <summary>
	/// Tolerant double comparisons, where values within a relative epsilon count as equal.
	/// </summary>
	public static class DoubleUtil
	{
		#region Nan casting

		/// <summary>
		/// Both fields share offset 0, so the double's raw 64 bits can be read as a ulong without
		/// conversion.
		/// </summary>
		[StructLayout(LayoutKind.Explicit)]
		private struct NanUnion
		{
			[FieldOffset(0)] internal double DoubleValue;

			[FieldOffset(0)] internal ulong UintValue;
		}

		#endregion

		#region Double
		/// <summary>
		/// True only when value1 is larger by more than the tolerance used in AreClose.
		/// </summary>
		public static bool GreaterThan(this double value1, double value2)
		{
			return (value1 > value2) && !AreClose(value1, value2);
		}

		public static bool LessThan(this double value1, double value2)
		{
			return (value1 < value2) && !AreClose(value1, value2);
		}

		public static bool IsCloseTo(this double value1, double value2)
		{
			return AreClose(value1, value2);
		}

		/// <summary>
		/// If d is just above an integer, such as 3.0000000000000004, the result is 3 rather than
		/// 4.
		/// </summary>
		public static int Ceiling(this double d)
		{
			var ceiling = (int) Math.Ceiling(d);
			return (!AreClose(d, ceiling - 1) ? ceiling : ceiling - 1);
		}

		/// <summary>
		/// If d is just below an integer, such as 2.9999999999999996, the result is 3 rather than
		/// 2.
		/// </summary>
		public static int Floor(this double d)
		{
			var floor = (int) Math.Floor(d);
			return (!AreClose(d, floor + 1) ? floor : floor + 1);
		}

		public static int Round(this double d)
		{
			var round = (int) Math.Round(d);
			return (!AreClose(d, round + 0.5) ? round : round + 1);
		}
		#endregion

		#region Nan utilities

		/// <summary>
		///     Indicates whether the double is a 'true' Not-a-Number (QNaN or SNaN) value.
		/// </summary>
		/// <remarks>
		///     double.IsNaN is implemented as (d!=d) which does not always return true.
		/// </remarks>
		/// <param name="value">The value to test.</param>
		/// <returns>Whether the double is a 'true' Not-a-Number (NaN) value.</returns>
		public static bool IsNaN(this double value)
		{
			NanUnion t = new NanUnion {DoubleValue = value};

			// Masks the sign and exponent bits, then the 52 mantissa bits. NaN has all exponent
			// bits set and a non-zero mantissa.
			ulong exp = t.UintValue & 0xfff0000000000000;
			ulong man = t.UintValue & 0x000fffffffffffff;

			return (exp == 0x7ff0000000000000 || exp == 0xfff0000000000000) && (man != 0);
		}

		#endregion

		#region Helper methods
		/// <summary>
		/// The tolerance grows with magnitude. For 1.0 and 1.0, epsilon is 12 * 2.22e-16, about
		/// 2.66e-15.
		/// </summary>
		public static bool AreClose(double value1, double value2)
		{
			//in case they are Infinities (then epsilon check does not work)
			if (value1 == value2)
				return true;
			// This computes (|value1| + |value2| + 10.0) * DBL_EPSILON
			double epsilon = (Math.Abs(value1) + Math.Abs(value2) + 10.0) * 2.2204460492503131E-16;
			double delta = value1 - value2;
			return (-epsilon < delta) && (epsilon > delta);
		}
		#endregion
	}
}
