using System;
using Brarovo.Data;

namespace Brarovo.Common
{
    public static class RoundModeExtensions
    {
        /// <summary>
        /// A value rounded to a whole number in the mode's way, as the server's decimal rounding modes
        /// of the same names: UP away from zero (1.2 gives 2, -1.2 gives -2), DOWN toward zero (1.8
        /// gives 1), MATH to the nearest, a half away from zero (2.5 gives 3).
        /// </summary>
        public static decimal Round(this decimal value, RoundMode mode)
        {
            if (mode == RoundMode.UP)
                return value < 0m ? Math.Floor(value) : Math.Ceiling(value);
            if (mode == RoundMode.DOWN)
                return decimal.Truncate(value);
            if (mode == RoundMode.MATH)
                return Math.Round(value, MidpointRounding.AwayFromZero);
            throw new ArgumentException("Unknown rounding mode: " + mode, nameof(mode));
        }
    }
}
