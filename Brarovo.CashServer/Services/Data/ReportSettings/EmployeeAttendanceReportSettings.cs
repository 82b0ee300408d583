using System;

namespace Brarovo.CashServer.Services.Data.ReportSettings {
    /// <summary>
    /// Contains employee attendance report settings.
    /// </summary>
    [Serializable]
    public sealed class EmployeeAttendanceReportSettings :
        IntervalReportSettings, Interfaces.IEmployeeAttendanceReportSettings {
        /// <summary>
        /// Wheter to include open attendances.
        /// </summary>
        private Boolean includeOpenAttendances;


        /// <summary>
        /// Whether to include attendances opened before period begin.
        /// </summary>
        private Boolean includeAttendancesOpenedBeforePeriodBegin = true;


        /// <summary>
        /// Whether to include attendances closed after period end.
        /// </summary>
        private Boolean includeAttendancesClosedAfterPeriodEnd;
        

        /// <summary>
        /// Creates employee attendance report settings.
        /// </summary>
        public EmployeeAttendanceReportSettings() {
            // Runs after the base constructor, which has already set the interval from midnight
            // today, so this replaces that interval with the current business day.
            InitIntervalWithBusinessDay();
        }


        /// <summary>
        /// Wheter to include open attendances.
        /// </summary>
        public Boolean IncludeOpenAttendances {
            get { return includeOpenAttendances; }
            set { includeOpenAttendances = value; }
        }


        /// <summary>
        /// Whether to include attendances opened before period begin.
        /// </summary>
        public Boolean IncludeAttendancesOpenedBeforePeriodBegin {
            get { return includeAttendancesOpenedBeforePeriodBegin; }
            set { includeAttendancesOpenedBeforePeriodBegin = value; }
        }


        /// <summary>
        /// Whether to include attendances closed after period end.
        /// </summary>
        public Boolean IncludeAttendancesClosedAfterPeriodEnd
        {
            get { return includeAttendancesClosedAfterPeriodEnd; }
            set { includeAttendancesClosedAfterPeriodEnd = value; }
        }

        /// <summary>
        /// The three keys are the property names as written, so renaming a property renames the key
        /// a template must read.
        /// </summary>
        public override ReportTemplateSettings ConvertToReportTemplateSettings(
            RmsEntityRazorWrappers.WrapContext context) {
            // The base adds ReportInterval.Begin and ReportInterval.End first; reusing one of
            // those names here would throw a duplicate-name error.
            var settings = base.ConvertToReportTemplateSettings(context);
            settings.Add(nameof(IncludeOpenAttendances), this.includeOpenAttendances);
            settings.Add(nameof(IncludeAttendancesOpenedBeforePeriodBegin), this.includeAttendancesOpenedBeforePeriodBegin);
            settings.Add(nameof(IncludeAttendancesClosedAfterPeriodEnd), this.includeAttendancesClosedAfterPeriodEnd);
            return settings;
        }
    }
}
