using System;

using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Enumeration for currency constants which values, assigned on server side. 
    /// Contains currency constant names and their values.
    /// Currency constant values are used for rounding monetary values.
    /// Worsens coupling between server and another code, but worsens should not be a problem,
    /// because most (or all) client's kinds shipped alongside the server.
    /// </summary>
    [EnumClass]
    [DataClass("CurrencyServerConstants")]
    public class CurrencyServerConstants
    {
        /// <summary>
        /// Describes minimal precision for monetary value encoding.
        /// That is, fractional part of number should has at least this number of digits.
        /// </summary>
        public static readonly CurrencyServerConstants MIN_DISPLAY_PRECISION = new CurrencyServerConstants("MIN_DISPLAY_PRECISION", 0);

        /// <summary>
        /// Described maximum precision for monetary value encoding.
        /// That is, fractional part of number should has at most this number of digits.
        /// MIN_DISPLAY_PRECISION &lt;= MAX_DISPLAY_PRECISION.
        /// Should be used for not data-bound related monetary calculations and conversions,
        /// like currency rate conversion or any similar dispay-only operation or calculation.
        /// </summary>
        public static readonly CurrencyServerConstants MAX_DISPLAY_PRECISION = new CurrencyServerConstants("MAX_DISPLAY_PRECISION", 4);

        /// <summary>
        /// The number of fractional digits: 0 for MIN_DISPLAY_PRECISION and 4 for
        /// MAX_DISPLAY_PRECISION. With 4 digits, 12.34567 is held as 12.3457.
        /// </summary>
        private readonly int precision;

        public int Precision => precision;

        private readonly string __value;

        /// <summary>
        /// Private, so the two static fields are the only instances, and reference equality
        /// identifies a constant.
        /// </summary>
        private CurrencyServerConstants(string __value, int precision) {
            this.__value = __value;
            this.precision = precision;
        }

        /// <summary>
        /// Returns the constant's name, so Parse(x.ToString()) yields the same instance x.
        /// </summary>
        public override string ToString() {
            return __value;
        }

        public static CurrencyServerConstants Parse(string value)
        {
            // The match is exact and case-sensitive. Null or any other string throws
            // ArgumentException.
            switch (value)
            {
                case "MIN_DISPLAY_PRECISION":
                    return MIN_DISPLAY_PRECISION;
                case "MAX_DISPLAY_PRECISION":
                    return MAX_DISPLAY_PRECISION;
                default:
                    throw new ArgumentException("Undefined enum constant:" + value);
            }
        }


        /// <summary>
        /// Builds a new array on each read, so changing it does not affect other callers.
        /// </summary>
        public static CurrencyServerConstants[] VALUES => new[] { MIN_DISPLAY_PRECISION, MAX_DISPLAY_PRECISION };

        public string _Value => __value;

    }
}
