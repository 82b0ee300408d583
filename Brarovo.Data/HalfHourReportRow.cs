using Brarovo.Framework.Data;
using System.Collections.Generic;
using System;

namespace Brarovo.Data
{
    /// <summary>
    /// Data object containing metric values for specified half-hour.
    /// </summary>
    [DataClass("HalfHourReportRow")]
    public class HalfHourReportRow
    {
        private DateTime? halfHourDate;
        private List<HalfHourMetricRow> metrics;

        /// <summary>
        /// Parameterless constructor is protected, so only the data framework or subclasses create
        /// an empty row; halfHourDate and metrics then stay null.
        /// </summary>
        protected HalfHourReportRow() { }

        /// <summary>
        /// Creates instance of HalfHourReportRow.
        /// </summary>
        /// <param name="halfHourDate">Date of this report row, in the form of dd.MM.yyyy HH:mm</param>
        public HalfHourReportRow(DateTime? halfHourDate)
        {
            // Metrics is not set here and stays null until assigned, so callers must check it
            // before iterating.
            this.halfHourDate = halfHourDate;
        }

        /// <summary>
        /// Date of delivery on which report was generated.
        /// </summary>
        /// in the form of dd.MM.yyyy HH:mm
        public DateTime? HalfHourDate
        {
            get { return halfHourDate; }
            set { halfHourDate = value; }
        }

        /// <summary>
        /// Generated metric values in selected period.
        /// </summary>
        public List<HalfHourMetricRow> Metrics
        {
            // Returns the stored list itself, so changes made through the getter alter this row.
            get { return metrics; }
            set { metrics = value; }
        }
    }
}
