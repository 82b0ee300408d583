using System;

namespace IxteMex.PrintTemplates.Reports.OlapReports
{
    /// <summary>Keeps the rows whose date lies between From and To.</summary>
    public sealed class OlapReportFilterDateRangeCriteria : OlapReportFilterCriteria
    {
        public DateTime? From { get; set; }

        public DateTime? To { get; set; }

        public bool FromInclusive { get; set; }

        public bool ToInclusive { get; set; }
    }
}
