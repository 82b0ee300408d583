using System.Collections.Generic;

namespace IxteMex.PrintTemplates.Reports.OlapReports
{
    /// <summary>Drops the rows whose value is one of Values.</summary>
    public sealed class OlapReportFilterExcludeValuesCriteria : OlapReportFilterCriteria
    {
        public List<object> Values { get; } = new List<object>();
    }
}
