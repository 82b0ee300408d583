using System;
using System.Runtime.InteropServices;

namespace IxteMex.Common.Ui.Core
{
    /// <summary>
    /// Provides utility methods to compare values of type <see cref="System.Double"/>.
    /// </summary>
    public static class DoubleUtil
    {
        /// <summary>
        /// Performs a greater than comparison on two <see cref="System.Double"/> values.
        /// </summary>
        /// <returns>
        /// true if value1 is greater than value2; otherwise, false.
        /// </returns>
        /// <param name="value1">
        /// The first value to compare.
        /// </param>
        /// <param name="value2">
        /// The second value to compare.
        /// </param>
        public static bool GreaterThan(this double value1, double value2)
        {
            // Values within the AreClose tolerance count as equal, so a result differing only in
            // the last bit is not greater.
            return (value1 > value2) && !DoubleUtil.AreClose(value1, value2);
        }

        /// <summary>
        /// Performs a less than comparison on two <see cref="System.Double"/> values.
        /// </summary>
        /// <returns>
        /// true if value1 is less than value2; otherwise, false.
        /// </returns>
        /// <param name="value1">
        /// The first value to compare.
        /// </param>
        /// <param name="value2">
        /// The second value to compare.
        /// </param>
        public static bool LessThan(this double value1, double value2)
        {
            return (value1 < value2) && !DoubleUtil.AreClose(value1, value2);
        }

        /// <summary>
        /// Tests whether two values are “close” as defined by <see cref="DoubleUtil.AreClose(double,double)"/>.
        /// </summary>
        /// <returns>
        /// true if <paramref name="value1"/> is “close” to <paramref name="value2" />; otherwise, false.
        /// </returns>
        /// <param name="value1">
        /// The first value to compare.
        /// </param>
        /// <param name="value2">
        /// The second value to compare.
        /// </param>
        public static bool IsCloseTo(this double value1, double value2)
        {
            return AreClose(value1, value2);
        }

        /// <summary>
        /// Returns the smallest integer greater than or equal to the value.
        /// A value “close” to the integer below (as defined by <see cref="DoubleUtil.AreClose(double,double)"/>)
        /// is treated as that integer.
        /// </summary>
        /// <param name="d">
        /// The value to round up.
        /// </param>
        public static int Ceiling(this double d)
        {
            int result = (int)Math.Ceiling(d);
            // Absorbs rounding noise above an integer: 2.0000000000000004 makes Math.Ceiling give
            // 3, but it is close to 2, so 2 is returned.
            if (AreClose(d, result - 1))
                return result - 1;
            return result;
        }

        /// <summary>
        /// Returns the largest integer less than or equal to the value.
        /// A value “close” to the integer above (as defined by <see cref="DoubleUtil.AreClose(double,double)"/>)
        /// is treated as that integer.
        /// </summary>
        /// <param name="d">
        /// The value to round down.
        /// </param>
        public static int Floor(this double d)
        {
            int result = (int)Math.Floor(d);
            // The mirror of Ceiling: 2.9999999999999996 floors to 2 but is close to 3, so 3 is
            // returned.
            if (AreClose(d, result + 1))
                return result + 1;
            return result;
        }

        /// <summary>
        /// Rounds the value to the nearest integer. A value “close” to the midpoint above the result of
        /// <see cref="Math.Round(double)"/> (as defined by <see cref="DoubleUtil.AreClose(double,double)"/>) is rounded up.
        /// </summary>
        /// <param name="d">
        /// The value to round.
        /// </param>
        public static int Round(this double d)
        {
            int result = (int)Math.Round(d);
            // Math.Round rounds halves to even, so 2.5 gives 2; a value close to result + 0.5 is
            // pushed up, and 2.5 returns 3.
            if (AreClose(d, result + 0.5))
                return result + 1;
            return result;
        }

        /// <summary>
        /// Определяет, является ли объект значение NaN
        /// </summary>
        public static bool IsNaN(this double value)
        {
            // Reads the raw bits of the double through the overlapping fields of NanUnion.
            NanUnion t = new NanUnion();
            t.DoubleValue = value;

            // The top 12 bits hold sign and exponent. NaN has an all-ones exponent with a nonzero
            // mantissa, and both sign values are accepted.
            ulong exp = t.UintValue & 0xfff0000000000000;
            ulong sig = t.UintValue & 0x000fffffffffffff;

            if ((exp == 0x7ff0000000000000 || exp == 0xfff0000000000000) && (sig != 0))
                return true;

            return false;
        }

        /// <summary>
        /// Compare two double precision floating point values for equality.
        /// </summary>
        /// <returns>
        /// true if value1 is equivalent to value2; otherwise, false.
        /// </returns>
        /// <param name="value1">
        /// The first value to compare.
        /// </param>
        /// <param name="value2">
        /// The second value to compare.
        /// </param>
        public static bool AreClose(double value1, double value2)
        {
            //in case they are Infinities (then epsilon check does not work)
            if (value1 == value2)
                return true;
            // This computes (|value1-value2| / (|value1| + |value2| + 10.0)) < DBL_EPSILON
            double eps = (Math.Abs(value1) + Math.Abs(value2) + 10.0) * 2.2204460492503131E-16;
            // The tolerance scales with magnitude but has a floor: near 0 it is about 2.2e-15, and
            // for two values near 1e6 it is about 4.4e-10.
            double delta = value1 - value2;
            return (-eps < delta) && (eps > delta);
        }

        /// <summary>
        /// Both fields start at offset 0, so they share the same 8 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        private struct NanUnion
        {
            [FieldOffset(0)]
            internal double DoubleValue;
            [FieldOffset(0)]
            internal ulong UintValue;
        }
    }
}
