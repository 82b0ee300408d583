/*
 * A five-member enum class of schedule kinds. Each member is a shared instance with its string
 * value, a localization key and a Periodical flag. Parse maps the exact string to the instance,
 * and VALUES lists all five in declaration order.
 */
using System;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <metadataTag>EnumClass</metadataTag>
    [DataClass("ScheduledPeriodType")]
    [EnumClass]
    public class ScheduledPeriodType : LocalizableName<ScheduledPeriodType>
    {
        /// <summary>
        /// False only for SINGLE_TIME, and true for DAY_OF_WEEK, DAY_OF_MONTH, EVERY_N_DAYS and
        /// EVERY_N_MONTHS.
        /// </summary>
        private readonly bool periodical;
        private readonly string __value;
        private readonly string __nameResId;

        private ScheduledPeriodType(string __value, bool periodical)
        {
            this.__value = __value;
            // For example, EVERY_N_DAYS gets "SCHEDULEDPERIODTYPE_NAME_EVERY_N_DAYS".
            __nameResId = "SCHEDULEDPERIODTYPE_NAME_" + __value;
            this.periodical = periodical;
        }

        public static ScheduledPeriodType Parse(string value)
        {
            // Exact, case-sensitive match: "single_time" or null throws ArgumentException, and a
            // match returns the same object as the static field.
            switch (value)
            {
                case "SINGLE_TIME":
                    return SINGLE_TIME;
                case "DAY_OF_WEEK":
                    return DAY_OF_WEEK;
                case "DAY_OF_MONTH":
                    return DAY_OF_MONTH;
                case "EVERY_N_DAYS":
                    return EVERY_N_DAYS;
                case "EVERY_N_MONTHS":
                    return EVERY_N_MONTHS;
                default:
                    throw new ArgumentException("Undefined enum constant:" + value);
            }
        }

        public static ScheduledPeriodType[] VALUES
        {
            // Returns a new array on each call, so callers can reorder or overwrite it without
            // affecting Parse or the fields.
            get { return new[] { SINGLE_TIME, DAY_OF_WEEK, DAY_OF_MONTH, EVERY_N_DAYS, EVERY_N_MONTHS }; }
        }

        public string _Value
        {
            get { return __value; }
        }

        public override string NameResId
        {
            get { return __nameResId; }
        }

        public bool Periodical
        {
            get { return periodical; }
        }

        public static readonly ScheduledPeriodType SINGLE_TIME = new ScheduledPeriodType("SINGLE_TIME", false);
        public static readonly ScheduledPeriodType DAY_OF_WEEK = new ScheduledPeriodType("DAY_OF_WEEK", true);
        public static readonly ScheduledPeriodType DAY_OF_MONTH = new ScheduledPeriodType("DAY_OF_MONTH", true);
        public static readonly ScheduledPeriodType EVERY_N_DAYS = new ScheduledPeriodType("EVERY_N_DAYS", true);
        public static readonly ScheduledPeriodType EVERY_N_MONTHS = new ScheduledPeriodType("EVERY_N_MONTHS", true);
    }
}
