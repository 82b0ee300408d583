/*
 * Describes a date-time period report parameter, keeping a preset default period from the
 * DateTimePeriodReportParameterValue enum class and a ShowTimeEditor flag that starts false.
 */
using System;

using Brarovo.Framework.Data;

namespace Brarovo.Data {

    [DataClass("DateTimePeriodReportParameter")]
    public partial class DateTimePeriodReportParameter : ReportParameter {

        /// <summary>
        /// Null when created through the parameterless constructor or when the caller passes null,
        /// in which case no preset period is stored.
        /// </summary>
        private DateTimePeriodReportParameterValue defaultValue;

        [HasDefaultValue]
        private bool showTimeEditor;

        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public DateTimePeriodReportParameter() { /* for RPC */ }

        public DateTimePeriodReportParameter(string name, string label, DateTimePeriodReportParameterValue defaultValue) 
            : base(name, label) {

            this.defaultValue = defaultValue;
        }

        public DateTimePeriodReportParameterValue DefaultValue {
            get { return defaultValue; }
            set { defaultValue = value; }
        }

        public bool ShowTimeEditor {
            get { return showTimeEditor; }
            set { showTimeEditor = value; }
        }
    }
}
