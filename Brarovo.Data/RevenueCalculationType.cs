/*
 * Defines a closed set of four revenue-calculation modes for a KPI line (period, shift, all and
 * month) as singleton instances of a string-backed enumeration class. Each holds its code and a
 * resource key for its localized name. Parse turns a stored code back into the shared instance,
 * and VALUES returns all four in declaration order.
 */
using System;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    ///     Тип расчёта выручки для линии KPI
    /// </summary>
    [DataClass("RevenueCalculationType")]
    [EnumClass]
    public class RevenueCalculationType : LocalizableName<RevenueCalculationType>
    {
        public static readonly RevenueCalculationType PERIOD = new RevenueCalculationType("PERIOD");
        public static readonly RevenueCalculationType SHIFT = new RevenueCalculationType("SHIFT");
        public static readonly RevenueCalculationType ALL = new RevenueCalculationType("ALL");
        public static readonly RevenueCalculationType MONTH = new RevenueCalculationType("MONTH");
        private readonly string __value;
        private readonly string __nameResId;

        /// <summary>
        /// The constructor is private, so only the four static fields exist. For example, "SHIFT"
        /// becomes the resource key "REVENUECALCULATIONTYPE_NAME_SHIFT".
        /// </summary>
        private RevenueCalculationType(string __value)
        {
            this.__value = __value;
            __nameResId = "REVENUECALCULATIONTYPE_NAME_" + __value;
        }

        /// <summary>
        /// Matching is exact and case-sensitive, so "month" or null throws ArgumentException. Parse
        /// returns the same instances as the static fields, so reference equality holds between
        /// parsed and static values.
        /// </summary>
        public static RevenueCalculationType Parse(string value)
        {
            switch (value)
            {
                case "PERIOD":
                    return PERIOD;
                case "SHIFT":
                    return SHIFT;
                case "ALL":
                    return ALL;
                case "MONTH":
                    return MONTH;
                default:
                    throw new ArgumentException("Undefined enum constant:" + value);
            }
        }

        public static RevenueCalculationType[] VALUES
        {
            get { return new[] { PERIOD, SHIFT, ALL, MONTH }; }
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
