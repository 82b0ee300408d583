/*
 * Defines a closed set of four incentive kinds as singleton instances of a string-backed
 * enumeration class. Each instance keeps its string code and a localization resource key built
 * from that code. Parse maps a code back to the shared instance, and VALUES lists all four in
 * declaration order.
 */
using System;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    ///     Тип мотивации
    /// </summary>
    [DataClass("IncentiveType")]
    [EnumClass]
    public class IncentiveType : LocalizableName<IncentiveType>
    {
        public static readonly IncentiveType PERSONAL_REVENUE = new IncentiveType("PERSONAL_REVENUE");
        public static readonly IncentiveType COOKING_PLACE_TYPE_REVENUE = new IncentiveType("COOKING_PLACE_TYPE_REVENUE");
        public static readonly IncentiveType ORDER = new IncentiveType("ORDER");
        public static readonly IncentiveType COURIER_ORDER = new IncentiveType("COURIER_ORDER");
        private readonly string __value;
        private readonly string __nameResId;

        /// <summary>
        /// The constructor is private, so the four static fields are the only instances. For
        /// example, "ORDER" yields the resource key "INCENTIVETYPE_NAME_ORDER".
        /// </summary>
        private IncentiveType(string __value)
        {
            this.__value = __value;
            __nameResId = "INCENTIVETYPE_NAME_" + __value;
        }

        /// <summary>
        /// Matching is exact and case-sensitive. Any other string, including null, falls to the
        /// default branch and throws ArgumentException.
        /// </summary>
        public static IncentiveType Parse(string value)
        {
            switch (value)
            {
                case "PERSONAL_REVENUE":
                    return PERSONAL_REVENUE;
                case "COOKING_PLACE_TYPE_REVENUE":
                    return COOKING_PLACE_TYPE_REVENUE;
                case "ORDER":
                    return ORDER;
                case "COURIER_ORDER":
                    return COURIER_ORDER;
                default:
                    throw new ArgumentException("Undefined enum constant:" + value);
            }
        }

        /// <summary>
        /// A new array is built on every read, so a caller can change it without affecting other
        /// callers.
        /// </summary>
        public static IncentiveType[] VALUES
        {
            get { return new[] { PERSONAL_REVENUE, COOKING_PLACE_TYPE_REVENUE, ORDER, COURIER_ORDER }; }
        }

        public string _Value
        {
            get { return __value; }
        }

        public override string NameResId
        {
            get { return __nameResId; }
        }
    }
}
