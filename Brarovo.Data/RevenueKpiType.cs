/*
 * Defines a closed set of three ways to distribute KPI for compensations: direct revenue, revenue
 * per hour and percent of total revenue. Each singleton stores a code and a localization resource
 * key. Parse maps a code to its instance, and VALUES lists the three in declaration order.
 */
using System;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    ///     Способ распределения KPI для компенсаций
    /// </summary>
    [DataClass("RevenueKpiType")]
    [EnumClass]
    public class RevenueKpiType : LocalizableName<RevenueKpiType>
    {
        public static readonly RevenueKpiType DIRECT_REVENUE = new RevenueKpiType("DIRECT_REVENUE");
        public static readonly RevenueKpiType REVENUE_PER_HOUR = new RevenueKpiType("REVENUE_PER_HOUR");
        public static readonly RevenueKpiType PERCENT_OF_TOTAL_REVENUE = new RevenueKpiType("PERCENT_OF_TOTAL_REVENUE");
        private readonly string __value;
        private readonly string __nameResId;

        /// <summary>
        /// For example, "REVENUE_PER_HOUR" yields "REVENUEKPITYPE_NAME_REVENUE_PER_HOUR". The
        /// constructor is private, so no fourth value can be created.
        /// </summary>
        private RevenueKpiType(string __value)
        {
            this.__value = __value;
            __nameResId = "REVENUEKPITYPE_NAME_" + __value;
        }

        /// <summary>
        /// An unknown or differently cased code throws ArgumentException, with the bad value
        /// appended to the message.
        /// </summary>
        public static RevenueKpiType Parse(string value)
        {
            switch (value)
            {
                case "DIRECT_REVENUE":
                    return DIRECT_REVENUE;
                case "REVENUE_PER_HOUR":
                    return REVENUE_PER_HOUR;
                case "PERCENT_OF_TOTAL_REVENUE":
                    return PERCENT_OF_TOTAL_REVENUE;
                default:
                    throw new ArgumentException("Undefined enum constant:" + value);
            }
        }

        public static RevenueKpiType[] VALUES
        {
            get { return new[] { DIRECT_REVENUE, REVENUE_PER_HOUR, PERCENT_OF_TOTAL_REVENUE }; }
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
