using System;

namespace IxteMex.PrintTemplates.Reports.OlapReports
{
    /// <summary>Keeps the rows whose value lies between From and To.</summary>
    public sealed class OlapReportFilterRangeCriteria : OlapReportFilterCriteria
    {
        public IComparable From { get; set; }

        public IComparable To { get; set; }

        public bool FromInclusive { get; set; }

        public bool ToInclusive { get; set; }
    }
}
