/*
 * Enumeration-like class with exactly four instances, each carrying its constant text and a
 * localization resource key derived from it. Parse maps text back to the shared instance, and
 * VALUES lists all four in declaration order.
 */
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Mappings;
using System;

namespace Brarovo.Data
{
    [DataClass("CustomScheduleType")]
    [EnumClass]
    public class CustomScheduleType : LocalizableName<CustomScheduleType> {

        private readonly string __value;
        private readonly string __nameResId;

        public static CustomScheduleType Parse(string value) {
            // Matching is exact and case-sensitive: "WEEK_SCHEDULE" returns WEEK_SCHEDULE, while
            // "week_schedule" or null falls to the default branch and throws ArgumentException.
            switch(value) {
                case "ROUND_THE_CLOCK" : return ROUND_THE_CLOCK;
                case "SAME_EVERY_DAY" : return SAME_EVERY_DAY;
                case "WEEK_SCHEDULE" : return WEEK_SCHEDULE;
                case "SHIFT_SCHEDULE" : return SHIFT_SCHEDULE;
                default: throw new System.ArgumentException("Undefined enum constant:" + value);
            }
        }

        private CustomScheduleType(string __value) {
            this.__value = __value;
            // For example, the value SHIFT_SCHEDULE yields the key
            // CUSTOMSCHEDULETYPE_NAME_SHIFT_SCHEDULE, which NameResId returns.
            __nameResId = "CUSTOMSCHEDULETYPE_NAME_" + __value;
        }

        public static readonly CustomScheduleType ROUND_THE_CLOCK = new CustomScheduleType("ROUND_THE_CLOCK");
        public static readonly CustomScheduleType SAME_EVERY_DAY = new CustomScheduleType("SAME_EVERY_DAY");
        public static readonly CustomScheduleType WEEK_SCHEDULE = new CustomScheduleType("WEEK_SCHEDULE");
        public static readonly CustomScheduleType SHIFT_SCHEDULE = new CustomScheduleType("SHIFT_SCHEDULE");

        /// <summary>
        /// Builds a fresh array on every call, so a caller that changes the array does not affect
        /// later callers.
        /// </summary>
        public static CustomScheduleType[] VALUES { get { return new [] { ROUND_THE_CLOCK, SAME_EVERY_DAY, WEEK_SCHEDULE, SHIFT_SCHEDULE }; } }

        public string _Value {
            get { return __value; }
        }

        public override string NameResId {
          get { return __nameResId; }
        }

    }
}
