/*
 * Lists the preset periods a date-time report parameter can default to, as an enum-like class
 * whose constants are shared instances pairing a string code with a localization key. Parse maps a
 * code back to its instance, VALUES returns all ten in declaration order, and NameResId gives the
 * key to the LocalizableName base. The class holds no dates; it only names the presets.
 */
using System;

using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data {

    [DataClass("DateTimePeriodReportParameterValue")]

    [EnumClass]
    public partial class
    DateTimePeriodReportParameterValue : LocalizableName<DateTimePeriodReportParameterValue>
    {

        /// <summary>
        /// The code exactly as Parse accepts it.
        /// </summary>
        private readonly string __value;
        private readonly string __nameResId;

        /// <summary>
        /// Private, so instances are created only within the class and values from Parse can be
        /// compared to the fields by reference.
        /// </summary>
        private DateTimePeriodReportParameterValue(string __value) {
            this.__value = __value;
            // For example PREVIOUS_MONTH yields
            // DATETIMEPERIODREPORTPARAMETERVALUE_NAME_PREVIOUS_MONTH.
            this.__nameResId = "DATETIMEPERIODREPORTPARAMETERVALUE_NAME_" + __value;
        }

        /// <summary>Parses enum constant from string representation.</summary>
        /// <exception cref="ArgumentException">If specified value is unknown.</exception>
        public static DateTimePeriodReportParameterValue Parse(string value) {
            // Compares the full code exactly and case-sensitively, so CURRENT_DAY and PREVIOUS_DAY
            // are told apart by the whole string; each case returns the stored instance, not a
            // copy.
            switch(value) {
              case "CAFE_SESSION": return CAFE_SESSION;
              case "BUSINESS_DAY": return BUSINESS_DAY;
              case "CURRENT_DAY": return CURRENT_DAY;
              case "CURRENT_WEEK": return CURRENT_WEEK;
              case "CURRENT_MONTH": return CURRENT_MONTH;
              case "CURRENT_YEAR": return CURRENT_YEAR;
              case "PREVIOUS_DAY": return PREVIOUS_DAY;
              case "PREVIOUS_WEEK": return PREVIOUS_WEEK;
              case "PREVIOUS_MONTH": return PREVIOUS_MONTH;
              case "PREVIOUS_YEAR": return PREVIOUS_YEAR;
              // Null and any code not listed above land here and throw ArgumentException with the
              // given text appended.
              default: throw new ArgumentException("Undefined enum constant:" + value);
            }
        }

        /// <summary>
        /// Allocates a new array on each read, so a caller's changes to it do not leak; keep its
        /// order and contents in step with the Parse cases.
        /// </summary>
        public static DateTimePeriodReportParameterValue[] VALUES { get {
            return new DateTimePeriodReportParameterValue[] { CAFE_SESSION, BUSINESS_DAY, CURRENT_DAY, CURRENT_WEEK, CURRENT_MONTH, CURRENT_YEAR, PREVIOUS_DAY, PREVIOUS_WEEK, PREVIOUS_MONTH, PREVIOUS_YEAR };
        } }

        /// <summary>Constant.</summary>
        public static readonly DateTimePeriodReportParameterValue CAFE_SESSION = new DateTimePeriodReportParameterValue("CAFE_SESSION");

        /// <summary>Константа.</summary>
        public static readonly DateTimePeriodReportParameterValue BUSINESS_DAY = new DateTimePeriodReportParameterValue("BUSINESS_DAY");

        /// <summary>Constant.</summary>
        public static readonly DateTimePeriodReportParameterValue CURRENT_DAY = new DateTimePeriodReportParameterValue("CURRENT_DAY");

        /// <summary>Constant.</summary>
        public static readonly DateTimePeriodReportParameterValue CURRENT_WEEK = new DateTimePeriodReportParameterValue("CURRENT_WEEK");

        /// <summary>Constant.</summary>
        public static readonly DateTimePeriodReportParameterValue CURRENT_MONTH = new DateTimePeriodReportParameterValue("CURRENT_MONTH");

        /// <summary>Constant.</summary>
        public static readonly DateTimePeriodReportParameterValue CURRENT_YEAR = new DateTimePeriodReportParameterValue("CURRENT_YEAR");

        /// <summary>Constant.</summary>
        public static readonly DateTimePeriodReportParameterValue PREVIOUS_DAY = new DateTimePeriodReportParameterValue("PREVIOUS_DAY");

        /// <summary>Constant.</summary>
        public static readonly DateTimePeriodReportParameterValue PREVIOUS_WEEK = new DateTimePeriodReportParameterValue("PREVIOUS_WEEK");

        /// <summary>Constant.</summary>
        public static readonly DateTimePeriodReportParameterValue PREVIOUS_MONTH = new DateTimePeriodReportParameterValue("PREVIOUS_MONTH");

        /// <summary>Constant.</summary>
        public static readonly DateTimePeriodReportParameterValue PREVIOUS_YEAR = new DateTimePeriodReportParameterValue("PREVIOUS_YEAR");

        public string _Value { get { return __value; } }

        /// <summary>Returns resource identifier for name.</summary>
        public override string NameResId { get { return __nameResId; } }

    }
}
